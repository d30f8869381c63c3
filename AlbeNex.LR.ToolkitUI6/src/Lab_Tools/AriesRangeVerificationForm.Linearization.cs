namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal partial class AriesRangeVerificationForm
    {
        /// <summary>
        /// The automated run shows the linearization form; as in the calibration form, the call is
        /// brought onto the form's thread while the form still exists.
        /// </summary>
        private void OnLinearizationFormShown()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    base.Invoke(new ShownLinearizationFormMethod(OnLinearizationFormShown));
                }
                return;
            }
        }
    }
}
