using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;
using Xunit;

namespace Gen11.Tests;

public class UserLevelTests
{
    [Fact]
    public void RaisingTheUserLevelNeedsTheRightPassword()
    {
        var context = Context.Instance;
        var start = context.CurrentUserLevel;
        int events = 0;
        context.OnUserLevelChanged += (_, _) => events++;

        Assert.Equal(start, context.SetUserLevel(UserLevel.Developer, "not-the-password"));
        Assert.Equal(start, context.SetUserLevel(UserLevel.Service, ""));
        Assert.Equal(start, context.CurrentUserLevel);
        Assert.Equal(0, events);
    }
}
