/*
 * A Windows Forms tree node that keeps a CalData and a CalCtrl next to its displayed text.
 */
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    internal class CalTreeNode : TreeNode
    {
        public CalData CalData;
        public CalCtrl CalCtrl;

        /// <summary>
        /// The base TreeNode uses str as the label, and both references are stored without checks.
        /// </summary>
        public CalTreeNode(string str, CalData calData, CalCtrl calCtrl)
            : base(str)
        {
            this.CalData = calData;
            this.CalCtrl = calCtrl;
        }
    }
}
