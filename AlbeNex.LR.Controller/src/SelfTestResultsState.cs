/*
 * Names the self-test stages in order from Stopped to Finished, each tagged with generation
 * attributes, followed by alias names that reuse the same values.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller
{
    internal enum SelfTestResultsState
    {
        [Mv200]
        [Mv300]
        Stopped,
        [Mv200]
        [Mv300]
        GettingSelfTestConstants,
        [Mv200]
        [Mv300]
        GettingPosition,
        [Mv200]
        [Mv300]
        GettingCompensations,
        [Mv200]
        [Mv300]
        SettingCompensation,
        /// <summary>
        /// This is the only stage without the Mv200 attribute.
        /// </summary>
        [Mv300]
        AutoLinearizing,
        [Mv200]
        [Mv300]
        MeasuringRefArm,
        [Mv200]
        [Mv300]
        MeasuringMirror,
        [Mv200]
        [Mv300]
        ResettingConstants,
        [Mv200]
        [Mv300]
        ResettingCompensations,
        [Mv200]
        [Mv300]
        ResettingPosition,
        [Mv200]
        [Mv300]
        Finished,

        // The names the generation-6 self test uses for the same states.
        Idle = Stopped,
        /// <summary>
        /// Each alias equals its earlier member, so GetPosition is 2 like GettingPosition. An alias
        /// and its member cannot both be case labels in one switch, and ToString may print either
        /// name.
        /// </summary>
        GetSelfTestConsts = GettingSelfTestConstants,
        GetPosition = GettingPosition,
        GetCompensations = GettingCompensations,
        SetCompensations = SettingCompensation,
        Linearize = AutoLinearizing,
        ReferenceArm = MeasuringRefArm,
        Mirror = MeasuringMirror,
        SetSelfTestConsts = ResettingConstants,
        RestoreCompensations = ResettingCompensations,
        SetPosition = ResettingPosition,
        Complete = Finished,
        /// <summary>
        /// Complete, Final and Completed all equal Finished, which is 11.
        /// </summary>
        Final = Finished,
        Completed = Finished,
    }
}
