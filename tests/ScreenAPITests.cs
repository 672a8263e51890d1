/*
 * Checks ScreenAPI's room files and impact events under xUnit. xUnit builds a new instance per
 * test, so each test runs with the working folder moved into a fresh temporary folder and
 * Initialize already called; Dispose restores the folder and deletes it. Tests write a room or
 * legacy file before building the ScreenAPI that should read it. Impact stores each impact and
 * sets an event, which a test either waits on or checks at once to tell a timed impact from an
 * immediate one.
 */
using System;
using System.IO;
using System.Threading;
using PRIBEVIO;
using Xunit;

// The room files are named relative to the working folder, which is process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIBEVIO.Tests
{
	public class ScreenAPITests : IDisposable
	{
		/// <summary>
		/// A new ScreenAPI reads this JSON file first and writes it back. The legacy KEY=VALUE file
		/// is used only when this one is absent, as the constructor test traces.
		/// </summary>
		private const string ROOM_CONFIG_FILE = @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json";
		private const string DEFAULT_CONFIG_FILE = @"C:\ProgramData\Zenlanix\ZenlanixConfig";

		private readonly string _previousFolder = Directory.GetCurrentDirectory();
		private readonly string _roomFolder = Directory.CreateTempSubdirectory("screenapi").FullName;
		private ImpactData _impact;
		/// <summary>
		/// Stays set until Reset, so a test that launches twice must reset it in between or it
		/// would see the earlier impact.
		/// </summary>
		private readonly ManualResetEventSlim _impactRaised = new ManualResetEventSlim();

		public ScreenAPITests()
		{
			Directory.SetCurrentDirectory(_roomFolder);
			ScreenAPI.Initialize("test-app-key");
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(_previousFolder);
			Directory.Delete(_roomFolder, true);
		}

		private ScreenAPI NewScreenAPI()
		{
			var api = new ScreenAPI();
			api.OnImpact += Impact;
			return api;
		}

		private void Impact(object sender, ImpactArgs e)
		{
			_impact = e.Data;
			_impactRaised.Set();
		}

		private static void AssertNear(double[] expected, double[] actual)
		{
			Assert.Equal(expected.Length, actual.Length);
			for (int i = 0; i < expected.Length; i++)
				Assert.Equal(expected[i], actual[i], 6);
		}

		/// <summary>
		/// Every launch has ShotNumber 7 and starts at (0.1, −2.0, 3.0) m, with zero azimuth and
		/// spin.
		/// </summary>
		private static BallLaunch Launch(double speedMph, double launchAngleDeg, double timeSinceContact_ms = 0)
		{
			return new BallLaunch { BallSpeedMPH = speedMph, LaunchAngleDeg = launchAngleDeg, TimeSinceContact_ms = timeSinceContact_ms, ShotNumber = 7, WorldStartXmm = 100, WorldStartYmm = -2000, WorldStartZmm = 3000 };
		}

		#region One test a job
		[Fact]
		public void Initialize_RepeatedCallReturnsAtOnce()
		{
			ScreenAPI.Initialize("test-app-key");
			ScreenAPI.Initialize("test-app-key");

			Assert.NotNull(new ScreenAPI().GetRoomConfig());
		}

		/// <summary>
		/// Trace: a legacy width of 3.5 m is loaded and written to the room file. A later legacy
		/// width of 2.5 m is ignored because the room file now wins. With both files gone, the
		/// width is the 192 in × 0.0254 = 4.8768 m default, and the room file is written again.
		/// </summary>
		[Fact]
		public void Constructor_LoadsRoomFileElseLegacyFileElseDefaults_AndWritesBack()
		{
			File.WriteAllText(DEFAULT_CONFIG_FILE, "WIDTH_M=3.5\n");
			Assert.Equal(3.5, new ScreenAPI().ScreenWidthMeters());
			Assert.Contains("\"ScreenWidth_m\": 3.5", File.ReadAllText(ROOM_CONFIG_FILE));

			File.WriteAllText(DEFAULT_CONFIG_FILE, "WIDTH_M=2.5\n");
			Assert.Equal(3.5, new ScreenAPI().ScreenWidthMeters());

			File.Delete(ROOM_CONFIG_FILE);
			File.Delete(DEFAULT_CONFIG_FILE);
			Assert.Equal(4.8768, new ScreenAPI().ScreenWidthMeters(), 6);
			Assert.True(File.Exists(ROOM_CONFIG_FILE));
		}

		[Fact]
		public void WriteSiteConfig_IsLoadedByTheNextScreenAPI()
		{
			var api = new ScreenAPI();
			var config = api.GetRoomConfig();
			config.ScreenHeight_m = 3.0;
			config.GCQConfig.LeftHandRoomOffset_m.Z = -5.0;
			api.WriteSiteConfig(config);

			var next = new ScreenAPI();
			Assert.Equal(3.0, next.ScreenHeightMeters());
			Assert.Equal(-5.0, next.DevicePositionMeters(ScreenAPI.Model.GCQ, false)[2]);
		}

		/// <summary>
		/// Defaults in metres: the screen is 192 × 108 in and the device sits at Z = −132 in =
		/// −3.3528 m. The tee is the device position plus DefaultDeviceToTeeOffsetMeters (GCQ
		/// right: 0.4572 − 0.5588 = −0.1016), 0.05 m up. The camera is above the tee at the 66 in =
		/// 1.6764 m eye height. The left hand negates the X values.
		/// </summary>
		[Theory]
		[InlineData(ScreenAPI.Model.GC2, true, 0.4572, -0.4572, 0.0, -3.6068)]
		[InlineData(ScreenAPI.Model.GC2, false, -0.4572, 0.4572, 0.0, -3.6068)]
		[InlineData(ScreenAPI.Model.GCQ, true, 0.4572, -0.5588, -0.1016, -3.7084)]
		[InlineData(ScreenAPI.Model.GCQ, false, -0.4572, 0.5588, 0.1016, -3.7084)]
		[InlineData(ScreenAPI.Model.GCH, true, 0.0, 0.3048, 0.3048, -4.8528)]
		[InlineData(ScreenAPI.Model.GCH, false, 0.0, -0.3048, -0.3048, -4.8528)]
		public void RoomGeometry_DefaultsForEachModelAndHand(ScreenAPI.Model model, bool rightHanded, double deviceX, double deviceToTeeX, double teeX, double teeZ)
		{
			var api = new ScreenAPI();

			Assert.Equal(4.8768, api.ScreenWidthMeters(), 6);
			Assert.Equal(2.7432, api.ScreenHeightMeters(), 6);
			AssertNear(new[] { deviceX, 0.0, -3.3528 }, api.DevicePositionMeters(model, rightHanded));
			var deviceToTee = ScreenAPI.DefaultDeviceToTeeOffsetMeters(model, rightHanded);
			AssertNear(new[] { deviceToTeeX, 0.05, teeZ + 3.3528 }, new[] { deviceToTee.X, deviceToTee.Y, deviceToTee.Z });
			AssertNear(new[] { teeX, 0.05, teeZ }, api.NominalTeePositionMeters(model, rightHanded));
			AssertNear(new[] { teeX, 1.6764, teeZ }, api.CameraPositonMeters(model, rightHanded));
		}

		/// <summary>
		/// The expected values match 2·atan(half size / 3.6068 m), the screen's distance from the
		/// GC2 tee: 2·atan(1.3716 / 3.6068) ≈ 41.64° and 2·atan(2.4384 / 3.6068) ≈ 68.12°. The
		/// aspect ratio is 4.8768 / 2.7432 = 16/9.
		/// </summary>
		[Fact]
		public void Camera_FieldsOfViewAndAspectRatio()
		{
			var api = new ScreenAPI();

			Assert.Equal(41.64, api.CameraVerticalFOVDegrees(ScreenAPI.Model.GC2, true), 2);
			Assert.Equal(68.12, api.CameraHorizontalFOVDegrees(ScreenAPI.Model.GC2, true), 2);
			Assert.Equal(16.0 / 9.0, api.CameraAspectRatio(), 6);
		}

		/// <summary>
		/// Both calls give the GC2 tee rather than the launch's world start, and the two hands
		/// agree because the GC2 tee sits at X = 0.
		/// </summary>
		[Fact]
		public void BallStartPosition_FromDeviceOrModelAndHand()
		{
			var api = new ScreenAPI();
			var device = new Device { Model = "GC2", Hand = StatusData.ShotDirection.Left };

			AssertNear(new[] { 0.0, 0.05, -3.6068 }, api.BallStartPositionMeters(device, Launch(100, 12)));
			AssertNear(new[] { 0.0, 0.05, -3.6068 }, api.BallStartPositionMeters(ScreenAPI.Model.GC2, true, Launch(100, 12)));
		}

		/// <summary>
		/// The expected values match a drag-free flight under 9.81 m/s². At 100 mph = 44.704 m/s,
		/// the ball reaches the screen in 3.6068 / (44.704 · cos 12°) = 82.48 ms. Its height there
		/// is 0.05 + 3.6068 · tan 12° − 0.0334 ≈ 0.7833 m, and 0.7833 / 2.7432 ≈ 0.2855 of the
		/// screen height.
		/// </summary>
		[Fact]
		public void BallLaunch_RaisesImpactUntilTheHandlerIsRemoved()
		{
			var api = NewScreenAPI();

			api.NewBallLaunch(new Device { Model = "GC2", Hand = StatusData.ShotDirection.Right }, Launch(100, 12));

			Assert.True(_impactRaised.Wait(2000));
			Assert.Equal(7, _impact.ShotID);
			Assert.True(_impact.ImpactScreenAboveGround);
			Assert.Equal(82.48, _impact.TimeFromContactToScreenMs, 2);
			Assert.Equal(0.0, _impact.XPosOnScreen, 6);
			Assert.Equal(0.2855, _impact.YPosOnScreen, 4);

			_impactRaised.Reset();
			api.OnImpact -= Impact;
			// With 1000 ms since contact the impact would be raised at once, so checking IsSet
			// without waiting shows the removed handler is no longer called.
			api.NewGC2BallLaunch(Launch(100, 12, 1000), false);
			Assert.False(_impactRaised.IsSet);
		}
		#endregion

		#region Rules the jobs rest on
		[Fact]
		public void DeviceModelAndHand_AreChosenFromTheDevice()
		{
			var api = new ScreenAPI();
			var launch = Launch(100, 12);

			Assert.Equal(api.BallStartPositionMeters(ScreenAPI.Model.GCQ, false, launch), api.BallStartPositionMeters(new Device { Model = "GCQuad", Hand = StatusData.ShotDirection.Left }, launch));
			Assert.Equal(api.BallStartPositionMeters(ScreenAPI.Model.GCQ, true, launch), api.BallStartPositionMeters(new Device { Model = "Swing Hawk Q", Hand = StatusData.ShotDirection.Right }, launch));
			Assert.Equal(api.BallStartPositionMeters(ScreenAPI.Model.GCH, true, launch), api.BallStartPositionMeters(new Device { Model = "Swing Hawk", Hand = StatusData.ShotDirection.Right }, launch));
			Assert.Equal(api.BallStartPositionMeters(ScreenAPI.Model.GC2, true, launch), api.BallStartPositionMeters(null, launch));
		}

		[Fact]
		public void BallStartPosition_SwapsMirrorsAndClampsTheDeviceStart()
		{
			var api = new ScreenAPI();
			var launch = Launch(100, 12);

			// With a start of (0.1, −2.0, 3.0) m, GCQ right expects X = 0.4572 + 1.2, with the 3.0
			// m held to 1.2 m. It expects Y = −2.0 held to −1.2 and Z = −3.3528 + 0.1. Left-handed
			// flips the signs of both added terms.
			AssertNear(new[] { 1.6572, -1.2, -3.2528 }, api.BallStartPositionMeters(ScreenAPI.Model.GCQ, true, launch));
			AssertNear(new[] { -1.6572, -1.2, -3.4528 }, api.BallStartPositionMeters(ScreenAPI.Model.GCQ, false, launch));
			AssertNear(new[] { 1.2, -1.2, -3.2528 }, api.BallStartPositionMeters(ScreenAPI.Model.GCH, false, launch));
		}

		[Fact]
		public void Impact_IsRaisedOnATimerWhileInFlight_ElseAtOnce()
		{
			var api = NewScreenAPI();

			// At 30 mph and 10°, the ball needs about 3.6068 / (13.41 · cos 10°) ≈ 273 ms to reach
			// the screen. So the event is not yet set on return, but it is set within the 2000 ms
			// wait.
			api.NewGC2BallLaunch(Launch(30, 10), true);
			Assert.False(_impactRaised.IsSet);
			Assert.True(_impactRaised.Wait(2000));
			Assert.True(_impact.TimeToImpactMs > 150);

			_impactRaised.Reset();
			// A launch 1000 ms after contact is past its impact, and a −20° launch lands before
			// the screen. Both are expected to raise the impact before the call returns, and only
			// the second reports it below ground.
			api.NewGC2BallLaunch(Launch(30, 10, 1000), true);
			Assert.True(_impactRaised.IsSet);
			Assert.True(_impact.ImpactScreenAboveGround);

			_impactRaised.Reset();
			api.NewGC2BallLaunch(Launch(30, -20), true);
			Assert.True(_impactRaised.IsSet);
			Assert.False(_impact.ImpactScreenAboveGround);
		}

		[Fact]
		public void Impact_FollowsTheRoomRotationAdjust()
		{
			var api = new ScreenAPI();
			var config = api.GetRoomConfig();
			// Turning the 10° launch by 90° is expected to move its rise into X, giving 3.6068 ·
			// tan 10° ≈ 0.636 m, while the elevation at the screen drops below zero.
			config.GC2Config.RightHandRotation_deg.RotationAdjust_deg = 90;
			api.WriteSiteConfig(config);
			api = NewScreenAPI();

			api.NewGC2BallLaunch(Launch(100, 10, 1000), true);

			Assert.Equal(3.6068 * Math.Tan(10 * Math.PI / 180), _impact.ImpactPositionWorld_m[0], 3);
			Assert.True(_impact.ElevationDegreesAtScreen < 0);
		}

		[Fact]
		public void RoomFile_WithoutADeviceSection_IsRejected()
		{
			var api = new ScreenAPI();
			var config = api.GetRoomConfig();
			config.ScreenWidth_m = 3.0;
			// A room file without the GCH section is rejected as a whole, so the 3.0 m width is
			// not taken and the default returns.
			config.GCHConfig = null;
			api.WriteSiteConfig(config);

			Assert.Equal(4.8768, new ScreenAPI().ScreenWidthMeters(), 6);
		}

		[Fact]
		public void LegacyFile_FlipsZ_AndFallsBackToDefaultsOnALineWithoutEquals()
		{
			// The "#" line is passed over, and Z_RIGHT_M = 3.0 becomes Z = −3.0 for both the GC2
			// and GCH right hand. X_RIGHT_M sets only the GC2 X.
			var legacy = "# legacy room\nWIDTH_M=4.8768\nHEIGHT_M=2.7432\nX_RIGHT_M=0.5\nZ_RIGHT_M=3.0\n";
			File.WriteAllText(DEFAULT_CONFIG_FILE, legacy);
			var api = new ScreenAPI();

			Assert.Equal(4.8768, api.ScreenWidthMeters());
			Assert.Equal(2.7432, api.ScreenHeightMeters());
			Assert.Equal(new[] { 0.5, 0.0, -3.0 }, api.DevicePositionMeters(ScreenAPI.Model.GC2, true));
			Assert.Equal(new[] { 0.0, 0.0, -3.0 }, api.DevicePositionMeters(ScreenAPI.Model.GCH, true));

			// The room file from the first load must go, or it would be read instead of the
			// changed legacy file, whose line without "=" should send every value back to its
			// default.
			File.Delete(ROOM_CONFIG_FILE);
			File.WriteAllText(DEFAULT_CONFIG_FILE, legacy + "BROKEN\n");

			AssertNear(new[] { 0.4572, 0.0, -3.3528 }, new ScreenAPI().DevicePositionMeters(ScreenAPI.Model.GC2, true));
		}
		#endregion
	}
}
