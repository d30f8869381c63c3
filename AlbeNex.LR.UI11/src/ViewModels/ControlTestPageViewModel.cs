/*
 * Backs a control test page with fixed sample values, a two-row stat table and a command that
 * cycles a nullable flag through three states. Controller state and event relaying come from the
 * ControllerViewModel base class, and both navigation hooks do nothing.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.UI11.ViewModels
{
	internal partial class ControlTestPageViewModel : ControllerViewModel, INavigationAware
	{
		public double TestValue = 9.2;

		public UnitType Units = UnitType.Linear;

		public int TestWidth = 300;

		[ObservableProperty]
		private bool? _triStateGlyph;

		public StatTableControlViewModel StatTableControl { get; }

		public ICommand CycleTriStateGlyphCommand { get; }

		public ControlTestPageViewModel(INavigationService navigationService)
		{
			// Both keys map to Linear, and the keys must differ because Dictionary.Add throws on a
			// duplicate key.
			Dictionary<string, UnitType> unitTypes = new Dictionary<string, UnitType>();
			unitTypes.Add("Test", UnitType.Linear);
			unitTypes.Add("Test2", UnitType.Linear);
			StatTableControl = new StatTableControlViewModel(unitTypes);

			CycleTriStateGlyphCommand = new RelayCommand(CycleTriStateGlyph);
		}

		/// <summary>
		/// Left empty, so arriving at the page leaves the sample values and glyph state unchanged.
		/// </summary>
		public void OnNavigatedTo(object parameter)
		{
		}

		public void OnNavigatedFrom()
		{
		}

		/// <summary>
		/// Steps null to true, true to false, and false back to null, so three calls return the
		/// glyph to its start.
		/// </summary>
		private void CycleTriStateGlyph()
		{
			if (TriStateGlyph == null)
			{
				TriStateGlyph = true;
				return;
			}

			if (TriStateGlyph == true)
			{
				TriStateGlyph = false;
				return;
			}

			TriStateGlyph = null;
		}
	}
}
