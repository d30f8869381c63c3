/*
 * Classifies a TargetType value as a sphere target or not, through an extension method.
 */
namespace AlbeNex.LR.Core
{
    internal static class TargetTypeExtensions
    {
        public static bool IsSphereTarget(this TargetType target)
        {
            // Every other TargetType value returns false.
            return (target == TargetType.TGT_TOOLING_BALL_SHINY) || (target == TargetType.TGT_SPHERE_FIT);
        }
    }
}
