using System;
using System.Collections;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Orders the environment list by sensor name (first column), so rows keep their places
    /// whatever order the sensors report in.
    /// </summary>
    internal class EnvSensorSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            var a = x as ListViewItem;
            var b = y as ListViewItem;
            return string.Compare(a != null ? a.Text : null, b != null ? b.Text : null, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
