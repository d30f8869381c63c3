using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.UI11.Contracts.Services;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>The MCM page's save command writes the controller's active MCM to the chosen file.</summary>
public class McmPageTests
{
    private sealed class SavePicker(string file) : IUiService
    {
        public Task<string> OpenFile(OpenFileDialogOptions options) => throw new NotSupportedException();
        public Task<List<string>> OpenFiles(OpenFileDialogOptions options) => throw new NotSupportedException();
        public Task<string> SaveFile(OpenFileDialogOptions options) => throw new NotSupportedException();
        public Task<string> SaveFile(PickerConfig config) => Task.FromResult(file);
        public Task<string> PickFolder(PickerConfig config) => throw new NotSupportedException();
        public Task PopupNotification(string title, string message) => Task.CompletedTask;
        public Task<bool> ConfirmationDialog(string title, string message) => throw new NotSupportedException();
    }

    [Fact]
    public async Task SaveMcmWritesTheActiveMcm()
    {
        var file = Path.Combine(Path.GetTempPath(), "mcm-" + Guid.NewGuid().ToString("N") + ".json");
        var controller = new Controller();
        controller.Compensator.ActivateMcm(new ScannerModelMcmDelta { A1 = 1.5e-5 });
        var context = new AlbeNex.LR.UI11.Services.FixedControllerContext();
        context.Initialize(controller);
        var services = new ServiceCollection();
        services.AddSingleton<IControllerContext>(context);
        using var provider = services.BuildServiceProvider();
        using var scope = AlbeNex.LR.UI11.Services.ControllerUiScope.Activate(provider);

        await new AlbeNex.LR.UI11.ViewModels.McmPageViewModel(new SavePicker(file)).SaveMcm();

        Assert.Equal(1.5e-5, FileIO.Load<ScannerModelMcmDelta>(file)!.A1);
        File.Delete(file);
    }
}
