using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Common
{
    /// <summary>
    /// Static list of Executables that are built into the G3M platform
    /// which cannot be relied upon to exist via a support mechanism
    /// </summary>
    static class G3MEmbeddedExecutableList
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Filled once by the static constructor and only read afterwards, so concurrent Contains
        /// calls see a fixed list.
        /// </summary>
        private static List<string> _g3mExecutableList;

        #endregion

        #region CONSTRUCTORS

        static G3MEmbeddedExecutableList()
        {
            // Entries are full absolute paths on the instrument, not bare file names; callers must
            // pass the same form.
            _g3mExecutableList = new List<string>();
            _g3mExecutableList.Add(@"/root/mv300m/bin/driver");
            _g3mExecutableList.Add(@"/root/mv300m/bin/dsp");
            _g3mExecutableList.Add(@"/root/mv300m/bin/netbroadcast");
            _g3mExecutableList.Add(@"/root/mv300m/bin/netserver");
            _g3mExecutableList.Add(@"/root/mv300m/bin/dsphelper");
            _g3mExecutableList.Add(@"/root/mv300m/bin/compensation");
            _g3mExecutableList.Add(@"/root/mv300m/bin/netoutput");
            _g3mExecutableList.Add(@"/root/mv300m/bin/netinput");
            // Capital T is significant, since lookups compare case-sensitively.
            _g3mExecutableList.Add(@"/root/mv300m/bin/Target");
            _g3mExecutableList.Add(@"/root/mv300m/bin/redlaser");
            _g3mExecutableList.Add(@"/root/mv300m/bin/waveform");
            _g3mExecutableList.Add(@"/root/mv300m/bin/environment");
            _g3mExecutableList.Add(@"/root/mv300m/bin/camera");
            _g3mExecutableList.Add(@"/root/mv300m/bin/test");
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// searches the rolled up list of embedded executables
        /// </summary>
        /// <param name="name">full file path to look for</param>
        /// <returns>true if embedded, false if not</returns>
        public static bool Contains(string name)
        {
            // Exact, case-sensitive, ordinal match on the whole path: "/root/mv300m/bin/target" or
            // a trailing slash returns false. A null name returns false rather than throwing.
            return _g3mExecutableList.Contains(name);
        }

        #endregion
    }
}
