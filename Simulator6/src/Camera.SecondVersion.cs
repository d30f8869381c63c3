/*
 * Simulates a camera whose zoom limit depends on the model and whose zoom is held in a
 * time-delayed value object. The constructor sets the limit and builds that object. CameraZoom
 * clamps writes to it and reads it back through a cast. Focus and autofocus are plain stored
 * values.
 */
using System;
using AlbeNex.LR.Core.Geometry;
using Simulator;

namespace Simulator6
{
    public class Camera
    {
        public enum CameraType
        {
            EVI401,
            FCBIX45A
        };

        public Camera(CameraType type)
        {
            // A CameraType value outside the two named ones, such as an integer cast to the enum,
            // falls to the default and gets the FCBIX45A limit of 18.
            switch (type)
            {
                case CameraType.EVI401:
                    _maxZoom = 12;
                    break;
                case CameraType.FCBIX45A:
                    _maxZoom = 18;
                    break;

                default :
                    _maxZoom = 18;
                    break;

            }
            // The zoom object starts from the model's maximum with a five-second span. CameraZoom
            // reads it through an explicit cast to double.
            _cameraZoom = new TimeDelayValueLinearDouble(_maxZoom, new TimeSpan(0, 0, 5));
        }

        public double CameraFocus
        {
            get
            {
                return _cameraFocus;
            }
            set
            {
                // Focus is clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0.
                value = value < 0 ? 0 : value;
                value = value > 1 ? 1 : value;
                _cameraFocus = value;
            }
        }
        public double CameraZoom
        {
            get
            {
                return (double)_cameraZoom;
            }
            set
            {
                // Zoom is clamped to 1.._maxZoom, so asking for 30 on an EVI401 stores 12. The
                // clamped value goes to the delayed zoom object, not to a plain field.
                value = value < 1 ? 1 : value;
                value = value > _maxZoom ? _maxZoom : value;
                _cameraZoom.Value = value;
            }
        }
        public bool EnableAutofocus
        {
            get
            {
                return _enableAutofocus;
            }
            set
            {
                _enableAutofocus = value;
            }
        }

        private double _cameraFocus;
        private TimeDelayValueLinearDouble _cameraZoom;
        /// <summary>
        /// Autofocus starts on, and nothing in this class reads it.
        /// </summary>
        private bool _enableAutofocus = true;
        private double _maxZoom;

    }
}
