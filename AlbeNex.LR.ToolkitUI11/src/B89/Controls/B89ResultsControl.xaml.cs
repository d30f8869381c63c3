/*
 * A user control that switches a frame between two results chart pages by means of a SelectorBar,
 * with a slide transition whose direction follows the change in selected index. The SelectedView
 * dependency property feeds in from outside: its change handler picks the selector item, and the
 * selection handler then navigates. After each navigation the new page gets the control's
 * B89DataVm as its DataContext, plus a one-way binding of its RefreshCounter to
 * PageVm.ActionCounter. _previousSelectedIndex is the only state kept between selections.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media.Animation;
using AlbeNex.LR.ToolkitUI11.B89.Pages;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.B89.Controls;

internal sealed partial class B89ResultsControl : UserControl
{
	public static readonly DependencyProperty SelectedViewProperty = DependencyProperty.Register(
		nameof(SelectedView), typeof(B89ViewVm), typeof(B89ResultsControl),
		new PropertyMetadata(null, SelectedViewChanged));

	/// <summary>
	/// Starts at 0, so a first selection of index 0 slides from the left and a first selection of
	/// index 1 slides from the right.
	/// </summary>
	private int _previousSelectedIndex;

	private static void SelectedViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((B89ResultsControl) d).OnSelectedViewChanged(e.NewValue as B89ViewVm);
	}

	public B89ViewVm? SelectedView
	{
		get => (B89ViewVm?) GetValue(SelectedViewProperty);
		set => SetValue(SelectedViewProperty, value);
	}

	/// <summary>
	/// Read fresh on each call; it is null whenever the DataContext is not a B89DataVm.
	/// </summary>
	public B89DataVm? B89Data => DataContext as B89DataVm;

	public B89ResultsControl()
	{
		InitializeComponent();
	}

	private void OnSelectedViewChanged(B89ViewVm? newView)
	{
		// A cleared view leaves the current selection and page as they are.
		if (newView == null)
		{
			return;
		}
		// An Initial view maps to the second item (the end-on chart), and every other view type
		// maps to the first.
		SelectorBarResults.SelectedItem = newView.ViewType == Models.B89View.B89ViewType.Initial
			? SelectorBarResults.Items[1]
			: SelectorBarResults.Items[0];
	}

	private void SelectorBarResults_OnSelectionChanged(SelectorBar sender, SelectorBarSelectionChangedEventArgs args)
	{
		var selectedItem = sender.SelectedItem;
		int index = sender.Items.IndexOf(selectedItem);
		// Only the two selector items are handled. An index of -1, which IndexOf returns when the
		// selected item is not in Items, also reaches the throwing arm.
		Type? nextPage = index switch
		{
			0 => typeof(B89ResultsChartPage),
			1 => typeof(B89EndOnResultsChartPage),
			_ => throw new NotImplementedException("Unknown selection in B89 Results Selector")
		};

		// Moving from 0 to 1 gives 1 > 0, so the page slides from the right. Moving from 1 to 0
		// gives -1, so it slides from the left. An equal index also slides from the left.
		var effect = index - _previousSelectedIndex > 0
			? SlideNavigationTransitionEffect.FromRight
			: SlideNavigationTransitionEffect.FromLeft;
		ResultsContentFrame.Navigate(nextPage, null, new SlideNavigationTransitionInfo { Effect = effect });
		
		// Runs after Navigate so that the frame's Content is the page just navigated to.
		UpdateContentDataContext(B89Data);
		_previousSelectedIndex = index;
	}

	private void UpdateContentDataContext(B89DataVm? data)
	{
		var page = ResultsContentFrame.Content as Page;
		
		// With null data this clears the page's DataContext and adds no binding.
		page?.SetValue(DataContextProperty, data);

		if (data == null)
		{
			return;
		}

		// The path is resolved against the page's DataContext just set, the B89DataVm. A new
		// Binding is made for each page.
		Binding refreshCountBinding = new Binding { Mode = BindingMode.OneWay, Path = new PropertyPath("PageVm.ActionCounter") };
		
		if (page is B89EndOnResultsChartPage endOnPage)
		{
			endOnPage.SetBinding(B89EndOnResultsChartPage.RefreshCounterProperty, refreshCountBinding);
		}
		else if (page is B89ResultsChartPage standardResultsPage)
		{
			standardResultsPage.SetBinding(B89ResultsChartPage.RefreshCounterProperty, refreshCountBinding);
		}
	}

}
