/*
 * Lists the chart categories, each paired through a Description attribute with its display title.
 * The names end in the same _MV200 suffix as the LRChart members.
 */
using System.ComponentModel;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller5
{
    internal enum LRChartCategory
    {
        [Description("Linearization")]
        Linearization_MV200,
        [Description("Find Focus")]
        FindFocus_MV200,
        [Description("Trihedral")]
        Trihedral_MV200,
        [Description("AutoFocus")]
        AutoFocus_MV200,
        [Description("IR Power")]
        IRPower_MV200,
        [Description("Waveform")]
        Waveform_MV200
    }
}
