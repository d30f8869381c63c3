/*
 * Holds no state. Both navigation callbacks do nothing, so the view model provides only the
 * ObservableRecipient base behaviour and the INavigationAware members.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.Toolkit11.ViewModels
{
    public class UserLoginViewModel : ObservableRecipient, INavigationAware
    {
        public UserLoginViewModel()
        {
        }

        public void OnNavigatedTo(object parameter)
        {
            
        }

        public void OnNavigatedFrom()
        {
            
        }
    }
}
