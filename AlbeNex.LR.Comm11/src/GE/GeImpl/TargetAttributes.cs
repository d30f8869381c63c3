/*
 * Defines the marker attributes that tag target and result classes and their properties with
 * external API names and roles. TargetResult.ToJson reads GeApiOutputGeometry through reflection,
 * and GeApiTargetResultType ties a target class to the result type it produces.
 */
using AlbeNex.LR.Common11;
using System;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

[AttributeUsage(AttributeTargets.Class | 
                AttributeTargets.Property)]
abstract class GeApiNameAttribute(string altName) : Attribute
{
    public string ApiName { get; private set; } = altName;
}

[AttributeUsage(AttributeTargets.Class)]
class GeApiTargetAttribute(string altName) : GeApiNameAttribute(altName);

[AttributeUsage(AttributeTargets.Property)]
class GeApiMeasurementSettingAttribute(string altName) : GeApiNameAttribute(altName);

[AttributeUsage(AttributeTargets.Property)]
class GeApiInputGeometryAttribute(string altName) : GeApiNameAttribute(altName);

/// <summary>
/// Declares no AttributeUsage of its own, so it inherits the base's class-or-property usage.
/// </summary>
class GeApiOutputGeometryAttribute(string altName) : GeApiNameAttribute(altName);

[AttributeUsage(AttributeTargets.Property)]
class GeOptimizationPointAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
class GeApiTargetResultTypeAttribute : Attribute
{
    /// <summary>
    /// Rejects any type that does not derive from TargetResult. The check runs whenever the
    /// attribute is instantiated, for example when it is read through reflection.
    /// </summary>
    public GeApiTargetResultTypeAttribute(Type t)
    {
        if (!typeof(TargetResult).IsAssignableFrom(t))
            throw ExceptionHelper.Log(
                new ArgumentException("Must be a type that inherits from TargetResult"));

        this.TargetResultType = t;
    }
    public Type TargetResultType { get; private set; }
}
        
[AttributeUsage(AttributeTargets.Property 
                | AttributeTargets.Enum)]
class GeApiDeprecatedAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property)]
class LinearValueAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property)]
class AngularValueAttribute : Attribute
{
}
