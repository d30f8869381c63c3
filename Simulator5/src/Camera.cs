namespace Simulator5
{
    public class Camera
    {
        /// <summary>
        /// The selected type sets the zoom upper bound in the constructor.
        /// </summary>
        public enum CameraType { EVI401, FCBIX45A };

        private double _cameraFocus;
        public double CameraFocus
        {
            get { return _cameraFocus; }
            set
            {
                // Focus is clamped to the range 0 to 1, so out-of-range values are pinned rather
                // than rejected.
                if (value < 0) value = 0;
                if (value > 1) value = 1;
                _cameraFocus = value;
            }
        }

        private double _cameraZoom;
        public double CameraZoom
        {
            get { return _cameraZoom; }
            set
            {
                // Zoom is kept between 1 and the camera's maximum. For example, setting 20 on an
                // EVI401 stores 12.
                if (value < 1) value = 1;
                if (value > _maxZoom) value = _maxZoom;
                _cameraZoom = value;
            }
        }

        private bool _enableAutofocus = true;
        public bool EnableAutofocus
        {
            get { return _enableAutofocus; }
            set { _enableAutofocus = value; }
        }

        /// <summary>
        /// The maximum zoom value for differet camera types.
        /// For the fixed focus digital microscope there is no maximum zoom value,
        /// It is just getting opening up the image,
        /// Pixelation quality kind of maxes out at ~18.
        /// </summary>
        double _maxZoom;

        /// <summary>
        /// Types other than the two named ones fall back to a maximum of 18.
        /// </summary>
        public Camera(CameraType type)
        {
            switch (type)
            {
                case CameraType.EVI401:
                    _maxZoom = 12; //12 steps where dir can be chosen, then repeated.
                    break;
                case CameraType.FCBIX45A:
                    _maxZoom = 18; //18 steps where dir can be chosen, then repeated. Pixels will continue to get blurry.
                    break;
                default:
                    _maxZoom = 18;
                    break;
            }
            // A new camera starts fully zoomed in.
            _cameraZoom = _maxZoom;
        }
    }
}
