using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Changes the password of one user level (Advanced or Service): the old password must be
    /// right and the new one typed twice the same; a wrong old password is refused and the
    /// stored password stays.
    /// </summary>
    internal class ChangePasswordForm : CLRFormBase
    {
        private readonly TextBox _old = new TextBox();
        private readonly TextBox _new = new TextBox();
        private readonly TextBox _confirm = new TextBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        private readonly Label _status = new Label();

        public ChangePasswordForm()
        {
            Text = "Change Password";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 160);
            AddRow("Old password:", _old, 10);
            AddRow("New password:", _new, 40);
            AddRow("Confirm new password:", _confirm, 70);
            _status.SetBounds(10, 100, 310, 20);
            _ok.Text = "OK";
            _ok.SetBounds(165, 125, 75, 25);
            _ok.Click += Ok_Click;
            _cancel.Text = "Cancel";
            _cancel.DialogResult = DialogResult.Cancel;
            _cancel.SetBounds(245, 125, 75, 25);
            AcceptButton = _ok;
            CancelButton = _cancel;
            Controls.AddRange(new Control[] { _status, _ok, _cancel });
        }

        /// <summary>
        /// The level whose password is changed.
        /// </summary>
        public AlbeNex.LR.Core.UserLevel UserLevel { get; set; }

        public string StatusText
        {
            get { return _status.Text; }
        }

        private void AddRow(string text, TextBox box, int y)
        {
            var label = new Label { Text = text };
            label.SetBounds(10, y + 3, 150, 20);
            box.UseSystemPasswordChar = true;
            box.SetBounds(165, y, 155, 22);
            Controls.Add(label);
            Controls.Add(box);
        }

        /// <summary>
        /// Sets the new password; false (and the dialog stays open) when the confirmation differs
        /// or the old password is wrong.
        /// </summary>
        internal bool Apply(string oldPassword, string newPassword, string confirm)
        {
            if (newPassword != confirm)
            {
                _status.Text = "The new passwords do not match.";
                return false;
            }
            if (!AlbeNex.LR.Core.ChangeUserLevel.SetUserLevelPassword(UserLevel, oldPassword, newPassword))
            {
                _status.Text = "The old password is not correct.";
                return false;
            }
            _status.Text = "Password changed.";
            return true;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (Apply(_old.Text, _new.Text, _confirm.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
