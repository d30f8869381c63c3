/*
 * Lists the kinds of target an automeasure can use. Members take implicit values in declaration
 * order from zero, so reordering them changes their numeric values.
 */
namespace AlbeNex.LR.AutomeasureTKPlugIn {
    public enum AutomeasureTargetType {
        [LocalizedDescription("TargetTypeToolingBallDescription", UnitPropertyType.None)]
        ToolingBall,

        [LocalizedDescription("TargetTypeMatteSphereDescription", UnitPropertyType.None)]
        MatteSphere,

        [LocalizedDescription("TargetTypeReferenceArmDescription", UnitPropertyType.None)]
        ReferenceArm,

        [LocalizedDescription("TargetTypeMirrorDescription", UnitPropertyType.None)]
        Mirror,

        [LocalizedDescription("TargetTypeSurfacePointDescription", UnitPropertyType.None)]
        SurfacePoint,

        /// <summary>
        /// Unlike the other members, this one has no LocalizedDescription attribute.
        /// </summary>
        NestCenteredTarget
    }
}
