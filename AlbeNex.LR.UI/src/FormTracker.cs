using System;
using System.Collections.Generic;
using System.Windows;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Helper class for determining the currently opened forms.
    /// </summary>
    internal class FormTracker
    {
        /// <summary>
        /// Invokes the focus functions on the toolwindow and mainwindow.
        /// </summary>
        /// <returns></returns>
        delegate bool FocusDelegate();

        /// <summary>
        /// The list of opened form or windows.
        /// </summary>
        private List<object> _formList = new List<object>();

        /// <summary>
        /// The list indicating modal/non-modal form.
        /// </summary>
        private List<bool> _modalList = new List<bool>();

        /// <summary>
        /// Add a form to track.
        /// </summary>
        /// <param name="form">The from or window.</param>
        /// <param name="isModal">if set to <c>true</c> [is modal].</param>
        public void Add(object form, bool isModal)
        {
            // The two lists are parallel: index i of _modalList describes _formList[i]. The most
            // recently added entry is the current form.
            _formList.Add(form);
            _modalList.Add(isModal);
        }

        /// <summary>
        /// Remove a form from being tracked.
        /// </summary>
        /// <param name="form">The form or window.</param>
        public void Remove(object form)
        {
            // Matches by reference. If the same form was added twice, only the first entry is
            // removed, and both lists stay aligned.
            for (int i = 0; i < _formList.Count; i++)
            {
                if (form == _formList[i])
                {
                    _formList.Remove(form);
                    _modalList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Closes all open forms.
        /// </summary>
        public void CloseAll()
        {
            // Closing runs over copies, so a Remove triggered by closing does not change _formList
            // while it is being enumerated. Windows Forms forms close before WPF windows, and
            // other types are ignored.
            List<System.Windows.Forms.Form> forms = new List<System.Windows.Forms.Form>();
            List<Window> windows = new List<Window>();
            foreach (var current in _formList)
            {
                if (current is System.Windows.Forms.Form)
                {
                    forms.Add(current as System.Windows.Forms.Form);
                }
                else if (current is Window)
                {
                    windows.Add(current as Window);
                }
            }

            foreach (var form in forms)
            {
                form.Close();
            }
            foreach (var wind in windows)
            {
                wind.Close();
            }
        }

        /// <summary>
        /// Gets a value indicating whether [form open].
        /// </summary>
        /// <value><c>true</c> if [form open]; otherwise, <c>false</c>.</value>
        public bool FormOpen
        {
            get
            {
                return _formList.Count > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [modal form open].
        /// </summary>
        /// <value><c>true</c> if [modal form open]; otherwise, <c>false</c>.</value>
        public bool ModalFormOpen
        {
            get
            {
                if (!FormOpen)
                {
                    return false;
                }

                // Only the most recent form counts; an earlier modal form under a non-modal one
                // gives false.
                return _modalList[_formList.Count - 1];
            }
        }

        /// <summary>
        /// Focuses the current form.
        /// </summary>
        public void Focus()
        {
            // Focus is queued on the form's own thread rather than called directly.
            if (FormOpen)
            {
                if (CurrentForm is System.Windows.Forms.Form)
                {
                    (CurrentForm as System.Windows.Forms.Form).BeginInvoke(new FocusDelegate((CurrentForm as System.Windows.Forms.Form).Focus));
                }
                else if (CurrentForm is Window)
                {
                    (CurrentForm as Window).Dispatcher.BeginInvoke(new FocusDelegate((CurrentForm as Window).Focus));
                }
            }
        }

        /// <summary>
        /// Gets the current form.
        /// </summary>
        /// <value>The current form.</value>
        public object CurrentForm
        {
            get
            {
                if (!FormOpen)
                {
                    return null;
                }

                return _formList[_formList.Count - 1];
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a parent.
        /// </summary>
        /// <value><c>true</c> if this instance has a parent; otherwise, <c>false</c>.</value>
        public bool ParentAvailable
        {
            get
            {
                if (_formList.Count > 1)
                {
                    // Skips the current form and looks for the nearest earlier modal one.
                    for (int i = _formList.Count - 2; i >= 0; i--)
                    {
                        if (_modalList[i])
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the parent of the current form.
        /// </summary>
        /// <value>The parent form.</value>
        public object ParentForm
        {
            get
            {
                if (_formList.Count > 1)
                {
                    // Same search as ParentAvailable; null when there is no earlier modal form.
                    for (int i = _formList.Count - 2; i >= 0; i--)
                    {
                        if (_modalList[i])
                        {
                            return _formList[i];
                        }
                    }
                }

                return null;
            }
        }

        public bool Contains(Type form)
        {
            if (FormOpen)
            {
                foreach (var current in _formList)
                {
                    // Exact type match; instances of derived types are not counted.
                    if (current.GetType() == form)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
