namespace AlbeNex.LR.Toolkit11.Activation;

/// <summary>Handles activation arguments of one type.</summary>
public abstract class ActivationHandler<T> : IActivationHandler
    where T : class
{
    protected virtual bool CanHandleInternal(T args) => true;

    protected abstract Task HandleInternalAsync(T args);

    public bool CanHandle(object args) => args is T t && CanHandleInternal(t);

    public async Task HandleAsync(object args) => await HandleInternalAsync((T)args);
}
