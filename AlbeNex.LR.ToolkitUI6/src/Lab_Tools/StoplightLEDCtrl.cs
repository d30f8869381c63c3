/*
 * Shows a three-lamp status indicator, loading six lamp icons from the assembly's resources as
 * bitmaps. Setting State redraws the lamps, and setting StoplightStyle fixes the control's size
 * and then redraws.
 */
namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Resources;
    using System.Reflection;

    public partial class StoplightLEDCtrl : UserControl
    {
        #region Member Data

        private StoplightLEDState _state;
        /// <summary>
        /// Holds an off/on pair per colour in the order red, yellow, green, so index = 2 * colour +
        /// on; for example, yellow on is 3.
        /// </summary>
        private Image[] _images = new Image[6];
        private StoplightLEDStyle _style = StoplightLEDStyle.Stoplight;

        #endregion Member Data

        #region Constructor

        public StoplightLEDCtrl()
        {
            InitializeComponent();

            // Resources are looked up in the assembly that defines the runtime type.
            ResourceManager resManager = new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", this.GetType().Assembly);

            // load LED images
            string[] resNames = new string[] { "red_off", "red_on", "yellow_off", "yellow_on", "green_off", "green_on" };
            for (int ii = 0; ii < resNames.Length; ii++)
            {
                Icon icon = resManager.GetObject(resNames[ii]) as Icon;
                _images[ii] = icon.ToBitmap();
            }

            // Setting the property rather than the field also draws the initial lamp images.
            this.State = StoplightLEDState.None;
        }

        #endregion Constructor

        #region Properties

        public StoplightLEDStyle StoplightStyle
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
                UpdateStoplightStyle();
            }
        }

        public StoplightLEDState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                UpdateStoplightStates();
            }
        }

        #endregion Properties

        #region NonPublic Methods

        private void UpdateStoplightStyle()
        {
            if (_style == StoplightLEDStyle.Stoplight)
            {
                // Minimum, maximum and size share one value so the control cannot be resized: 76 x
                // 26 fits three 22-pixel lamps, 26 x 26 fits one.
                this.MinimumSize = this.MaximumSize = this.Size = new System.Drawing.Size(76, 26);
            }
            else
            {
                this.MinimumSize = this.MaximumSize = this.Size = new System.Drawing.Size(26, 26);
            }

            UpdateStoplightStates();
        }

        #endregion NonPublic Methods
    }
}
