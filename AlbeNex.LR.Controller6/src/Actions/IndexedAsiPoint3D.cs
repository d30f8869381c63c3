/*
 * Pairs an AsiPoint3D with an integer index, both set once by the constructor and exposed only
 * through read-only properties, so a point and its index stay together unchanged.
 */
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
    class IndexedAsiPoint3D
    {
        #region data members
        private AsiPoint3D _point;
        private int _index;
        #endregion data members

        #region constructors
        public IndexedAsiPoint3D(int index, AsiPoint3D point)
        {
            _index = index;
            _point = point;
        }
        #endregion

        #region properties
        public AsiPoint3D Point
        {
            get { return _point; }
        }

        public int Index
        {
            get { return _index; }
        }
        #endregion properties
    }
}
