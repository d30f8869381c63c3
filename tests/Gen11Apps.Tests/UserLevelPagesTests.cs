using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.ViewModels;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>Tests that change the process-wide user level, one at a time.</summary>
[CollectionDefinition("userlevel", DisableParallelization = true)]
public class UserLevelCollection;

/// <summary>Pages whose content depends on the user level, at a level above Normal.</summary>
[Collection("userlevel")]
public class UserLevelPagesTests
{
    [Fact]
    public void BeamPositionPageShowsBacksightToAServiceUserAtOpen()
    {
        var context = new AlbeNex.LR.UI11.Services.FixedControllerContext();
        context.Initialize(new Controller());
        var services = new ServiceCollection();
        services.AddSingleton<IControllerContext>(context);
        using var provider = services.BuildServiceProvider();
        using var scope = AlbeNex.LR.UI11.Services.ControllerUiScope.Activate(provider);
        // The level a good Service password gives (SetUserLevel); the tests have no password.
        typeof(Context).GetProperty(nameof(Context.CurrentUserLevel))!.SetValue(Context.Instance, UserLevel.Service);
        try
        {
            Assert.True(new BeamPositionPageViewModel(null!).BacksightButtonVisible);
        }
        finally
        {
            Context.Instance.SetUserLevel(UserLevel.Normal);
        }
    }
}
