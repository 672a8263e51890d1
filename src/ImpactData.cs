using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Where and when a launched ball hits the screen.
	/// </summary>
	public class ImpactData
	{
		public bool ImpactScreenAboveGround;
		public int ShotID;
		public double[] ImpactPositionWorld_m;
		public double BackSpinRpm;
		public double SideSpinRpm;
		public double RifleAxisDeg;
		public double TotalSpinRpm;
		public double TimeFromContactToScreenMs;
		public double TimeToImpactMs;
		public double AzimuthDegreesAtScreen;
		public double SpeedMetersPerSecondAtScreen;
		public double ElevationDegreesAtScreen;
		public double XPosOnScreen;
		public double YPosOnScreen;
		public double ZPosOnScreen;
	}

	/// <summary>
	/// Hands an impact to the OnImpact handlers.
	/// </summary>
	public class ImpactArgs : EventArgs
	{
		public ImpactData Data { get; private set; }

		public ImpactArgs(ImpactData data)
		{
			Data = data;
		}
	}
}
