namespace AlbeNex.LR.UI11.Services.KeyHooks;

/// <summary>Key groups a <see cref="KeyboardHookClr"/> handles.</summary>
[Flags]
internal enum KeyboardHookFlags
{
    None = 0,
    HookAutoFocus = 1,
    HookVersionInfo = 2,
    HookBeamSteering = 4,
    HookAll = HookAutoFocus | HookVersionInfo | HookBeamSteering,
    /// <summary>Every key group.</summary>
    MASK_HOOK = HookAll,
}

/// <summary>What a keyboard event asks the controller to do.</summary>
internal enum KeyboardAction
{
    MoveIncrement,
    AutoFocus,
    VersionInfo,
}
