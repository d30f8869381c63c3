using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using API;

namespace API {
    public partial class XDLaser : IDisposable {
        public enum Reset {
            Cold = 1,
            Hot = 2
        }

        private unsafe CSimMgrLMS* lms;
        private unsafe CSimTaskLMS* task;
        private unsafe LASER_CNF* config;
        private unsafe Environment* env;
        private string serialPort;
        private List<string> errors;
        private bool ready;


        /// <summary>
        /// Connect to the laser controller via the previously specified port,
        /// using the given humidity and dead path.
        /// </summary>
        /// <param name="humidity">humidity level in percentage format</param>
        /// <param name="deadPath">dead path value</param>
        /// <returns>True for success, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool connect(float humidity, float deadPath) {
            // A missing port is added to the error list, but the call still goes on to the
            // three-argument overload with a null port.
            if (serialPort == null) {
                errors.Add("Serial port not yet specified! Call connect(String^ port).");
            }
            return connect(serialPort, humidity, deadPath);
        }

        public string getSerialPort() {
            return serialPort;
        }

        /// <summary>
        /// Get the last unhandled error
        /// If there are no previous uncleared errors, returns null
        /// </summary>
        /// <returns>The most recently uncleared error</returns>
        public string getLastError() {
            // Errors come back newest first, and each one is removed as it is returned. Null means
            // the list is empty.
            if (errors.Count == 0) {
                return null;
            }

            // With three errors queued, index 2 is returned and removed, so the next call returns
            // index 1.
            int lastErrorUncleared = errors.Count - 1;
            string errorMessage = errors[lastErrorUncleared];
            errors.RemoveAt(lastErrorUncleared);
            return errorMessage;
        }

        public void clearErrors() {
            errors.Clear();
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                // me() runs only when disposing is true, which is the explicit Dispose call.
                unsafe { this.me(); }
            }
        }

        /// <summary>
        /// Destroys the instance of the XDLaser class
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
