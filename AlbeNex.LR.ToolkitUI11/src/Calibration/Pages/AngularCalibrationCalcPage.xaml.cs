/*
 * Switches between the Calc and Collect views of angle calibration.
 */
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

public interface IAngleCalNavigationService
{
  void NavigateToCalc();
  void NavigateToCollect();
}
