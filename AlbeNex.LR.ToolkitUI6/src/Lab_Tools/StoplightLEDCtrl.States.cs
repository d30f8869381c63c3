namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    public partial class StoplightLEDCtrl
    {
        /// <summary>
        /// Shows each lamp on or off by its bit of the state. In the single-lamp style the one
        /// visible lamp shows the lit colour (red before yellow before green), or red off when none
        /// is lit.
        /// </summary>
        private void UpdateStoplightStates()
        {
            bool red = (_state & StoplightLEDState.Red) != 0;
            bool yellow = (_state & StoplightLEDState.Yellow) != 0;
            bool green = (_state & StoplightLEDState.Green) != 0;
            if (_style == StoplightLEDStyle.Stoplight)
            {
                pictureBoxRed.Image = _images[red ? 1 : 0];
                pictureBoxYellow.Image = _images[yellow ? 3 : 2];
                pictureBoxGreen.Image = _images[green ? 5 : 4];
            }
            else
            {
                pictureBoxRed.Image = _images[red ? 1 : yellow ? 3 : green ? 5 : 0];
            }
        }
    }
}
