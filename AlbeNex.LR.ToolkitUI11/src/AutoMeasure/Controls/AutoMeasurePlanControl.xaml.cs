/*
 * Lets the user pair two tooling-ball targets of the plan into a new scale bar through flyouts.
 * Opening the scale-bar flyout fills two combo boxes with the plan's tooling balls, preselects the
 * first pair without a bar and updates the create button. Creating maps the selected indexes back
 * onto the same filtered list, which holds only while the targets keep their order.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using AlbeNex.LR.UI11.Controls;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls;

public sealed partial class AutoMeasurePlanControl : UserControl
{
    /// <summary>
    /// Throws NotSupportedException whenever DataContext is not an AutoMeasurePageViewModel, so
    /// every handler below depends on that binding.
    /// </summary>
    internal AutoMeasurePageViewModel ViewModel => DataContext as AutoMeasurePageViewModel ?? throw new NotSupportedException("Configuration error");

    public AutoMeasurePlanControl()
    {
        InitializeComponent();
    }

    private void AddTargetButton_Click(object sender, RoutedEventArgs e)
    {
        NewTargetButton.Flyout.Hide();
    }

    private void NewAutoMeasurePlanButton_Click(object sender, RoutedEventArgs e)
    {
        NewAutoMeasurePlanButton.Flyout.Hide();
    }
    
    private void CreateScaleBarButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Matches the exact type, so subclasses are excluded, the same filter used to fill the
        // combo boxes.
        var ballTargets = ViewModel.Plan.Targets.Where(t => t.GetType() == typeof(AutoMeasureTargetToolingBallViewModel)).Cast<AutoMeasureTargetToolingBallViewModel>().ToArray();
        var tb1 = CreateScaleBarTb1ComboBox.SelectedIndex;
        var tb2 = CreateScaleBarTb2ComboBox.SelectedIndex;
        ViewModel.NewTargetScaleBar(ballTargets[tb1], ballTargets[tb2]);

        // Closes the scale-bar flyout and then the new-target flyout as well.
        NewScaleBarButton.Flyout.Hide();
        NewTargetButton.Flyout.Hide();
    }

    private void NewScaleBarButton_OnClick(object sender, RoutedEventArgs e)
    {
        CreateScaleBarTb1ComboBox.Items.Clear();
        CreateScaleBarTb2ComboBox.Items.Clear();
        var ballTargets = ViewModel.Plan.Targets.Where(t => t.GetType() == typeof(AutoMeasureTargetToolingBallViewModel)).ToArray();
        foreach (var t in ballTargets)
        {
            CreateScaleBarTb1ComboBox.Items.Add(t.Name);
            CreateScaleBarTb2ComboBox.Items.Add(t.Name);
        }

        var (index1, index2) = RecommendNewScaleBar(ballTargets);
        if (index1 >= 0)
        {
            CreateScaleBarTb1ComboBox.SelectedIndex = index1;
            CreateScaleBarTb2ComboBox.SelectedIndex = index2;
        }
        CheckEnableCreateScaleBarButton();
    }

    /// <summary>
    /// Returns the first pair i&lt;j with no bar in either direction; with balls A, B, C and an A–B
    /// bar, this gives (0, 2). With fewer than two balls, or with every pair already joined, it
    /// returns (-1, -1).
    /// </summary>
    private (int, int) RecommendNewScaleBar(AutoMeasureTargetViewModel[] tbs)
    {
        for (var i = 0; i < tbs.Length; i++)
        {
            for (var j = i+1; j < tbs.Length; j++)
            {
                if (!ScaleBarExists(tbs[i], tbs[j]))
                {
                    return (i, j);
                }
            }
        }

        return (-1, -1);
    }

    private void CheckEnableCreateScaleBarButton()
    {
        var ballTargets = ViewModel.Plan.Targets.Where(t => t.GetType() == typeof(AutoMeasureTargetToolingBallViewModel)).ToArray();
        var tb1Index = CreateScaleBarTb1ComboBox.SelectedIndex;
        var tb2Index = CreateScaleBarTb2ComboBox.SelectedIndex;

        // The && chain calls ScaleBarExists only once both indexes are non-negative, so an empty
        // selection never indexes the array.
        CreateScaleBarButton.IsEnabled = tb1Index >= 0 &&
                                         tb2Index >= 0 &&
                                         !ScaleBarExists(ballTargets[tb1Index], ballTargets[tb2Index]) &&
                                         tb1Index != tb2Index;
    }

    /// <summary>
    /// Order-insensitive, so A–B and B–A count as one bar.
    /// </summary>
    private bool ScaleBarExists(AutoMeasureTargetViewModel tb1, AutoMeasureTargetViewModel tb2)
        => ViewModel.Plan.Targets.Where(t => t.GetType() == typeof(AutoMeasureTargetScaleBarViewModel)).Cast<AutoMeasureTargetScaleBarViewModel>().ToArray().Any(s => (s.Tb1 == tb1 && s.Tb2 == tb2) || (s.Tb1 == tb2 && s.Tb2 == tb1));

    private void CreateScaleBarTb1ComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        CheckEnableCreateScaleBarButton();
    }
}
