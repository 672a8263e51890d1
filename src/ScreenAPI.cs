using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using PRIBEVIO.ScreenAPIMath;

/*	This is the main class.
	Your app should have a single instance of it.
*/
namespace PRIBEVIO
{
	public partial class ScreenAPI
	{
		#region These constants have very particular values and units
		private const double MPH_TO_MPS = 0.44704;
		private const double GRAVITATIONAL_CONSTANT = 9.80665; //N/kg	
		private const double DEG_TO_RAD = 0.017453277777777776;
		#endregion

		#region These constants must only update during development and release of a new version
		private const string DEFAULT_CONFIG_FILE = @"C:\ProgramData\Zenlanix\ZenlanixConfig";
		private const string ROOM_CONFIG_FILE = @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json";
		#endregion		

		#region Public Definitions
		public enum Model
		{
			GC2 = 0,
			GCQ = 1,
			GCH = 2
		}
		#endregion

		#region Member variables
		private EventHandler<ImpactArgs> _impact;
		private static bool _isInitialized = false;
		private RoomConfig _roomConfig = new RoomConfig();

		#endregion

		#region Protected (accessible from inherited classes) methods that raise events
		protected virtual void ImpactReceived(ImpactArgs e)
		{
			// A local copy is taken so a handler removed on another thread between the null check
			// and the call cannot cause a null dereference.
			EventHandler<ImpactArgs> handler = _impact;
			if (handler != null)
				handler(this, e);
		}
		#endregion

		#region Publicly settable events that this class raises to external code
		public event EventHandler<ImpactArgs> OnImpact
		{
			add
			{
				// Lock-free add: the new delegate list is built from a snapshot and only stored if
				// nobody else changed _impact in the meantime. Otherwise the loop retries with the
				// fresh value, so concurrent subscriptions are never lost.
				EventHandler<ImpactArgs> snapshot = _impact;
				EventHandler<ImpactArgs> wasSnapshot;
				do
				{
					wasSnapshot = snapshot;
					EventHandler<ImpactArgs> newSnapshot = (EventHandler<ImpactArgs>)Delegate.Combine(wasSnapshot, value);
					snapshot = System.Threading.Interlocked.CompareExchange(ref _impact, newSnapshot, wasSnapshot);
				}
				while (snapshot != wasSnapshot);
			}
			remove
			{
				EventHandler<ImpactArgs> snapshot = _impact;
				EventHandler<ImpactArgs> wasSnapshot;
				do
				{
					wasSnapshot = snapshot;
					EventHandler<ImpactArgs> newSnapshot = (EventHandler<ImpactArgs>)Delegate.Remove(wasSnapshot, value);
					snapshot = System.Threading.Interlocked.CompareExchange(ref _impact, newSnapshot, wasSnapshot);
				}
				while (snapshot != wasSnapshot);
			}
		}
		#endregion

		#region Private DLL calls and OnImpact method
		/// <summary>
		/// Statically performs a one-time initialization.
		/// </summary>
		public static void Initialize(string appKey)
		{
			// This is static, so one successful initialize covers every ScreenAPI instance in the
			// process. A failed call leaves the flag false and can be retried.
			if (_isInitialized)
				return;

			if (DeviceAPI.Initialize(appKey, 2))
				_isInitialized = true;
			else
				throw new Exception("Failed to communicate with the launch monitor. Either the launch monitor software is not running properly, or its communications port is blocked.");
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Creates the API instance and loads the room settings. Impacts are received via the OnImpact event.
		/// </summary>
		public ScreenAPI()
		{
			LoadSiteSettings();
		}

		/// <summary>
		/// Returns the room configuration data that is loaded from the config file. This function
		/// can be used to view configuration values on the screen.
		/// </summary>
		public RoomConfig GetRoomConfig()
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			return _roomConfig;
		}

		/// <summary>
		/// Returns the XYZ displacement of the device from the center of the screen
		/// in meters.
		/// </summary>
		public double[] DevicePositionMeters(Model model, bool rightHanded)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			Vector offset = _roomConfig.GC2Config.RightHandRoomOffset_m;

