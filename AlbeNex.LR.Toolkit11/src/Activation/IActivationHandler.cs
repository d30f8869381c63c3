namespace AlbeNex.LR.Toolkit11.Activation;

/// <summary>A handler that may take over the app's activation.</summary>
public interface IActivationHandler
{
    bool CanHandle(object args);

    Task HandleAsync(object args);
}
