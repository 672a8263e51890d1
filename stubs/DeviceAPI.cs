/*	Stand-in for the launch monitor's API. The launch monitor (a device and its software) is not
	on this machine, so this plain replacement holds only the members ScreenAPI uses. Initialize
	always reports that the launch monitor answered; it holds no key and checks none.
*/
namespace PRIBEVIO
{
	public static class DeviceAPI
	{
		/// <summary>
		/// Returns whether the launch monitor answered. The stand-in always does.
		/// </summary>
		public static bool Initialize(string appKey, int version)
		{
			return true;
		}
	}

	/// <summary>
	/// A launch monitor: its model name, such as "GC2", "GCQuad" or "Swing Hawk", and the player's hand.
	/// </summary>
	public class Device
	{
		public string Model { get; set; }
		public StatusData.ShotDirection Hand { get; set; }
	}

	public class StatusData
	{
		public enum ShotDirection
		{
			Left,
			Right
		}
	}

	/// <summary>
	/// A ball launch as the launch monitor reports it.
	/// </summary>
	public class BallLaunch
	{
		public double BallSpeedMPH { get; set; }
		public double LaunchAngleDeg { get; set; }
		public double AzimuthDeg { get; set; }
		public double BackSpinRPM { get; set; }
		public double SideSpinRPM { get; set; }
		public long ShotNumber { get; set; }
		public double TimeSinceContact_ms { get; set; }
		public double WorldStartXmm { get; set; }
		public double WorldStartYmm { get; set; }
		public double WorldStartZmm { get; set; }
	}
}
