/*
 * Switches the results view when a selector bar item is picked. The item's position is mapped to a
 * deviation type, and the frame navigates to a new deviation page with a slide transition. That
 * page then gets the plan data and the deviation type. The last index is kept between selections
 * so the next slide direction can be chosen.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using WinRT;


namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls;

public sealed partial class AutoMeasureResultsControl : UserControl
{
  private int _previousSelectedIndex;

  public AutoMeasureResultsControl()
  {
    this.InitializeComponent();
  }

  internal AutoMeasurePageViewModel? PageViewModel => DataContext as AutoMeasurePageViewModel;
  internal AutoMeasurePlanDataViewModel? Data => PageViewModel?.Data;

  private void SelectorBarResults_OnSelectionChanged(SelectorBar sender, SelectorBarSelectionChangedEventArgs args)
  {
    var selectorBarItem = sender.SelectedItem;
    int selectedIndex = sender.Items.IndexOf(selectorBarItem);

    // Positions must match the selector bar item order; for example, index 4 gives ScaleBar, and
    // any index outside 0 to 10 throws.
    AutoMeasureResultsDeviationType deviationType = selectedIndex switch
    {
      0  => AutoMeasureResultsDeviationType.Az,
      1  => AutoMeasureResultsDeviationType.El,
      2  => AutoMeasureResultsDeviationType.Range,
      3  => AutoMeasureResultsDeviationType.Cartesian,
      4  => AutoMeasureResultsDeviationType.ScaleBar,
      5  => AutoMeasureResultsDeviationType.FlipTestAz,
      6  => AutoMeasureResultsDeviationType.FlipTestEl,
      7  => AutoMeasureResultsDeviationType.FlipTestRange,
      8  => AutoMeasureResultsDeviationType.FlipTestCartesian,
      9  => AutoMeasureResultsDeviationType.SelfTestMirrorOffset,
      10 => AutoMeasureResultsDeviationType.TrajectoryMotion,
      _  => throw new NotImplementedException("Unknown selection in AutoMeasure Results Selector")
    };

    // Moving from index 2 to 5 gives +3, so the page slides in from the right; moving down or
    // reselecting the same index slides from the left.
    var slideDirection = (selectedIndex - _previousSelectedIndex) > 0
      ? SlideNavigationTransitionEffect.FromRight
      : SlideNavigationTransitionEffect.FromLeft;

    ResultsContentFrame.Navigate(typeof(AutoMeasureResultsDeviationPage), null,
      new SlideNavigationTransitionInfo
      {
        Effect = slideDirection
      }
    );

    // If the frame holds no deviation page, the method returns early and the stored index stays
    // unchanged.
    if (ResultsContentFrame.Content is not AutoMeasureResultsDeviationPage resultsDeviationPage) return;
    resultsDeviationPage.SetValue(FrameworkElement.DataContextProperty, Data);
    resultsDeviationPage.SetValue(AutoMeasureResultsDeviationPage.DeviationTypeProperty, deviationType);

    _previousSelectedIndex = selectedIndex;
  }
}