			switch (model)
			{
				case Model.GCQ: offset = rightHanded ? _roomConfig.GCQConfig.RightHandRoomOffset_m : _roomConfig.GCQConfig.LeftHandRoomOffset_m; break;
				case Model.GCH: offset = rightHanded ? _roomConfig.GCHConfig.RightHandRoomOffset_m : _roomConfig.GCHConfig.LeftHandRoomOffset_m; break;
				case Model.GC2:
				default:
					offset = rightHanded ? _roomConfig.GC2Config.RightHandRoomOffset_m : _roomConfig.GC2Config.LeftHandRoomOffset_m; break;
			}
			
			return new double[] { offset[0], offset[1], offset[2] };
		}

		/// <summary>
		/// Returns the vertical field of view in degrees of the device.
		/// </summary>
		public double CameraVerticalFOVDegrees(Model model, bool rightHanded)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			// FOV = 2·atan(half screen size / tee distance from screen). With the defaults, a half
			// height of 1.3716 m over a right-hand GC2 tee at 3.6068 m gives about 41.6°.
			return Math.Atan2(_roomConfig.ScreenHeight_m / 2.0, Math.Abs(NominalTeeOffsetMeters(model, rightHanded)[2])) * 2.0 * 180.0 / Math.PI;
		}

		/// <summary>
		/// Returns the horizontal field of view in degrees of the device.
		/// </summary>
		public double CameraHorizontalFOVDegrees(Model model, bool rightHanded)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			return Math.Atan2(_roomConfig.ScreenWidth_m / 2.0, Math.Abs(NominalTeeOffsetMeters(model, rightHanded)[2])) * 2.0 * 180.0 / Math.PI;
		}

		/// <summary>
		/// Returns the aspect ratio of the device.
		/// </summary>
		public double CameraAspectRatio()
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			return _roomConfig.ScreenWidth_m / _roomConfig.ScreenHeight_m;
		}

		/// <summary>
		/// Returns the nominal position of the camera.
		/// </summary>
		public double[] CameraPositonMeters(Model model, bool rightHanded)
		{
			var pos = NominalTeePositionMeters(model, rightHanded);

			return new double[] { pos[0], _roomConfig.GolferEyeHeight_m, pos[2] };
		}

		/// <summary>
		/// This method returns the width of the display in meters.
		/// </summary>
		public double ScreenWidthMeters()
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			return _roomConfig.ScreenWidth_m;

		}

		/// <summary>
		/// This method returns the height of the display in meters.
		/// </summary>
		public double ScreenHeightMeters()
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			return _roomConfig.ScreenHeight_m;

		}

		/// <summary>
		/// Returns the nominal tee position in world space in meters.
		/// </summary>
		public double[] NominalTeePositionMeters(Model model, bool rightHanded)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			Vector teeXYZoffset = NominalTeeOffsetMeters(model, rightHanded);

			return new double[] { teeXYZoffset.X, teeXYZoffset.Y, teeXYZoffset.Z };
		}

		/// <summary>
		/// Returns the default device to tee vector. Because of the ability to customize
		/// this in a room, the correct result is still the function NominalTeePositionMeters
		/// </summary>
		public static Vector DefaultDeviceToTeeOffsetMeters(Model model, bool rightHanded)
		{
			switch (model)
			{
				// Offsets are written in inches and converted with 0.0254 m per inch. X flips sign
				// with handedness because the device sits on the other side of the golfer.
				case Model.GCQ: return new Vector(rightHanded ? -(22.0 * 0.0254) : (22.0 * 0.0254), 0.05, -(14.0 * 0.0254), 0);
				case Model.GCH: return new Vector(rightHanded ? (12.0 * 0.0254) : -(12.0 * 0.0254), 0.05, -1.5, 0);
				default:
					return new Vector(rightHanded ? -(18.0 * 0.0254) : (18.0 * 0.0254), 0.05, -(10.0 * 0.0254), 0);
			}
		}

		/// <summary>
		/// This reports the ball's start position on the target plane, P0.
		/// </summary>
		public double[] BallStartPositionMeters(Device device, BallLaunch launch)
		{
			Model model = GetModelFromDevice(device);
			bool rightHanded = IsRightHanded(device);

			return BallStartPositionMeters(model, rightHanded, launch);
		}

		/// <summary>
		/// Calculates the world start position in meters
		/// </summary>
		public double[] BallStartPositionMeters(Model model, bool rightHanded, BallLaunch launch)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			Vector start = DeviceRoomOffsetMeters(model, rightHanded);
			start += TeePunchOffsetMeters(model, rightHanded, launch);
			return new double[] { start.X, start.Y, start.Z };
		}


		/// <summary>
		/// Processes a ball launch reported by the given device.
		/// </summary>
		public void NewBallLaunch(Device device, BallLaunch launch)
		{
			ScreenAPI.Model model = GetModelFromDevice(device);
			bool rightHanded = IsRightHanded(device);

			NewBallLaunch(model, rightHanded, launch);
		}

		/// <summary>
		/// Processes a ball launch reported by a GC2 device.
		/// </summary>
		public void NewGC2BallLaunch(BallLaunch launch, bool rightHanded)
		{
			NewBallLaunch(Model.GC2, rightHanded, launch);
		}

		#endregion

		#region Private functions
		private Model GetModelFromDevice(Device device)
		{
			// The "Q" match is tested first, so a model string that contains both "Q" and "SWING
			// HAWK" is treated as GCQ. A null device or an unrecognised name falls back to GC2.
			if (device != null)
				if (device.Model.ToUpper().Contains("Q"))
					return Model.GCQ;
				else if (device.Model.ToUpper().Contains("SWING HAWK"))
					return Model.GCH;

			return Model.GC2;
		}

		private bool IsRightHanded(Device device)
		{
			// A missing device is treated as right-handed, matching the GC2 fallback above.
			if (device == null)
				return true;

			return (device.Hand == StatusData.ShotDirection.Right) ? true : false;
		}

		/// <summary>
		/// Simulates a ball trajectory with the given parameters and processes it for events.
		/// </summary>
		private void NewBallLaunch(Model model, bool rightHanded, BallLaunch launch)
		{
			if (!_isInitialized)
				throw new Exception("ScreenAPI.Initialize must be called before attempting to use the ScreenAPI");

			var start = DateTime.Now;

			double[] position = BallStartPositionMeters(model, rightHanded, launch);

			var pos_m = new Vector(position[0], position[1], position[2], 0.0);

			var speed_m_s = launch.BallSpeedMPH * MPH_TO_MPS;
			double az = 0.0;
			double el = 0.0;
			AdjustLaunchElevationAzimuthForRoom(model, rightHanded, launch, out el, out az);
			var el_rad = el * DEG_TO_RAD;
			var az_rad = az * DEG_TO_RAD;

			var vPlanar = speed_m_s * Math.Cos(el_rad);

			var vel_m_s = new Vector(vPlanar * Math.Sin(az_rad), speed_m_s * Math.Sin(el_rad), vPlanar * Math.Cos(az_rad), 0.0);

			//calculate time of flight to target plane and impact position
			var dt = Math.Abs(pos_m.Z) / vel_m_s.Z;
			// Constant-acceleration flight: the position at screen time is p0 + v·dt + ½·g·dt².
			// Only gravity acts here; spin and drag are not used. For example, a ball 3.6068 m
			// from the screen at 100 mph (44.704 m/s) with no elevation or azimuth gives dt ≈
			// 0.0807 s and a drop of about 3.2 cm.
			var pos_impact_m = pos_m + (vel_m_s * dt) + .5 * (new Vector(0.0, -GRAVITATIONAL_CONSTANT, 0.0, 0.0)) * dt * dt;

			//calculated ball velocities at impact
			var vel_impact_m_s = vel_m_s + (new Vector(0.0, -GRAVITATIONAL_CONSTANT, 0.0, 0.0)) * dt;
			var planar_m = Math.Sqrt((vel_impact_m_s.X * vel_impact_m_s.X) + (vel_impact_m_s.Z * vel_impact_m_s.Z));
			// The atan2 result is converted back to degrees by dividing by DEG_TO_RAD. This
			// matches the conversion used for the launch angles above.
			var el_impact = Math.Atan2(vel_impact_m_s.Y, planar_m) / DEG_TO_RAD;

			var compute_data = new ImpactData();
			{
				// true if the impact happens above the ground.
				compute_data.ImpactScreenAboveGround = pos_impact_m.Y > 0 && vel_impact_m_s.Z > 0 ? true : false;
				
				compute_data.BackSpinRpm = launch.BackSpinRPM;
				compute_data.SideSpinRpm = launch.SideSpinRPM;
				compute_data.RifleAxisDeg = 0; //unsupported
				compute_data.ShotID = (int)launch.ShotNumber;
				compute_data.TotalSpinRpm = Math.Sqrt(launch.BackSpinRPM*launch.BackSpinRPM + launch.SideSpinRPM*launch.SideSpinRPM);
				compute_data.TimeFromContactToScreenMs = dt * 1000.0;
				compute_data.AzimuthDegreesAtScreen = launch.AzimuthDeg;
				compute_data.SpeedMetersPerSecondAtScreen = vel_impact_m_s.magnitude();
				compute_data.ElevationDegreesAtScreen = el_impact;
				compute_data.ZPosOnScreen = 0;
				compute_data.XPosOnScreen = 0;
				compute_data.YPosOnScreen = 0;
			}

			var end = DateTime.Now;
			double executionTimeMS = (end - start).TotalMilliseconds;

			// The countdown starts from the full flight time. It then subtracts the time the shot
			// has already flown before this call, the configured transfer latency, and the time
			// spent in this method. The event then fires close to the real impact. For example,
			// 80.7 − 10 − 50 − 1 leaves a 19.7 ms timer.
			compute_data.TimeToImpactMs = dt * 1000.0 - launch.TimeSinceContact_ms;
			compute_data.TimeToImpactMs -= _roomConfig.MessageTransferLatency_ms;
			compute_data.TimeToImpactMs -= executionTimeMS;

			// X is scaled by half the screen width, so -1 and 1 are the screen edges and 0 is the
			// centre. For example, X = 1.2192 m on a 4.8768 m screen gives 0.5. Y is scaled by the
			// full height measured from the floor, so 1 is the top edge.
			compute_data.XPosOnScreen = pos_impact_m.X / (_roomConfig.ScreenWidth_m / 2.0);
			compute_data.YPosOnScreen = pos_impact_m.Y / _roomConfig.ScreenHeight_m;
			compute_data.ImpactPositionWorld_m = new double[] { pos_impact_m.X, pos_impact_m.Y, pos_impact_m.Z };

			// If the ball is already due, or will not reach the screen above the ground, the event
			// is raised at once on the calling thread. Otherwise it is raised later on a timer
			// thread, so handlers must not assume which thread calls them.
			if (compute_data.TimeToImpactMs > 0 && compute_data.ImpactScreenAboveGround)
			{
				// Each shot gets its own one-shot timer (AutoReset false), so several shots in
				// quick succession keep separate countdowns. The lambda captures this shot's
				// compute_data, and the timer is disposed once its impact has been raised.
				System.Timers.Timer delayTimer = new System.Timers.Timer();
				delayTimer.AutoReset = false;
				delayTimer.Enabled = true;
				delayTimer.Interval = compute_data.TimeToImpactMs;
				delayTimer.Elapsed += ((object sender, ElapsedEventArgs e) => DelayElapsed(sender, e, compute_data));
				delayTimer.Elapsed += ((object sender, ElapsedEventArgs e) => delayTimer.Dispose());
				delayTimer.Start();
			}
			else
				DelayElapsed(null, null, compute_data);
		}

		//This method calculates the rotated launch azimith and elevation based on the device direction and the room's rotation adjust.
		private void AdjustLaunchElevationAzimuthForRoom(Model model, bool rightHanded, BallLaunch launch, out double returnElevation, out double returnAzimuth)
		{
			double elevation_rad = launch.LaunchAngleDeg * Math.PI / 180.0; // rotation around X
			double azimuth_rad = launch.AzimuthDeg * Math.PI / 180.0; //rotation around Y

			var adjustConfig = GetDeviceAdjustConfig(model, rightHanded);

			double rotationAdjust_rad = adjustConfig.RotationAdjust_deg * Math.PI / 180.0; //additional rotation around Z

			// The launch direction is built as a unit vector with X pointing forward, so the
			// room's rotation adjust can be applied as a rotation about that forward axis. The
			// angles are then read back out of it.
			double cosElevation = Math.Cos(elevation_rad);
			double xComponent = cosElevation * Math.Cos(azimuth_rad);
			double yComponent = Math.Sin(elevation_rad);
			double zComponent = cosElevation * Math.Sin(azimuth_rad);

			//rotate around the Z axis first
			double x = xComponent;
			// Rotating by RotationAdjust_deg tilts elevation into azimuth and back. With a zero
			// adjust, the angles come back unchanged before the elevation and azimuth offsets are
			// added.
			double y = yComponent * Math.Cos(rotationAdjust_rad) - zComponent * Math.Sin(rotationAdjust_rad);
			double z = zComponent * Math.Cos(rotationAdjust_rad) + yComponent * Math.Sin(rotationAdjust_rad);

			returnElevation = (float)(Math.Asin(y) * 180.0 / Math.PI);
			returnAzimuth = (float)(Math.Atan(z / x) * 180.0 / Math.PI);

			// The fixed elevation and azimuth offsets are added after the rotation, so they are
			// not themselves rotated.
			returnElevation += adjustConfig.ElevationAdjust_deg;
			returnAzimuth += adjustConfig.AzimuthAdjust_deg;
		}

		private DeviceRoomRotations GetDeviceAdjustConfig(Model model, bool rightHanded)
		{
			switch (model)
			{
				case Model.GCQ: return rightHanded ? _roomConfig.GCQConfig.RightHandRotation_deg : _roomConfig.GCQConfig.LeftHandRotation_deg;
				case Model.GCH: return rightHanded ? _roomConfig.GCHConfig.RightHandRotation_deg : _roomConfig.GCHConfig.LeftHandRotation_deg;
				default: return rightHanded ? _roomConfig.GC2Config.RightHandRotation_deg : _roomConfig.GC2Config.LeftHandRotation_deg;
			}
		}

		private void DelayElapsed(object sender, ElapsedEventArgs args, ImpactData data)
		{
			ImpactReceived(new ImpactArgs(data));
		}

		//This function reports the translation from the center of the screen to the device in meters
		private Vector DeviceRoomOffsetMeters(Model model, bool rightHanded)
		{
			switch (model)
			{
				case Model.GCQ: return rightHanded ? _roomConfig.GCQConfig.RightHandRoomOffset_m : _roomConfig.GCQConfig.LeftHandRoomOffset_m;
				case Model.GCH: return rightHanded ? _roomConfig.GCHConfig.RightHandRoomOffset_m : _roomConfig.GCHConfig.LeftHandRoomOffset_m;
				default: return rightHanded ? _roomConfig.GC2Config.RightHandRoomOffset_m : _roomConfig.GC2Config.LeftHandRoomOffset_m;
			}
		}

		private Vector NominalTeeOffsetMeters(Model model, bool rightHanded)
		{
			switch (model)
			{
				case Model.GCQ: return rightHanded ? _roomConfig.GCQConfig.RightTeeOffset_m : _roomConfig.GCQConfig.LeftTeeOffset_m;
				case Model.GCH: return rightHanded ? _roomConfig.GCHConfig.RightTeeOffset_m : _roomConfig.GCHConfig.LeftTeeOffset_m;
				default: return rightHanded ? _roomConfig.GC2Config.RightTeeOffset_m : _roomConfig.GC2Config.LeftTeeOffset_m;
			}
		}

		//Converts the device relative ball start position to world coordinates
		private Vector TeePunchOffsetMeters(Model model, bool rightHandedPlayer, BallLaunch launch)
		{
			// Each device-reported start coordinate is converted from mm to m and clamped to ±1.2
			// m. This keeps a bad reading from moving the ball far from the tee.
			var deviceOffsetFromTee = new Vector(Math.Min(Math.Max(launch.WorldStartXmm / 1000.0, -1.2), 1.2), Math.Min(Math.Max(launch.WorldStartYmm / 1000.0, -1.2), 1.2), Math.Min(Math.Max(launch.WorldStartZmm / 1000.0, -1.2), 1.2), 0);
			// This device reports its axes with X and Z swapped relative to the room, so they are
			// exchanged. It does not depend on handedness.
			if (model == Model.GCH) //Device relative coordinates look down at device z
				return new Vector(deviceOffsetFromTee.Z, deviceOffsetFromTee.Y, deviceOffsetFromTee.X, 0); //swap x and z
			// The Q device's frame also swaps X and Z. It is mirrored for left-handed players, so
			// both horizontal components change sign.
			if (model == Model.GCQ)
				return new Vector(rightHandedPlayer ? deviceOffsetFromTee.Z : -deviceOffsetFromTee.Z, deviceOffsetFromTee.Y, rightHandedPlayer ? deviceOffsetFromTee.X : -deviceOffsetFromTee.X, 0); //swap x and z
			else
				return DefaultDeviceToTeeOffsetMeters(Model.GC2, rightHandedPlayer);
		}

		//This loads the room config file, falling back to the legacy config file and then to the defaults
		private void LoadSiteSettings()
		{
			try
			{
				// Defaults are set first, so a JSON file missing top-level values still leaves
				// those fields at the defaults.
				InitializeDefaultRoomConfigGC2();

				var roomConfigText = File.ReadAllText(ROOM_CONFIG_FILE);
				if (!string.IsNullOrEmpty(roomConfigText))
					_roomConfig = JsonConvert.DeserializeObject<RoomConfig>(roomConfigText);
				// A partly filled JSON file missing any device section is rejected, so the legacy
				// file or the defaults are used instead.
				if (_roomConfig == null || _roomConfig.GC2Config == null || _roomConfig.GCQConfig == null || _roomConfig.GCHConfig == null)
					throw new Exception();
			}
			catch (Exception)
			{
				try
				{
					InitializeDefaultRoomConfigGC2();
					LoadLegacyConfigFile();
				}
				catch (Exception)
				{
					InitializeDefaultRoomConfigGC2();
				}
			}

			// Whatever was loaded, including the defaults, is written back. Later runs then read
			// the JSON file directly.
			WriteSiteConfig(_roomConfig);
		}

		/// <summary>
		/// This method writes the given config to the room config file. 
		/// </summary>
		public void WriteSiteConfig(RoomConfig config)
		{
			var roomConfigStr = JsonConvert.SerializeObject(config, Newtonsoft.Json.Formatting.Indented);
			File.WriteAllText(ROOM_CONFIG_FILE, roomConfigStr);
		}

		private void LoadLegacyConfigFile()
		{
			// The legacy file holds only GC2 values. They are read into a fresh section and then
			// copied to the other devices below.
			_roomConfig.GC2Config = new DeviceRoomConfig();
			using (System.IO.StreamReader file = new System.IO.StreamReader(DEFAULT_CONFIG_FILE))
			{
				while (!file.EndOfStream)
				{
					string line = file.ReadLine().Trim();
					if (line.Length == 0 || line[0] == '#')
						continue;

					// A non-comment line without '=' makes IndexOf return -1 and Substring throw.
					// That falls through to the defaults in LoadSiteSettings.
					var index = line.IndexOf('=');
					var key = line.Substring(0, index);

					double value = 0;
					// An unparsable value is stored as 0 rather than skipped.
					double.TryParse(line.Substring(index + 1), out value);

					switch (key)
					{
						case ("HEIGHT_M"): _roomConfig.ScreenHeight_m = value; break;
						case ("WIDTH_M"): _roomConfig.ScreenWidth_m = value; break;
						case ("EYE_HEIGHT_M"): _roomConfig.GolferEyeHeight_m = value; break;
						case ("NET_WIRE_LATENCY_MS"): _roomConfig.MessageTransferLatency_ms = value; break;
						//This section is for GC2 deprecation customization
						case ("X_RIGHT_M"): _roomConfig.GC2Config.RightHandRoomOffset_m.X = value; break;
						case ("Y_RIGHT_M"): _roomConfig.GC2Config.RightHandRoomOffset_m.Y = value; break;
						// The legacy file stores distances from the screen as positive numbers.
						// The room frame puts the golfer at negative Z, so the sign is flipped.
						case ("Z_RIGHT_M"): _roomConfig.GC2Config.RightHandRoomOffset_m.Z = -value; break;
						case ("X_LEFT_M"): _roomConfig.GC2Config.LeftHandRoomOffset_m.X = value; break;
						case ("Y_LEFT_M"): _roomConfig.GC2Config.LeftHandRoomOffset_m.Y = value; break;
						case ("Z_LEFT_M"): _roomConfig.GC2Config.LeftHandRoomOffset_m.Z = -value; break;

						case ("X_TEE_RIGHT_M"): _roomConfig.GC2Config.RightTeeOffset_m.X = value; break;
						case ("Y_TEE_RIGHT_M"): _roomConfig.GC2Config.RightTeeOffset_m.Y = value; break;
						case ("Z_TEE_RIGHT_M"): _roomConfig.GC2Config.RightTeeOffset_m.Z = -value; break;
						case ("X_TEE_LEFT_M"): _roomConfig.GC2Config.LeftTeeOffset_m.X = value; break;
						case ("Y_TEE_LEFT_M"): _roomConfig.GC2Config.LeftTeeOffset_m.Y = value; break;
						case ("Z_TEE_LEFT_M"): _roomConfig.GC2Config.LeftTeeOffset_m.Z = -value; break;

						case ("ROTATION_RIGHT_DEGREES"): _roomConfig.GC2Config.RightHandRotation_deg.RotationAdjust_deg = value; break;
						case ("ELEVATION_RIGHT_DEGREES"): _roomConfig.GC2Config.RightHandRotation_deg.ElevationAdjust_deg = value; break;
						case ("AZIMUTH_RIGHT_DEGREES"): _roomConfig.GC2Config.RightHandRotation_deg.AzimuthAdjust_deg = value; break;
						case ("ROTATION_LEFT_DEGREES"): _roomConfig.GC2Config.LeftHandRotation_deg.RotationAdjust_deg = value; break;
						case ("ELEVATION_LEFT_DEGREES"): _roomConfig.GC2Config.LeftHandRotation_deg.ElevationAdjust_deg = value; break;
						case ("AZIMUTH_LEFT_DEGREES"): _roomConfig.GC2Config.LeftHandRotation_deg.AzimuthAdjust_deg = value; break;
					}
				}
				file.Close();

				//The Q and SwingHawk configs are deep copied from the GC2
				_roomConfig.GCQConfig = _roomConfig.GC2Config.DeepCopy();
				_roomConfig.GCHConfig = _roomConfig.GC2Config.DeepCopy();

				UpdateTeePositions();
			}
		}

		/// <summary>
		/// This method sets the room config to its default values. 
		/// </summary>
		private void InitializeDefaultRoomConfigGC2()
		{
			_roomConfig = new RoomConfig();
			_roomConfig.GolferEyeHeight_m = 66.0 * 0.0254;
			_roomConfig.ScreenWidth_m = 192.0 * 0.0254;
			_roomConfig.ScreenHeight_m = 108.0 * 0.0254;
			_roomConfig.MessageTransferLatency_ms = 50; //50ms is big time

			_roomConfig.GC2Config = new DeviceRoomConfig();
			// The defaults place the device 132 in behind the screen and 18 in to either side of
			// centre.
			_roomConfig.GC2Config.RightHandRoomOffset_m = new Vector(18.0 * 0.0254, 0, -132.0 * 0.0254, 0);
			_roomConfig.GC2Config.LeftHandRoomOffset_m = new Vector(-18.0 * 0.0254, 0, -132.0 * 0.0254, 0);

			//The Q and OLD SwingHawk initial values are just deep copied
			_roomConfig.GCQConfig = _roomConfig.GC2Config.DeepCopy();
			_roomConfig.GCHConfig = _roomConfig.GC2Config.DeepCopy();

			UpdateTeePositions();
		}

		private void UpdateTeePositions()
		{
			// The GCH device is always centred on X, whatever the loaded or copied offsets say.
			_roomConfig.GCHConfig.LeftHandRoomOffset_m.X = _roomConfig.GCHConfig.RightHandRoomOffset_m.X = 0;

			// Each tee position is the room offset of the device plus the default device-to-tee
			// vector. For example, the right-hand GC2 default is (0.4572, 0, −3.3528) + (−0.4572,
			// 0.05, −0.254) = (0, 0.05, −3.6068).
			_roomConfig.GC2Config.RightTeeOffset_m = _roomConfig.GC2Config.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC2, true);
			_roomConfig.GC2Config.LeftTeeOffset_m = _roomConfig.GC2Config.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC2, false);

			_roomConfig.GCQConfig.RightTeeOffset_m = _roomConfig.GCQConfig.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCQ, true);
			_roomConfig.GCQConfig.LeftTeeOffset_m = _roomConfig.GCQConfig.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCQ, false);

			_roomConfig.GCHConfig.RightTeeOffset_m = _roomConfig.GCHConfig.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCH, true);
			_roomConfig.GCHConfig.LeftTeeOffset_m = _roomConfig.GCHConfig.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCH, false);
		}
		#endregion
	}
}
