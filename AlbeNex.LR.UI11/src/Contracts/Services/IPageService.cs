using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Maps view-model types to the page types that show them.</summary>
public interface IPageService
{
    Type GetPageType(Type key);

    void Configure<TVM, TV>()
        where TVM : ObservableObject
        where TV : Page;

    void Configure(Type vm, Type v);
}
