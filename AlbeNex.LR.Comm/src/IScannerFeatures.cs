/*
 * Declares name-keyed read access to the scanner's reported features: raw strings, typed values
 * with a caller-supplied fallback, type and hidden checks. A separate interface writes values.
 */
namespace AlbeNex.LR.Comm
{
    using System;

    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// Provides access to the features reported by the scanner.
    /// </summary>
    internal interface IScannerFeatures
    {
        string[] FeatureNames { get; }

        string[] AllFeatureNames { get; }

        string[] GetSubFeatures(string featureName);

        string GetFeatureValueStr(string featureName);

        TEnum GetFeatureValueEnum<TEnum>(string featureName, TEnum defaultVal) where TEnum : struct;

        TVal GetFeatureValue<TVal>(string featureName, TVal defaultVal);

        Type GetFeatureType(string featureName);

        bool GetFeatureIsHidden(string featureName);

        Core.FirmwareVersion FirmwareVersion { get; }
    }

    /// <summary>
    /// Does not extend IScannerFeatures, so a writer need not implement any read members.
    /// </summary>
    internal interface IScannerFeaturesInternal
    {
        void SetFeatureValue<TVal>(string featureName, TVal val);
    }
}
