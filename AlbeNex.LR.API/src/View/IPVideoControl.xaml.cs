/*
 * Wraps a video view model in a WPF user control. The constructor creates the view model and makes
 * it the data context of `_video`. Setting the LRController property passes the controller's inner
 * controller and UI to the view model. When the view model reports that video stopped, the control
 * raises OnInnerVideoClosing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlbeNex.LR.API.View
{
    public partial class IPVideoControl : UserControl
    {
        // this callback passes the controller and its UI to the inner video view model when the controller is changed
        private static void LRControllerCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the control comes from the dependency object; if that
            // isn't an IPVideoControl, a message box is shown and nothing changes.
            var ipvc = o as IPVideoControl;
            if (ipvc == null)
            {
                MessageBox.Show("Error: IPVideoControl is null!");
                return;
            }

            if (e.NewValue != null)
            {
                var lrcontroller = (LRController)e.NewValue;
                // The `as` cast leaves Controller null when IController is not a ClrController.
                ipvc.InnerVideoCtrlVM.Controller = lrcontroller.IController as Controller6.ClrController;
                ipvc.InnerVideoCtrlVM.ClrUI = lrcontroller.UI.IUI;
            }
            else
            {
                // Only the controller is cleared here; ClrUI keeps its previous value.
                ipvc.InnerVideoCtrlVM.Controller = null;
            }
        }

        #region Interface
        // user controller
        public static readonly DependencyProperty LRControllerProperty = DependencyProperty.Register("LRController",
            typeof(LRController), typeof(IPVideoControl), new PropertyMetadata(LRControllerCallback));
        public LRController LRController
        {
            get { return (LRController)GetValue(LRControllerProperty); }
            set { SetValue(LRControllerProperty, value); }
        }
        #endregion

        public void StopVideoStream()
        {
            InnerVideoCtrlVM.StopVideo();
        }

        public bool IsVideoStreaming()
        {
            return InnerVideoCtrlVM.VideoServices.IsStreaming;
        }

        private UI10.Video.ViewModel.G4VideoCtrlViewModel InnerVideoCtrlVM { get; set; }
        public IPVideoControl()
        {
            // Created first because the property callback and the other members use the view model
            // without a null check.
            InnerVideoCtrlVM = new UI10.Video.ViewModel.G4VideoCtrlViewModel();

            InitializeComponent();
            _video.DataContext = InnerVideoCtrlVM;
            InnerVideoCtrlVM.OnVideoStopped += InnerVideoCtrlVM_OnVideoStopped;
        }

        public event EventHandler OnInnerVideoClosing;

        void InnerVideoCtrlVM_OnVideoStopped(object sender, EventArgs e)
        {
            //Send message to View that Video has stopped
            if (OnInnerVideoClosing != null)
            {    
                // Handlers get null event args, so they must not read them.
                OnInnerVideoClosing.Invoke(this, null);
            }
        }
    }
}
