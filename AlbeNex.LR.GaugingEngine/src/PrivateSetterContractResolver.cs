/*
 * Extends Newtonsoft's default contract resolver in two ways. Properties whose setters are not
 * public still get values on deserialization. The Guid of ITarget and IFeature objects is left out
 * of the output when it equals Guid.Empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Deseralization Contract Resolver
    /// Provides support for non-public setter properties upon deserialization.
    /// </summary>
    class PrivateSetterContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);
             
            // Only properties the base marked read-only are checked again. Fields are skipped,
            // because the PropertyInfo cast gives null.
            if (!prop.Writable)
            {
                var propertyInfo = member as PropertyInfo;
                if (propertyInfo != null)
                {
                    bool hasPrivateSetter = propertyInfo.GetSetMethod(true) != null;
                    prop.Writable = hasPrivateSetter;
                }
            }

            // ShouldSerialize runs for each object, so only targets that have an empty Guid lose
            // the property.
            if(typeof(ITarget).IsAssignableFrom(prop.DeclaringType) && prop.PropertyName == nameof(ITarget.Guid))
            {
                prop.ShouldSerialize = x => ((ITarget)x).Guid != Guid.Empty;
            }

            if (typeof(IFeature).IsAssignableFrom(prop.DeclaringType) && prop.PropertyName == nameof(IFeature.Guid))
            {
                prop.ShouldSerialize = x => ((IFeature)x).Guid != Guid.Empty;
            }

            return prop;
        }
    }
}
