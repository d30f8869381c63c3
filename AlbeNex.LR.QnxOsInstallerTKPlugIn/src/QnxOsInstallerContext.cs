/*
 * Holds the toolkit context and mirrors its current controller, re-reading it on every context
 * change so the installer form sees the active connection.
 */
using AlbeNex.LR.Controller;
using AlbeNex.LR.ToolkitUI;
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.QnxOsInstallerTKPlugIn
{
    internal class QnxOsInstallerContext
    {
        private IToolkitContext _context;
        private IClrController _controller;

        public QnxOsInstallerContext(IToolkitContext context)
        {
            _context = context;
            _context.OnContextChanged += OnContextChanged;
            Controller = _context.Controller;
        }

        private void OnContextChanged(object sender, EventArgs e)
        {
            Controller = _context.Controller;
        }

        public IClrController Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                // Assigning the controller that is already held does nothing.
                if (_controller == value)
                {
                    return;
                }

                _controller = value;
            }
        }
    }
}
