/*
 * Picks a UI implementation from the controller's concrete runtime type.
 */
using AlbeNex.LR.UI;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Selector
{
    class ClrUIFactory
    {
        public static IClrUI Create(IClrController controller)
        {
            IClrUI clrUI = null;

            if (controller is AlbeNex.LR.Controller6.ClrController)
            {
                clrUI = new AlbeNex.LR.UI6.ClrUI(controller);
            }

            // Stays null for any controller other than the Controller6 kind, including a null
            // controller.
            return clrUI;
        }
    }
}
