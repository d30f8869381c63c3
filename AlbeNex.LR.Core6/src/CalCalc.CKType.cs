// The rest of CalCalc for generation 6: the classification routines, the FSBS/IB fits, the constants,
// TB_Transform/ResidualPoints and the FFC/FBB minimisers are the generation-5 CalCalc's
// (AlbeNex.LR.Core5 CalCalc.FrontBackSightFit/.FckibFit/.QuickCompFits/.Transform and CalCalc.Minimizers.cs), compiled into both assemblies
// (see the project file).
namespace AlbeNex.LR.Core6
{
    internal partial class CalCalc
    {
        /// The inner-ball set FullFullComp gets through nFBB_CK: FBB, FCK or none (IB FSBS only).
        enum CKType { eFBType = 0, eFCKType = 1, eIBFSBSType = 2 }
    }
}
