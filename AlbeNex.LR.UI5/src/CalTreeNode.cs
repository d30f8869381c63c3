/*
 * A Windows Forms tree node that keeps a CalData and a CalCtrl reference beside its label.
 */
using System.Windows.Forms;

namespace AlbeNex.LR.UI5
{
    class CalTreeNode : TreeNode
    {
        public CalData CalData;
        public CalCtrl CalCtrl;

        /// <summary>
        /// Passing str to the base constructor makes it the node's displayed text.
        /// </summary>
        public CalTreeNode(string str, CalData calData, CalCtrl calCtrl) : base(str) 
        {
            this.CalData = calData;
            this.CalCtrl = calCtrl;
        }
    }
}
