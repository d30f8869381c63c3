using System;
using Newtonsoft.Json;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Class to extract the MCM header
	/// </summary>
	class MCMHeader
	{
		public long Id { get; set; }

		public string Name { get; set; }

		[JsonIgnore]
		public DateTime Date { get; set; }

		[JsonProperty("Date")]
		public string DateStr
		{
			get
			{
				// The format string is invariant and has no offset, so Kind and time zone are not
				// carried over JSON.
				return Date.ToString("yyyy-MM-dd HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture); ;
			}
			set
			{
				DateTime t;
				// Null or badly formatted text becomes DateTime.MinValue instead of throwing.
				if ((value != null) && DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None, out t))
					this.Date = t;
				else
					this.Date = DateTime.MinValue;
			}
		}

		public MCMFlags Flags { get; set; }

		/// <summary>
		/// The Flags bits by the names the MCM views use: Extended is bit 0, a robot frame the LR
		/// recorded itself (the database's IMU filter tests Flags &amp; 1).
		/// </summary>
		internal static class FlagsEnum
		{
			public const MCMFlags Extended = MCMFlags.AOCRobotFrame;
		}

		public string User { get; set; }

		public double[] RobotFrame { get; set; }

		public double Confidence { get; set; }


		/// <summary>
		/// Returns true if this.RobotFrame contains a valid orthonormal right handed coordinate system
		/// </summary>
		public bool IsRobotFrameValid()
		{
			return IsRobotFrameValid(this.RobotFrame);
		}

		/// <summary>
		/// Returns angular difference between two robot frames (using the smallest of the two "sides" of the angle).
		/// </summary>
		public double RobotFrameAngularDifference(double[] other)
		{
			return RobotFrameAngularDifference(this.RobotFrame, other);
		}


		/// <summary>
		/// Returns difference between the Z axis two robot frames (using the smallest of the two "sides" of the angle).
		/// </summary>
		public double RobotFrameZAxisDifference(double[] other)
		{
			return RobotFrameAngularDifference(this.RobotFrame, other, false, false, true);
		}


		static public bool IsRobotFrameValid(double[] r)
		{
			if (r == null)
				return false;
			// The frame is a row-major 4x4 homogeneous matrix. Its last row must be exactly
			// 0,0,0,1.
			if (r.Length != 16)
				return false;
			if ((r[12] != 0.0) || (r[13] != 0.0) || (r[14] != 0.0) || (r[15] != 1.0))
				return false;

			// The axis vectors are the columns of the rotation part: x from elements 0,4,8, y from
			// 1,5,9, z from 2,6,10.
			MathLib.Struct.Vector3D x = new MathLib.Struct.Vector3D(r[0], r[4], r[8]);
			MathLib.Struct.Vector3D y = new MathLib.Struct.Vector3D(r[1], r[5], r[9]);
			MathLib.Struct.Vector3D z = new MathLib.Struct.Vector3D(r[2], r[6], r[10]);
			const double sectol = 1.0E-6;
			// The dot-product tests are one-sided, so a strongly negative dot passes here. The
			// handedness test below still rejects frames where z is not x cross y.
			bool rv = (Math.Abs(x.Norm() - 1.0) < sectol) && (Math.Abs(y.Norm() - 1.0) < sectol) && (Math.Abs(z.Norm() - 1.0) < sectol) && (x.Dot(y) < sectol) && (y.Dot(z) < sectol) && (z.Dot(x) < sectol);
			if (!rv)
				return false;
			MathLib.Struct.Vector3D check = x.Cross(y);
			// For the identity frame, x×y=(0,0,1)=z, so the dot is 1 and the frame is
			// right-handed. A mirrored z gives -1 and fails.
			return Math.Abs(z.Dot(check) - 1.0) < sectol;
		}

		static double Clamp(double v, double min, double max)
		{
			return Math.Max(Math.Min(v, max), min);
		}

		/// <summary>
		/// Returns angular difference between two robot frames (using the smallest of the two "sides" of the angle).
		/// </summary>
		static public double RobotFrameAngularDifference(double[] r1, double[] r2, bool includeRx = true, bool includeRy = true, bool includeRz = true)
		{
			// Check robot frames to make sure they are valid.
			if (!IsRobotFrameValid(r1) || !IsRobotFrameValid(r2))
				return System.Double.MaxValue;

			// Extract axis vectors from frames
			MathLib.Struct.Vector3D x1 = new MathLib.Struct.Vector3D(r1[0], r1[4], r1[8]);
			MathLib.Struct.Vector3D y1 = new MathLib.Struct.Vector3D(r1[1], r1[5], r1[9]);
			MathLib.Struct.Vector3D z1 = new MathLib.Struct.Vector3D(r1[2], r1[6], r1[10]);
			MathLib.Struct.Vector3D x2 = new MathLib.Struct.Vector3D(r2[0], r2[4], r2[8]);
			MathLib.Struct.Vector3D y2 = new MathLib.Struct.Vector3D(r2[1], r2[5], r2[9]);
			MathLib.Struct.Vector3D z2 = new MathLib.Struct.Vector3D(r2[2], r2[6], r2[10]);

			// Compute the angle between each axis vector
			double anglex = Math.Acos(Clamp(x1.Dot(x2), -1.0, 1.0));
			double angley = Math.Acos(Clamp(y1.Dot(y2), -1.0, 1.0));
			double anglez = Math.Acos(Clamp(z1.Dot(z2), -1.0, 1.0));

			// Return the sum of the angle of the axis vectors
			return (includeRx ? Math.Abs(anglex) : 0) + (includeRy ? Math.Abs(angley) : 0) + (includeRz ? Math.Abs(anglez) : 0);
		}

	}


	/// <summary>
	/// Attribute for parameters spcified as Angular
	/// </summary>
	sealed class AngularParameterAttribute : Attribute
	{
	}


	/// <summary>
	/// Class to describe an MCM delta
	/// </summary>
	class MCMDelta
	{
		[AngularParameter] public double A1 { get; set; }
		[AngularParameter] public double A2 { get; set; }
		[AngularParameter] public double A3 { get; set; }
		public double D1 { get; set; }
		[AngularParameter] public double Ax { get; set; }
		[AngularParameter] public double Ay { get; set; }
		public double X0 { get; set; }
		public double Y0 { get; set; }
		[AngularParameter] public double Az_AzC { get; set; }
		[AngularParameter] public double Az_AzS { get; set; }
		[AngularParameter] public double Az_2AzC { get; set; }
		[AngularParameter] public double Az_2AzS { get; set; }
		[AngularParameter] public double El_ElS { get; set; }
		[AngularParameter] public double El_ElC { get; set; }
		[AngularParameter] public double El_2AzC { get; set; }
		[AngularParameter] public double El_2AzS { get; set; }
		[AngularParameter] public double C_Minus { get; set; }
	}

	/// <summary>
	/// Class to store an MCM record
	/// </summary>
	class MCMRecord
	{
		public MCMHeader Header { get; } = new MCMHeader();
		public MCMDelta Delta { get; } = new MCMDelta();

		public MCMRecord()
		{
		}

		public MCMRecord(MCMHeader h, MCMDelta d)
		{
			// This replaces the default instances. Null arguments are stored as given.
			Header = h;
			Delta = d;
		}
	}

}
