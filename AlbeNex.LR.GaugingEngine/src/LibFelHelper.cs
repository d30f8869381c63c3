/*
 * Bridges LibFel features and plain name-to-value dictionaries. Descriptors are looked up by name
 * in the LibFel module and instantiated into features. InitializeDictionaryFromFeature reads the
 * settings of one category out of a feature, and WriteTargetDictionaryToLibFelFeature writes input
 * geometry and setting values back under the same names and types. Both walk the descriptor's
 * SettingDescriptors and switch on the setting type, so the two switches must be kept in step when
 * a type is added.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    static class LibFelHelper
    {
        public static LibFel.Feature InstantiateFeature(FeatureDescriptor desc)
        {
            // A null descriptor is logged through ExceptionHelper and thrown as an
            // ArgumentNullException.
            if (desc == null)
            {
                throw ExceptionHelper.Log(new ArgumentNullException());
            }

            return desc.Instantiate();
        }

        public static FeatureDescriptor LibFelFeatureDescriptor(string featureType)
        {
            try
            {
                // Returns the first descriptor whose Name equals featureType exactly (ordinal and
                // case-sensitive), or null when none matches.
                return FeatureModule.LibFelModule()
                    .FeatureDescriptors.FirstOrDefault(d => d.Name == featureType);
            }
            catch (System.IO.FileNotFoundException e)
            {
                // A FileNotFoundException while reaching the module is dismissed and reported as
                // null, the same result as an unknown name, so callers cannot tell the two apart.
                ExceptionHelper.Dismiss(e);
                return null;
            }
        }

        // Fill the dictionary with Input Geometry and Setting keys and values
        public static void InitializeDictionaryFromFeature(LibFel.Feature f, FeatureSettingCategory category, Dictionary<string, object> dict)
        {
            // The dictionary is cleared first, so afterwards it holds only this feature's settings
            // of the given category.
            dict.Clear();
            foreach (var psetting in f.Descriptor.SettingDescriptors)
            {
                if (psetting.Category == category)
                {
                    // Each value is read as the CLR type its setting type maps to. Enumeration is
                    // stored as its int value, and setting types not listed are left out. Add
                    // throws ArgumentException if two descriptors share a name.
                    switch (psetting.Type)
                    {
                        case FeatureSettingType.Decimal:
                            dict.Add(psetting.Name, f.GetSetting<double>(psetting.Name));
                            break;
                        case FeatureSettingType.Integer:
                            dict.Add(psetting.Name, f.GetSetting<int>(psetting.Name));
                            break;
                        case FeatureSettingType.Boolean:
                            dict.Add(psetting.Name, f.GetSetting<bool>(psetting.Name));
                            break;
                        case FeatureSettingType.Enumeration:
                            dict.Add(psetting.Name, f.GetSetting<int>(psetting.Name));
                            break;
                        case FeatureSettingType.Point3D:
                            dict.Add(psetting.Name, f.GetSetting<Point3D>(psetting.Name));
                            break;
                        case FeatureSettingType.AzElRange:
                            dict.Add(psetting.Name, f.GetSetting<AzElRange>(psetting.Name));
                            break;
                        case FeatureSettingType.Vector3D:
                            dict.Add(psetting.Name, f.GetSetting<Vector3D>(psetting.Name));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Fill the dictionary with Input Geometry and Setting keys and values
        public static void InitializeDictionaryFromFeatureDescriptor(FeatureDescriptor descr, FeatureSettingCategory category, Dictionary<string, object> dict)
        {
            // Reads from a temporary feature that is disposed on leaving, so the dictionary gets
            // the values that a newly instantiated feature holds.
            using (var f = descr.Instantiate())
            {
                InitializeDictionaryFromFeature(f, category, dict);
            }
        }

        public static void WriteTargetDictionaryToLibFelFeature(IReadOnlyDictionary<string, object> dictInputGeom, IReadOnlyDictionary<string, object> dictSettings, LibFel.Feature f)
        {
            // Input settings read from dictInputGeom and Setting settings from dictSettings; every
            // other category is skipped by the continue.
            foreach (var pSetting in f.Descriptor.SettingDescriptors)
            {
                IReadOnlyDictionary<string, object> dict = null;

                switch (pSetting.Category)
                {
                    case FeatureSettingCategory.Input:
                        dict = dictInputGeom;
                        break;
                    case FeatureSettingCategory.Setting:
                        dict = dictSettings;
                        break;
                    default:
                        continue;
                }

                if ((pSetting.Category == FeatureSettingCategory.Input) || (pSetting.Category == FeatureSettingCategory.Setting))
                {
                    // The casts unbox, so each value must be exactly the mapped type. For example,
                    // a boxed int under a Decimal setting throws InvalidCastException, and a
                    // missing name throws KeyNotFoundException. Values produced by
                    // InitializeDictionaryFromFeature already have the right types.
                    switch (pSetting.Type)
                    {
                        case FeatureSettingType.Decimal:
                            f.SetSetting<double>(pSetting.Name, (double)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.Integer:
                            f.SetSetting<int>(pSetting.Name, (int)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.Boolean:
                            f.SetSetting<bool>(pSetting.Name, (bool)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.Enumeration:
                            f.SetSetting<int>(pSetting.Name, (int)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.Point3D:
                            f.SetSetting<Point3D>(pSetting.Name, (Point3D)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.AzElRange:
                            f.SetSetting<AzElRange>(pSetting.Name, (AzElRange)dict[pSetting.Name]);
                            break;
                        case FeatureSettingType.Vector3D:
                            f.SetSetting<Vector3D>(pSetting.Name, (Vector3D)dict[pSetting.Name]);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
