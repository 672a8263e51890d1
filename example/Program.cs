/*
 * Reads launches from standard input and hands each to ScreenAPI.NewBallLaunch. Impacts come back
 * through OnImpact, sometimes later on a timer; the handler prints each one and releases a
 * semaphore. After input ends, Main takes one semaphore count per launch it handed on, so the
 * process stays up until those impacts arrive.
 */
using System;
using System.Globalization;
using System.Threading;
using PRIBEVIO;

/*	Plays the simulator's part: reads one launch a line from standard input,
	"model,hand,speed mph,launch angle,azimuth,back spin,side spin", and prints each impact.
*/
namespace PRIBEVIO.Example
{
	public static class Program
	{
		public static void Main()
		{
			ScreenAPI.Initialize("example-app-key");
			var api = new ScreenAPI();

			var tee = api.NominalTeePositionMeters(ScreenAPI.Model.GC2, true);
			Console.WriteLine($"Screen {api.ScreenWidthMeters():F4} m x {api.ScreenHeightMeters():F4} m, aspect ratio {api.CameraAspectRatio():F4}");
			Console.WriteLine($"Field of view {api.CameraHorizontalFOVDegrees(ScreenAPI.Model.GC2, true):F2} deg horizontal, {api.CameraVerticalFOVDegrees(ScreenAPI.Model.GC2, true):F2} deg vertical");
			Console.WriteLine($"Right-hand GC2 tee at ({tee[0]:F4}, {tee[1]:F4}, {tee[2]:F4}) m");

			// Starts at zero and gains one count per impact, so counts released before the final
			// loop begins are kept rather than lost.
			var impacts = new SemaphoreSlim(0);
			api.OnImpact += (sender, e) =>
			{
				var d = e.Data;
				Console.WriteLine($"Shot {d.ShotID}: screen X {d.XPosOnScreen:F4}, Y {d.YPosOnScreen:F4}, impact in {d.TimeToImpactMs:F1} ms, {(d.ImpactScreenAboveGround ? "above" : "not above")} ground, {d.SpeedMetersPerSecondAtScreen:F2} m/s at {d.ElevationDegreesAtScreen:F2} deg");
				impacts.Release();
			};

			int shots = 0;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var f = line.Split(',');
				// Short lines are skipped before shots is incremented, so they add nothing to the
				// final wait.
				if (f.Length < 7)
					continue;

				// Only "L", after trimming and in either case, selects left; anything else, an
				// empty field included, is right-handed.
				var device = new Device { Model = f[0].Trim(), Hand = f[1].Trim().ToUpper() == "L" ? StatusData.ShotDirection.Left : StatusData.ShotDirection.Right };
				// Numbers use "." as the decimal separator whatever the machine's culture. A
				// malformed number makes Parse throw and ends the program. The first shot is
				// numbered 1.
				var launch = new BallLaunch
				{
					BallSpeedMPH = double.Parse(f[2], CultureInfo.InvariantCulture),
					LaunchAngleDeg = double.Parse(f[3], CultureInfo.InvariantCulture),
					AzimuthDeg = double.Parse(f[4], CultureInfo.InvariantCulture),
					BackSpinRPM = double.Parse(f[5], CultureInfo.InvariantCulture),
					SideSpinRPM = double.Parse(f[6], CultureInfo.InvariantCulture),
					ShotNumber = ++shots
				};
				api.NewBallLaunch(device, launch);
			}

			// Each launch raises exactly one impact; wait for those still in flight.
			for (int i = 0; i < shots; i++)
				impacts.Wait();
		}
	}
}
