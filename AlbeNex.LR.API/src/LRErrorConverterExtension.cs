/*
 * Converts between the public and internal error enums by plain casts, so each error must have the
 * same number in both enums.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.API
{
    static class LRErrorConverterExtension
    {
        public static LRError ToAPI(this ClrError err)
        {
            return (LRError)err;
        }

        public static ClrError ToInternal(this LRError err)
        {
            return (ClrError)err;
        }
    }
}
