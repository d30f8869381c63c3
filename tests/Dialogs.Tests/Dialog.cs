using System;
using System.Linq;
using System.Windows.Forms;

namespace Dialogs.Tests
{
    /// <summary>
    /// Runs a call that shows a modal dialog and looks at the dialog while it is open: once a form
    /// of the type is shown and the check passes (or time is up), the check's last answer is kept,
    /// the optional action runs and the form is closed.
    /// </summary>
    internal static class Dialog
    {
        public static bool Inspect<TForm>(Action show, Func<TForm, bool> check, Action<TForm> then = null, int timeoutMs = 15000) where TForm : Form
        {
            bool result = false;
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    if (DateTime.Now > end) timer.Stop();
                    return;
                }
                result = check(form);
                if (result || DateTime.Now > end)
                {
                    timer.Stop();
                    if (then != null) then(form);
                    if (!form.IsDisposed && form.Visible) form.Close();
                }
            };
            timer.Start();
            try
            {
                show();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Closes every message box that comes up while the returned timer runs, keeping its
        /// text in messages.
        /// </summary>
        public static Timer DismissMessageBoxes(System.Collections.Generic.List<string> messages)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    messages.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + " " + f.Text);
                    f.Close();
                }
            };
            timer.Start();
            return timer;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return root.Controls.Find(name, true).OfType<T>().FirstOrDefault();
        }
    }
}
