/*
 * Holds one laser reading: its status, distance, quality, air temperature, air pressure and
 * material temperature. The public constructor sets every value once, and the getters read them
 * back without change.
 */
using System;

using System.Runtime.InteropServices;

namespace API {
	public class MeasureData : IDisposable {
        public enum LaserStatus {
            LaserNormal = 0,
            WarmUp = 1,
            PathError = 2,
            OverSpeed = 3,
            UnknownLaserStatus = 4
        }

		private LaserStatus status;
		private double distance;
		private double quality;
		private double airTemp;
		private double airPressure;
		private double matTemp;

		/// <summary>
		/// Being private, this leaves the six-argument constructor as the only way for outside code
		/// to create a reading.
		/// </summary>
		private MeasureData() {}

        public MeasureData(LaserStatus status, double distance, double quality,
                           double airTemp, double airPressure, double matTemp) {
            this.status = status;
            this.distance = distance;
            this.quality = quality;
            this.airTemp = airTemp;
            this.airPressure = airPressure;
            this.matTemp = matTemp;
        }

		private void mb() {}

		public double getDistance() {
			return distance;
		}

		public double getQuality() {
			return quality;
		}

		/// <summary>
		/// Returns the stored quality exactly as getQuality does, with no scaling.
		/// </summary>
		public double getQualityPercent() {
			return quality;
		}


		public LaserStatus getStatus() {
			return status;
		}

		public double getAirTemp() {
			return airTemp;
		}

		public double getAirPressure() {
			return airPressure;
		}

		public double getMatTemp() {
			return matTemp;
		}

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }


        /// <summary>
        /// Calls the virtual overload with true, which does nothing in this class, then suppresses
        /// finalization.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
