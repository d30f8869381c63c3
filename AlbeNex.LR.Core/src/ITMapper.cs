/*
 * A resettable, copyable mapper that checks validity and loads from or saves to an ICfgGeneric.
 */
namespace AlbeNex.LR.Core
{
    internal interface ITMapper
    {
        void Reset();
        bool Valid();
        void CopyFrom(ITMapper ifrom);
        void FromCfgCompensation(ICfgGeneric cfg);
        void ToCfgCompensation(ICfgGeneric cfg);
    }
}
