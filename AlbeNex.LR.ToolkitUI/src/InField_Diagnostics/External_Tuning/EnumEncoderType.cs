/*
 * Lists encoder kinds with display descriptions; Hg is its only member.
 */
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal enum EnumEncoderType
    {
        [System.ComponentModel.Description("MicroE Mercury Encoder")]
        Hg
    };
}
