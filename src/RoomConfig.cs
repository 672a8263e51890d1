using Newtonsoft.Json;
using PRIBEVIO.ScreenAPIMath;

namespace PRIBEVIO
{
	/// <summary>
	/// The room settings that ScreenAPI loads from and writes to the room config file.
	/// </summary>
	public class RoomConfig
	{
		// The top-level values start at the defaults, so a room file that lacks one keeps it.
		// The device sections start null, so a room file that lacks one is rejected.
		public double ScreenWidth_m = 192.0 * 0.0254;
		public double ScreenHeight_m = 108.0 * 0.0254;
		public double GolferEyeHeight_m = 66.0 * 0.0254;
		public double MessageTransferLatency_ms = 50;

		public DeviceRoomConfig GC2Config;
		public DeviceRoomConfig GCQConfig;
		public DeviceRoomConfig GCHConfig;
	}

	/// <summary>
	/// Where one launch monitor model stands in the room for right- and left-handed players.
	/// </summary>
	public class DeviceRoomConfig
	{
		public Vector RightHandRoomOffset_m = new Vector(0, 0, 0, 0);
		public Vector LeftHandRoomOffset_m = new Vector(0, 0, 0, 0);
		public Vector RightTeeOffset_m = new Vector(0, 0, 0, 0);
		public Vector LeftTeeOffset_m = new Vector(0, 0, 0, 0);
		public DeviceRoomRotations RightHandRotation_deg = new DeviceRoomRotations();
		public DeviceRoomRotations LeftHandRotation_deg = new DeviceRoomRotations();

		/// <summary>
		/// Returns a copy that shares no vector or rotation with this one.
		/// </summary>
		public DeviceRoomConfig DeepCopy()
		{
			return JsonConvert.DeserializeObject<DeviceRoomConfig>(JsonConvert.SerializeObject(this));
		}
	}

	/// <summary>
	/// The room's adjustments to a launch direction, in degrees.
	/// </summary>
	public class DeviceRoomRotations
	{
		public double RotationAdjust_deg;
		public double ElevationAdjust_deg;
		public double AzimuthAdjust_deg;
	}
}
