/*
 * ListView that watches raw left-button-down messages. When the press lands on an item's first
 * column, it lets the control handle the press, selects that item and raises OnCheckBoxClicked
 * with it in ItemCheckBoxClickedEventArgs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal class ItemCheckBoxClickedEventArgs : EventArgs
    {
        public ListViewItem Item { get; set; }

        public ItemCheckBoxClickedEventArgs(ListViewItem item)
        {
            Item = item;
        }
    }

    // a ListView control that notifies us when the user clicked on a checkbox
    internal class ListViewCustomCheckBox : ListView
    {
        private const Int32 WM_LBUTTONDOWN = 0x0201;
        private const Int32 WM_LBUTTONUP = 0x0202;

        public event EventHandler<ItemCheckBoxClickedEventArgs> OnCheckBoxClicked;

        public ListViewCustomCheckBox()
        {
            // Double buffering is turned on only outside remote desktop sessions.
            if (!SystemInformation.TerminalServerSession)
                DoubleBuffered = true;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN)
            {
                // LParam carries x in its low 16 bits and y in the high bits, so 0x00300050 gives
                // (80, 48).
                Point pos = new Point(m.LParam.ToInt32() & 0xFFFF, m.LParam.ToInt32() >> 16);
                ListViewHitTestInfo info = HitTest(pos);
                if (info.Item != null && info.SubItem != null && info.SubItem == info.Item.SubItems[0])
                {
                    // Default handling runs first, so subscribers see the item after the control
                    // has processed the click.
                    base.WndProc(ref m);
                    if (!info.Item.Selected)
                        info.Item.Selected = true;
                    if (OnCheckBoxClicked != null)
                        OnCheckBoxClicked(this, new ItemCheckBoxClickedEventArgs(info.Item));
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
