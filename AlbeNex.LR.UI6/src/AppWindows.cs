/*
 * Shared small types for the UI: a close contract, backup and calibration kinds, and an integer
 * rectangle.
 */
namespace AlbeNex.LR.UI6
{
    interface IClosable { void Close(); }

    enum BackupType
    {
        Settings,
        Log,
        Full
    }

    internal enum CalType
    {
        Quick,
        Angle,
        FactoryAngle,
        DataCollection,
        B89Verifiction,
        B89LiteVerification,
        MCM
    }

    /// <summary>
    /// Stores the four edges, not width or height.
    /// </summary>
    internal struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
