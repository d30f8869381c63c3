/*
 * Declares shared enums for backup scope and calibration kind, plus a single-method interface for
 * objects that can be closed.
 */
using System;

namespace AlbeNex.LR.UI6
{
    internal enum BackupType
    {
        Settings,
        Log,
        Full,
    }

    internal interface IClosable
    {
        void Close();
    }

    /// <summary>
    /// Type of calibration.
    /// </summary>
    internal enum CalType
    {
        Quick,
        Angle,
        FactoryAngle,
        DataCollection,
        B89Verifiction,
        B89LiteVerification,
        MCM,
        VariationDrift,
    }
}
