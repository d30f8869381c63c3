using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Services.KeyHooks;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>The keyboard hook that sends measurement keys to a controller.</summary>
internal interface IKeyboardHookClr
{
    KeyboardHookFlags HookMask { get; set; }

    bool Enabled { get; set; }

    void Enable();

    void Disable();

    void SetAcceptingInput(bool acceptingInput);

    void SetActiveController(Controller controller);
}
