/*
 * Parses an XML document rooted at ScannerInfo into a tree of named features. Each feature holds a
 * text value, a .NET type taken from its "type" attribute (string when absent) and a hidden flag,
 * and child elements become child features. Lookups take backslash-separated paths such as
 * "FirmwareVersion\Major", which GetFeatureInfo resolves one segment at a time. The constructor
 * parses first, then reads the firmware fields from the tree to build the FirmwareVersion, using
 * defaults when they cannot be read. SetFeatureValue adds or overwrites entries along a path
 * afterwards, and a failed parse leaves the tree empty so lookups give null or the caller's
 * default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using AlbeNex.LR.Common;
#pragma warning disable 0108, 0114
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;



namespace AlbeNex.LR.Comm6
{
    internal class ScannerInfoParser : IScannerFeatures, IScannerFeaturesInternal
    {
        /// <summary>
        /// Parse reads this field, not its parameter, so it must be assigned before Parse runs.
        /// </summary>
        private readonly string _xmlScannerInfo;

        private readonly FirmwareVersion _fwVersion;

        /// <summary>
        /// A node in the feature tree, keyed in its parent's Children by element local name; Value
        /// and Type stay null for elements without text and for intermediate nodes created by
        /// SetFeatureValue.
        /// </summary>
        private class FeatureInfo
        {
            public string Name;
            public string Value;
            public bool IsHidden;
            public Type Type;
            public readonly Dictionary<string, FeatureInfo> Children = new Dictionary<string, FeatureInfo>();
        }

        /// <summary>
        /// Root level of the tree; not readonly because Reset replaces it after a failed parse.
        /// </summary>
        private Dictionary<string, FeatureInfo> _features = new Dictionary<string, FeatureInfo>();

        #region Construction

        public ScannerInfoParser(string xmlScannerInfo)
        {
            _xmlScannerInfo = xmlScannerInfo;
            
            // With null input nothing is parsed and the firmware version field is left unassigned.
            if (_xmlScannerInfo == null)
            {
                return;
            }

            Parse(_xmlScannerInfo);

            // Missing date parts fall back to the matching part of DateTime.MinValue, that is year
            // 1, month 1, day 1.
            var buildDate = DateTime.MinValue;
            try
            {
                buildDate = new DateTime(GetFeatureValue<int>("FirmwareVersion\\Year", buildDate.Year),
                                              GetFeatureValue<int>("FirmwareVersion\\Month", buildDate.Month),
                                              GetFeatureValue<int>("FirmwareVersion\\Day", buildDate.Day));
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error parsing build date from scanner info xml");
                // Reached when the parts form no valid date, for example month 13 or day 31 in
                // April.
                buildDate = new DateTime(2000, 1, 1);
            }
            try
            {
                // The int default 0 makes TVal int, so these features must carry an
                // Int32-compatible type before the cast to uint.
                _fwVersion = new FirmwareVersion(
                    GetFeatureValueEnum("ScannerType", ScannerType.UNKNOWN),
                    (uint)GetFeatureValue("FirmwareVersion\\Major", 0),
                    (uint)GetFeatureValue("FirmwareVersion\\Minor", 0),
                    (uint)GetFeatureValue("FirmwareVersion\\Revision", 0),
                    (uint)GetFeatureValue("FirmwareVersion\\Build", 0),
                    (FirmwareReleaseType)GetFeatureValue("FirmwareVersion\\Type", 0),
                    GetFeatureValue("FirmwareVersion\\LocalMods", 0) != 0,
                    buildDate);
                
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error parsing firmware version from scanner info xml");
                // The build date computed above is kept even when the rest of the version falls
                // back.
                _fwVersion = new FirmwareVersion(ScannerType.UNKNOWN, 0, 0, 0, 0, 0, false, buildDate);
            }
        }

        #endregion

        #region IScannerFeatures Members

        /// <summary>
        /// Each read constructs a new FirmwareVersion from the stored one.
        /// </summary>
        public FirmwareVersion FirmwareVersion => new FirmwareVersion(_fwVersion);

        /// <summary>
        /// Top-level names only; AllFeatureNames gives the full paths.
        /// </summary>
        public string[] FeatureNames => _features.Keys.ToArray();

        /// <summary>
        /// Depth-first with each parent before its children, for example FirmwareVersion,
        /// FirmwareVersion\Major, FirmwareVersion\Minor.
        /// </summary>
        public string[] AllFeatureNames
        {
            get
            {
                var features = new List<string>();
                foreach (string feature in FeatureNames)
                {
                    features.Add(feature);
                    AllFeatureNamesHelper(features, feature);
                }
                return features.ToArray();
            }
        }

        private void AllFeatureNamesHelper(List<string> features, string feature)
        {
            // The path is built from existing keys, which cannot contain a backslash, so
            // GetSubFeatures finds it here.
            foreach (string subfeature in GetSubFeatures(feature))
            {
                string combinedFeature = feature + "\\" + subfeature;
                features.Add(combinedFeature);
                AllFeatureNamesHelper(features, combinedFeature);
            }
        }

        /// <summary>
        /// Null for an unknown path, an empty array for a leaf.
        /// </summary>
        public string[] GetSubFeatures(string featureName)
        {
            var featureInfo = GetFeatureInfo(featureName, _features);
            if (featureInfo == null)
            {
                return null;
            }

            return featureInfo.Children.Keys.ToArray();
        }

        public string GetFeatureValueStr(string featureName)
        {
            return GetFeatureInfo(featureName, _features)?.Value;
        }

        public TEnum GetFeatureValueEnum<TEnum>(string featureName, TEnum defaultVal) where TEnum : struct
        {
            
            try
            {
                // A missing feature gives a null string, which makes Enum.Parse throw and the
                // default return; names must match case exactly, and numeric strings also parse.
                return (TEnum) Enum.Parse(typeof(TEnum), GetFeatureValueStr(featureName));
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Returns defaultVal when the path is unknown or the conversion fails, and logs the
        /// failure through MError.Dismiss.
        /// </summary>
        public TVal GetFeatureValue<TVal>(string featureName, TVal defaultVal)
        {
            var featureInfo = GetFeatureInfo(featureName, _features);
            if (featureInfo != null)
            {
                try
                {
                    // TVal must be the stored type or a base of it, so an Int32 feature can be
                    // read as int or object but not as long.
                    if (!typeof(TVal).IsAssignableFrom(featureInfo.Type))
                    {
                        MError.Throw($"Incorrect template usage: '{typeof(TVal)}' != '{featureInfo.Type}'");
                    }

                    // XML may have 32 bit unsigned values specified using a hex formatted value, requires special handling
                    if (featureInfo.Type == typeof(uint))
                    {
                        // Only for features typed UInt32: "0x1F" parses as 31.
                        if (featureInfo.Value.StartsWith("0x") || featureInfo.Value.StartsWith("0X"))
                        {
                            return (TVal)((object)uint.Parse(featureInfo.Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        }    
                    }

                   
                    // Converts to the stored type, not to TVal, with invariant culture, so
                    // decimals must use '.'.
                    return (TVal) Convert.ChangeType(featureInfo.Value, featureInfo.Type, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    MError.Dismiss($"Unable to change '{featureInfo.Value}' to type {featureInfo.Type}", ex);
                }
            }
            return defaultVal;
        }

        public Type GetFeatureType(string featureName)
        {
            return GetFeatureInfo(featureName, _features)?.Type;
        }

        public bool GetFeatureIsHidden(string featureName)
        {
            var featureInfo = GetFeatureInfo(featureName, _features);
            return featureInfo != null && featureInfo.IsHidden;
        }
        #endregion

        #region Support functions

        /// <summary>
        /// Splits at the first backslash and recurses into that node's children with the rest:
        /// "A\B\C" looks up A, then "B\C", then C.
        /// </summary>
        private FeatureInfo GetFeatureInfo(string featureName, Dictionary<string, FeatureInfo> features)
        {
            if (featureName == null)
            {
                return null;
            }

            string tokenA = featureName;
            string tokenB = null;
            var index = featureName.IndexOf('\\');
            // A backslash at position 0 is not a split point, so the whole name is tried as a key
            // and fails.
            if (index > 0)
            {
                tokenA = featureName.Substring(0, index );
                tokenB = featureName.Substring(index + 1);
            }

            if (features.Keys.Contains(tokenA))
            {
                if (tokenB != null)
                {
                    return GetFeatureInfo(tokenB, features[tokenA].Children);
                }
                return features[tokenA];
            }
            return null;
        }

        private void Parse(string xmlScannerInfo)
        {
            try
            {
                // Selects every child element of the root; any exception, such as malformed XML or
                // an unknown type name, discards all features parsed so far through Reset.
                var featureNodes = (IEnumerable)XDocument.Parse(_xmlScannerInfo).XPathEvaluate("/ScannerInfo/*");

                foreach (var featureNode in featureNodes)
                {
                    ParseFeature(featureNode as XElement, _features);
                }
            }
            catch (Exception e)
            {
                MError.Dismiss("Error parsing xml scanner info string", e);
                Reset();
            }
        }

        private void ParseFeature(XElement element, Dictionary<string, FeatureInfo> dict)
        {
            var name = element.Name.LocalName;
            FeatureInfo newInfo;
            // Sibling elements with the same name merge into one node: later text overwrites the
            // value and their children are combined.
            if (dict.ContainsKey(name))
            {
                newInfo = dict[name];
            }
            else
            {
                newInfo = new FeatureInfo() {Name = name};
                dict[name] = newInfo;
            }

            foreach (var elementChild in element.Nodes())
            {
                // Only a text child sets type, hidden flag and value; with several text nodes the
                // last one wins.
                if (elementChild is XText)
                {
                    var xType = ((IEnumerable)element.XPathEvaluate("@type")).Cast<XAttribute>().FirstOrDefault();
                    if (xType != null)
                    {
                        // The attribute is taken as a name in the System namespace, such as Int32,
                        // UInt32 or Double; an unknown name throws and ends the whole parse.
                        newInfo.Type = Type.GetType("System." + xType.Value, true);
                    }
                    else
                    {
                        newInfo.Type = typeof(string);
                    }

                    var xHidden = ((IEnumerable)element.XPathEvaluate("@hidden")).Cast<XAttribute>().FirstOrDefault();
                    var isHidden = false;
                    if (xHidden != null)
                    {
                        // An unparsable hidden value leaves the flag false.
                        Boolean.TryParse(xHidden.Value, out isHidden);
                    }
                    newInfo.IsHidden = isHidden;

                    // The raw text is stored untrimmed, so surrounding whitespace reaches the
                    // later conversion.
                    newInfo.Value = ((XText) elementChild).Value;
                }
                else if (elementChild is XElement)
                {
                    var elementSubchild = elementChild as XElement;
                    ParseFeature(elementSubchild, newInfo.Children);
                }
            }
        }

        private void Reset()
        {
            _features = new Dictionary<string, FeatureInfo>();
        }
        #endregion

        #region IScannerFeaturesInternal Members

        /// <summary>
        /// Walks the path, creating missing intermediate nodes with null value and type, then
        /// stores val.ToString() with val's runtime type on the leaf, so later typed reads must use
        /// that type; an existing leaf keeps its hidden flag.
        /// </summary>
        public void SetFeatureValue<TVal>(string featureName, TVal val)
        {
            if (featureName == null)
            {
                return;
            }

            var features = _features;
            var index = featureName.IndexOf('\\');
            // Unlike GetFeatureInfo, this splits at position 0 as well, so a leading backslash
            // creates a node with an empty name.
            while (index >= 0)
            {
                var feature = featureName.Substring(0, index);
                var remainder = featureName.Substring(index + 1);
                if (features.Keys.Contains(feature))
                {
                    features = features[feature].Children;
                }
                else
                {
                    var newInfo = new FeatureInfo()
                    {
                        Name = feature,
                        Value = null,
                        IsHidden = false,
                        Type = null};
                    features[feature] = newInfo;
                    features = newInfo.Children;

                }

                featureName = remainder;
                index = remainder.IndexOf('\\');
            }

            if (features.Keys.Contains(featureName))
            {
                features[featureName].Value = val.ToString();
                features[featureName].Type = val.GetType();
            }
            else
            {
                var newInfo = new FeatureInfo()
                {
                    Name = featureName,
                    Value = val.ToString(),
                    IsHidden = false,
                    Type = val.GetType()
                };
                features[featureName] = newInfo;
            }
        }
        #endregion
    }
}
