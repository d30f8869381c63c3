/*
 * Shows a small modal dialog where the user types a computer name or address, and returns the
 * trimmed entry or null.
 */
#pragma warning disable 1591
namespace AlbeNex.LR.Common
{
	internal class PlatformUtility
	{
		/// <summary>
		/// Private constructor prevents instances from being created.
		/// </summary>
		private PlatformUtility()
		{
		}

		/// <summary>
		/// Asks for a computer on the network by host name or address.
		/// Returns the name entered, or null when cancelled.
		/// </summary>
		public static string BrowseForComputer(string title, System.IntPtr owner)
		{
			using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
			using (System.Windows.Forms.TextBox text = new System.Windows.Forms.TextBox())
			using (System.Windows.Forms.Button ok = new System.Windows.Forms.Button())
			using (System.Windows.Forms.Button cancel = new System.Windows.Forms.Button())
			{
				form.Text = title;
				form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				form.MinimizeBox = form.MaximizeBox = false;
				form.ClientSize = new System.Drawing.Size(300, 70);
				text.SetBounds(10, 10, 280, 20);
				ok.Text = "OK";
				ok.DialogResult = System.Windows.Forms.DialogResult.OK;
				ok.SetBounds(130, 40, 75, 23);
				cancel.Text = "Cancel";
				cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				cancel.SetBounds(215, 40, 75, 23);
				form.Controls.AddRange(new System.Windows.Forms.Control[] { text, ok, cancel });
				// Enter and Escape close the dialog through these buttons, so ShowDialog returns
				// their OK or Cancel result.
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				// A zero handle shows the dialog without an owner; FromHandle also yields null for
				// a handle with no matching control, leaving it unowned.
				System.Windows.Forms.IWin32Window ownerWindow = owner == System.IntPtr.Zero ? null : System.Windows.Forms.Control.FromHandle(owner);
				// Cancel, closing the window, or a blank or whitespace-only entry all return null,
				// so callers never get an empty string.
				if (form.ShowDialog(ownerWindow) != System.Windows.Forms.DialogResult.OK || text.Text.Trim().Length == 0)
				{
					return null;
				}
				return text.Text.Trim();
			}
		}
	}
}
