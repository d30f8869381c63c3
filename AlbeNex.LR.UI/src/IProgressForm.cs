using System.Windows.Forms;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// A small progress window for long measurements (ClrUI.NewProgressForm).
    /// </summary>
    internal interface IProgressForm
    {
        void Show(IWin32Window owner, string strTitle, string strMessage, bool bCancellable);

        void UpdateProgress(string strMessage, int nPercent);

        bool Cancelled { get; }

        void Hide();
    }
}
