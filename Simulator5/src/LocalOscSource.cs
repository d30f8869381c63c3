namespace Simulator5
{
    /// <summary>
    /// The local oscillator a measurement reply names in its LO field: 1 the reference LO,
    /// 2 the fiber LO (the reference-fiber target).
    /// </summary>
    internal static class LocalOscSource
    {
        public const int Ref = 1;
        public const int Fiber = 2;
    }
}
