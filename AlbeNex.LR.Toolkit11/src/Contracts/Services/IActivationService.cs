namespace AlbeNex.LR.Toolkit11.Contracts.Services;

/// <summary>Shows the shell and runs the activation handlers when the app starts.</summary>
public interface IActivationService
{
    Task ActivateAsync(object activationArgs);
}
