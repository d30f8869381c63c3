/*
 * Simulates a camera's settings, such as on/off flags, focus, zoom, exposure, colour temperature
 * and gamma, and clamps or snaps most of them into a fixed range in their setters. The constructor
 * picks the zoom ceiling from the camera type, and the CameraZoom setter clamps against that
 * ceiling. Shutter speed and the video file path are stored in HostSimRegistry.
 * ServerStreamAddress falls back to GetStockG4VideoFile, which writes an embedded clip to the temp
 * folder, and it returns the chosen path as a file URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.HostSimRemoteControl;

namespace Simulator6
{
	class Camera
	{
		public bool IsCameraOn { get; set; } = true;

		public bool IsServerOn { get; set; } = true;

		public double ManualExposure { get; set; } = 0.03333333333333333;

		private double _cameraFocus;
		public double CameraFocus
		{
			get { return _cameraFocus; }
			// Values below 0 become 0 and values above 1 become 1, so 1.7 is stored as 1.0.
			set
			{
				value = value < 0.0 ? 0.0 : value;
				value = value > 1.0 ? 1.0 : value;
				_cameraFocus = value;
			}
		}

		/// <summary>
		/// Built once in the constructor, which must run first because the CameraZoom getter and
		/// setter both use it.
		/// </summary>
		private global::Simulator.TimeDelayValueLinearDouble _cameraZoom;
		private double _maxZoom;

		public double CameraZoom
		{
			get { return _cameraZoom; }
			// The range is 1 to _maxZoom, so on a PIXELLINK camera, whose ceiling is 1, every
			// value is stored as 1.
			set
			{
				value = value < 1.0 ? 1.0 : value;
				value = value > _maxZoom ? _maxZoom : value;
				_cameraZoom.Value = value;
			}
		}

		private bool _enableAutofocus = true;
		public bool EnableAutofocus
		{
			get { return _enableAutofocus; }
			set
			{
				_enableAutofocus = value;
			}
		}

		public string ServerStreamAddress
		{
			get
			{
				string videoFile = HostSimRegistry.GetRegValueStr("G4VideoStream", "");
				if (videoFile.Length > 0 && File.Exists(videoFile))
				{
					if (!Path.IsPathRooted(videoFile))
					{
						videoFile = Path.Combine(Directory.GetCurrentDirectory(), videoFile);
					}
				}
				else
				{
					try
					{
						videoFile = GetStockG4VideoFile();
						HostSimRegistry.SetRegValueStr("G4VideoStream", videoFile);
					}
					catch (Exception)
					{
						return "null://";
					}
				}

				string tempFile = "file:///" + videoFile;
				tempFile = tempFile.Replace('\\', '/');

				return tempFile;
			}
		}

		public bool IsAutoExposure { get; set; }

		public string[] SupportedVideoModes => new string[] { "2048x2048@30", "2048x2048@3", "2048x2048@5", "2048x2048@7.5", "2048x2048@10", "2048x2048@15", "2048x2048@20", "2048x2048@25", "2048x2048@45", "2048x2048@47.6837", "1280x1024@30", "1280x1024@3", "1280x1024@5", "1280x1024@7.5", "1280x1024@10", "1280x1024@15", "1280x1024@20", "1280x1024@25", "1280x1024@45", "1280x1024@60", "1280x1024@90", "1280x1024@120", "1280x1024@152.588", "1280x720@30", "1280x720@3", "1280x720@5", "1280x720@7.5", "1280x720@10", "1280x720@15", "1280x720@20", "1280x720@25", "1280x720@45", "1280x720@60", "1280x720@90", "1280x720@120", "1280x720@217.014", "1024x1024@30", "1024x1024@3", "1024x1024@5", "1024x1024@7.5", "1024x1024@10", "1024x1024@15", "1024x1024@20", "1024x1024@25", "1024x1024@45", "1024x1024@60", "1024x1024@90", "1024x1024@120", "1024x1024@179.408", "640x480@30", "640x480@3", "640x480@5", "640x480@7.5", "640x480@10", "640x480@15", "640x480@20", "640x480@25", "640x480@45", "640x480@60", "640x480@90", "640x480@120", "640x480@240", "640x480@377.376" };

		public string VideoMode => "2048x2048@15";

		public enum CameraType { EVI401, FCBIX45A, PIXELLINK }

		/// <summary>
		/// Sets the zoom ceiling for each type. Any value that is not listed gets 18.
		/// </summary>
		public Camera(CameraType type)
		{
			switch (type)
			{
				case CameraType.EVI401:
					_maxZoom = 12;
					break;
				case CameraType.FCBIX45A:
					_maxZoom = 18;
					break;
				case CameraType.PIXELLINK:
					_maxZoom = 1;
					break;
				default:
					_maxZoom = 18;
					break;
			}

			// The zoom value is created with _maxZoom and a five-second TimeSpan.
			_cameraZoom = new global::Simulator.TimeDelayValueLinearDouble(_maxZoom, new TimeSpan(0, 0, 5));
		}

		public double[] MaxMinShutterSpeeds => new double[] { 5, 1000 };

		public int[] ValidColorTemps => new int[] { 3200, 5000, 6500 };

		double _shutterSpeed = -1;

		public double ShutterSpeed
		{
			// An out-of-range cached value, which includes the initial -1, makes the getter read
			// the registry with a default of 0.03333333333333333. If the registry value is also
			// outside 5 to 1000, that constant is used.
			get
			{
				if (_shutterSpeed < MaxMinShutterSpeeds[0] || _shutterSpeed > MaxMinShutterSpeeds[1])
				{
					_shutterSpeed = HostSimRegistry.GetRegValueDouble("G4CameraShutterSpeed", 0.03333333333333333, false);
					if (_shutterSpeed < MaxMinShutterSpeeds[0] || _shutterSpeed > MaxMinShutterSpeeds[1])
					{
						_shutterSpeed = 0.03333333333333333;
					}
				}

				return _shutterSpeed;
			}
		}

		/// <summary>
		/// Rejects NaN and any value outside 5 to 1000 by throwing. The value is written to the
		/// registry only when persist is true.
		/// </summary>
		public void SetShutterSpeed(double sp, bool persist)
		{
			if (sp < MaxMinShutterSpeeds[0] || sp > MaxMinShutterSpeeds[1] || Double.IsNaN(sp))
			{
				throw new Exception("Shutter speed is outside of allowable range");
			}

			_shutterSpeed = sp;
			if (persist)
			{
				HostSimRegistry.SetRegValueDouble("G4CameraShutterSpeed", sp);
			}
		}

		int _colortemp = 5000;
		public int ColorTemp { get => _colortemp; 
			// A value not in the list snaps to the nearest listed value: 6000 gives 6500. For a
			// tie, such as 4100, which is 900 from both 3200 and 5000, the stable OrderBy keeps
			// the earlier entry, 3200.
			set	
			{
				if (!ValidColorTemps.Contains(value))
				{
					_colortemp = ValidColorTemps.OrderBy(x => Math.Abs(x - value)).First();
				}
				else
				{
					_colortemp = value;
				}
			}
		}

		double _gammafactor = 1;

		public double GammaFactor
		{
			get => _gammafactor;
			// Values are clamped to the range 0.1 to 4.
			set
			{
				if (value < 0.1)
				{
					_gammafactor = 0.1;
				}
				else if (value > 4)
				{
					_gammafactor = 4;
				}
				else
				{
					_gammafactor = value;
				}
			}
		}

		/// <summary>
		/// Copies the embedded resource into G4Vid.h264 in the temp folder. If an existing copy
		/// can't be deleted, the method returns that path without writing to it. A missing resource
		/// makes str.Length throw, and ServerStreamAddress catches that.
		/// </summary>
		public string GetStockG4VideoFile()
		{
			string resourceName = "Simulator6.Resources.Countdown.h264";

			using (Stream str = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				int len = (int)str.Length;

				byte[] bytes = new byte[len];
				str.Read(bytes, 0, len);
				string writePath = Path.Combine(Path.GetTempPath(), "G4Vid.h264");
				while (File.Exists(writePath))
				{
					try
					{
						File.Delete(writePath);
						break;
					}
					catch (Exception)
					{
						return writePath;
					}
				}

				File.WriteAllBytes(writePath, bytes);
				return writePath;
			}

		}
	}
}
