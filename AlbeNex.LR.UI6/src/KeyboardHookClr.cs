/*
 * Turns keyboard hook notifications into instrument commands and UI actions. F7 selects the focus
 * laser (only on pre-G4 firmware), F8 starts autofocus, F9 opens the About dialog, modifier plus
 * arrow keys step the beam, and Ctrl+Shift plus or minus rescales the step size. OnKeyPress first
 * records each key's pressed state in a 256-entry table, which IsDown later reads to detect
 * modifiers and arrow combinations. Commands are gated by the connection state and the HookMask
 * flags, and throttled by CheckTime through one timestamp that all commands share. Elevation from
 * the controller's position events can reverse the range direction of arrow moves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    internal class KeyboardHookClr : KeyboardHook, IKeyboardHookClr
    {
        private static readonly ILog _log =
                    LogManager.GetLogger("CallLog.Toolkit.Form1.0");

        public event EventHandler<KeyboardClrEventArgs> OnKeyboardEvent;

        private ClrUI _ui;
        /// <summary>
        /// Pressed state indexed by the Keys value, written in OnKeyPress under a lock on the
        /// array; key codes of 256 or more are not tracked.
        /// </summary>
        private bool[] _arrDown = new bool[256];
        /// <summary>
        /// Cumulative step scale applied in DoMoveIncrement; starts at 1.0 and is changed only by
        /// ModifyIncrement.
        /// </summary>
        private double _rOverallMultiplier = 1.0;
        /// <summary>
        /// Elevation from the last successful position report; stays 0.0 if no report arrives, and
        /// is compared with -π/2 when arrow moves are built.
        /// </summary>
        private double _currentEl = 0.0;
        /// <summary>
        /// Time of the last call CheckTime accepted, shared by focus, autofocus, About, move and
        /// increment keys, so one of them can use up the throttle window for another.
        /// </summary>
        private DateTime _tmLastMove = DateTime.Now;
        private KeyboardHookFlags _maskHook = KeyboardHookFlags.All;

        internal KeyboardHookClr(ClrUI ui, bool global)
            : base(global)
        {
            _ui = ui;

            // keep track of current EL because it converts
            // arrow keys into model-relative movements
            if (_ui?.Controller != null)
            {
                // A weak subscription, so the controller's event does not keep this hook alive; if
                // no controller exists at construction, no position updates are ever received.
                System.Windows.WeakEventManager<IClrController, ClrEventArgsTxn<ITxnClrPosition>>.AddHandler(
                    _ui.Controller, "OnPosition", OnPosition);
            }
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (e.Success)
            {
                // Reports with a zero Range are ignored and leave the previous elevation in place.
                if (e.Txn.Range != 0)
                {
                    _currentEl = e.Txn.El;
                }
            }
        }

        public IClrController Controller
        {
            get { return _ui.Controller; }
        }

        public IClrUI UI
        {
            get { return _ui; }
        }


        public KeyboardHookFlags HookMask
        {
            get { return _maskHook; }
            set { _maskHook = value; }
        }

        public void SetAsActiveUI()
        {
            // see comment in UnRegister()
            KeyboardHookManager.Instance.ActiveClrUI = this;
        }

        public void RemoveUI()
        {
            // see comment in UnRegister()
            KeyboardHookManager.Instance.UnRegister(this);
        }

        /// <summary>
        /// Returns the base result unless a handled key is consumed, in which case it returns 1;
        /// the key's state is recorded on both press and release before any dispatch.
        /// </summary>
        public override int OnKeyPress(Keys key, int nRepeat, bool bExtendedKey, 
            bool bAltDown, bool bWasDown, bool bGoingDown)
        {
            int iRes = base.OnKeyPress(key, nRepeat, bExtendedKey,
                        bAltDown, bWasDown, bGoingDown);

            int iKey = (int)key;
            if (iKey < _arrDown.Length)
            {
                lock (_arrDown)
                    _arrDown[iKey] = bGoingDown;
            }

            // A modifier counts as down if either the generic or the left or right virtual key is
            // recorded as down.
            bool shiftDown = IsDown(Keys.ShiftKey)
                || IsDown(Keys.LShiftKey) 
                || IsDown(Keys.RShiftKey);

            bool controlDown = IsDown(Keys.ControlKey)
                || IsDown(Keys.LControlKey)
                || IsDown(Keys.RControlKey);


            switch (key)
            {
                // This gets mapped to the *_FOCUS command in the GUI
                case Keys.F7:
                    if (ClrConnected
                        && (HookMask & KeyboardHookFlags.Focus) != 0)
                    {
                        // On later firmware F7 is neither acted on nor consumed, so iRes keeps the
                        // base value.
                        if (FirmwareSupportChecker.IsPreG4(Controller?.Session?.FirmwareVersion))
                        {
                            // The command runs only on release and when the throttle allows, but
                            // the key is consumed on press as well.
                            if (!bGoingDown && CheckTime())
                            {
                                // Ctrl+F7 selects the TTL laser and plain F7 the ETO laser.
                                var expected = controlDown
                                    ? LaserType.Ttl
                                    : LaserType.Eto;
                                Controller.SetActiveFocus(expected);
                                FireEvent(new KeyboardClrEventArgs(
                                    controlDown
                                        ? KeyboardAction.FocusTtl
                                        : KeyboardAction.FocusEto
                                ));
                            }
                            iRes = 1;

                        }
                    }
                    break;

                // This gets mapped to the ARF command in the GUI
                case Keys.F8:
                    if (ClrConnected
                        && (HookMask & KeyboardHookFlags.AutoFocus) != 0)
                    {
                        if (!bGoingDown && CheckTime())
                        {
                            Controller.AutoFocus();
                            FireEvent(new KeyboardClrEventArgs(KeyboardAction.AutoFocus));
                        }
                        iRes = 1;
                    }
                    break;

                // Show the About Form
                case Keys.F9:
                    if ((HookMask & KeyboardHookFlags.About) != 0)
                    {
                        // On key-down, a throttled release, or an About form already being
                        // tracked, the else branch brings the tracked forms to the front instead.
                        if (!bGoingDown && CheckTime()
                            && !_ui.ClrFormTracker.Contains(typeof(AboutForm))
                            )
                        {
                            FireEvent(new KeyboardClrEventArgs(KeyboardAction.About));
                            // ShowDialog blocks this hook call until the dialog closes; the form
                            // stays in the tracker for that time, so a second F9 only refocuses
                            // it.
                            using (var f = new AboutForm())
                            {
                                _ui.ClrFormTracker.Add(f, true);
                                f.Controller = Controller as IClrControllerInternal;
                                f.ShowDialog();
                                _ui.ClrFormTracker.Remove(f);
                            }
                        }
                        else
                        {
                            _ui.ClrFormTracker.Focus();
                        }

                        iRes = 1;
                    }
                    break;

                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    if (ClrConnected
                        && (HookMask & KeyboardHookFlags.MoveIncrement) != 0)
                    {
                        if (_log.IsInfoEnabled)
                        {
                            _log.InfoFormat(
                                string.Format(
                                    "KeyboardHook movement key received: {0}{1}{2}.",
                                    controlDown ? "CTRL + " : string.Empty,
                                    shiftDown ? "SHIFT + " : string.Empty,
                                    key.ToString()
                                )
                            );
                        }

                        // Plain arrows pass through unconsumed; with a modifier they act on every
                        // press and auto-repeat, not on release like the function keys.
                        if ((shiftDown | controlDown))
                        {
                            DoMoveIncrement(
                                key, bWasDown, bGoingDown,
                                shiftDown, controlDown);
                            iRes = 1;
                        }
                    }
                    break;

                case Keys.Add:
                case Keys.Oemplus:
                    if (ClrConnected
                        && (HookMask & KeyboardHookFlags.MoveIncrement) != 0)
                    {

                        // The non-short-circuit & still calls CheckTime on each release even
                        // without both modifiers, which can restart the throttle window.
                        if (((!bGoingDown && CheckTime())
                            & shiftDown & controlDown)
                            )
                        {
                            ModifyIncrement(10);
                            iRes = 1;
                        }
                    }
                    break;

                case Keys.Subtract:
                case Keys.OemMinus:
                    if (ClrConnected
                        && (HookMask & KeyboardHookFlags.MoveIncrement) != 0)
                    {
                        if (((!bGoingDown && CheckTime())
                            & shiftDown & controlDown)
                            )
                        {
                            ModifyIncrement(.1);
                            iRes = 1;
                        }
                    }
                    break;
            }

            return iRes;
        }

        /// <summary>
        /// Builds a step in degrees from the modifiers (Ctrl+Shift 1, Shift 0.1, Ctrl 0.01), scales
        /// it by the multiplier, and converts it to radians; for example Shift with multiplier 10
        /// gives 1.0 degree, about 0.01745 rad.
        /// </summary>
        private void DoMoveIncrement(Keys key, bool bWasDown,
            bool bGoingDown, bool shiftDown, bool controlDown)
        {
            double rIncrement = 1.0;
            // The caller requires at least one modifier, so the default of 1.0 with no modifier is
            // not reached from OnKeyPress.
            if ((shiftDown & controlDown))
            {
                rIncrement = 1.0;
            }
            else if (shiftDown && !controlDown)
            {
                rIncrement = .1;
            }
            else if (!shiftDown && controlDown)
            {
                rIncrement = .01;
            }

            rIncrement *= _rOverallMultiplier;

            // All four arrow states are read so held arrows combine into a diagonal move; opposite
            // arrows held together cancel on that axis.
            bool bLeftDown = IsDown(Keys.Left);
            bool bRightDown = IsDown(Keys.Right);
            bool bUpDown = IsDown(Keys.Up);
            bool bDownDown = IsDown(Keys.Down);

            double rRangeIncr = 0.0;
            double rElevationIncr = 0.0;

            if (bLeftDown && !bRightDown)
            {
                // Inverted video flips the direction on both axes.
                if (this.UI.IsVideoInverted)
                {
                    rRangeIncr = rIncrement;
                }
                else
                {
                    rRangeIncr = -rIncrement;
                }
            }

            if (bRightDown && !bLeftDown)
            {
                if (this.UI.IsVideoInverted)
                {
                    rRangeIncr = -rIncrement;
                }
                else
                {
                    rRangeIncr = rIncrement;
                }
            }

            if (bUpDown && !bDownDown)
            {
                if (this.UI.IsVideoInverted)
                {
                    rElevationIncr = -rIncrement;
                }
                else
                {
                    rElevationIncr = rIncrement;
                }
            }

            if (bDownDown && !bUpDown)
            {
                if (this.UI.IsVideoInverted)
                {
                    rElevationIncr = rIncrement;
                }
                else
                {
                    rElevationIncr = -rIncrement;
                }
            }

            // Nothing is sent when no axis has a direction, for example with Left and Right both
            // held.
            if (rRangeIncr != 0D || rElevationIncr != 0D)
            {
                rRangeIncr *= Math.PI / 180.0;
                rElevationIncr *= Math.PI / 180.0;

                // Below -π/2 elevation the range direction is reversed, in addition to any
                // inversion from the video and the system preference.
                if (_currentEl < 0 - Math.PI / 2)
                {
                    rRangeIncr = 0 - rRangeIncr;
                }
                
                // An inverted system reverses both axes; combined with inverted video this
                // restores the plain key direction.
                if (this.Controller.Session.Prefs.InvertedSystem)
                {
                    rRangeIncr = 0 - rRangeIncr;
                    rElevationIncr = 0 - rElevationIncr;
                }

                // The throttle check comes after the increments are built, so repeated key-downs
                // faster than the repeat rate are dropped, not queued.
                if (CheckTime())
                {
                    this.Controller.MoveIncrement(rRangeIncr, rElevationIncr);
                    FireEvent(new KeyboardClrEventArgs(rRangeIncr, rElevationIncr));
                }

            }
        }

        private void FireEvent(KeyboardClrEventArgs args)
        {
            // The event is raised synchronously on the hook's thread, and only when a handler is
            // attached.
            if (OnKeyboardEvent != null)
            {
                OnKeyboardEvent(this, args);
            }
        }

        // This is to prevent sending too many move commands
        private bool CheckTime()
        {
            // Accepts when no preferences are available or when strictly more than
            // BeamSteeringKeyRepeatRate milliseconds have passed; with a rate of 100, a call after
            // 80 ms returns false and keeps the old timestamp, so a call at 101 ms succeeds.
            DateTime tmNow = DateTime.Now;
            TimeSpan t = tmNow - _tmLastMove;
            var prefs = Controller?.Session?.Prefs;
            if (prefs == null || t.TotalMilliseconds > prefs.BeamSteeringKeyRepeatRate)
            {
                _tmLastMove = tmNow;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The bound is checked before multiplying: factor 10 takes 1.0 to 10, and then it is
        /// refused; factor 0.1 takes 1.0 to 0.1 and then to about 0.01, which is below 0.011 and
        /// stops further decreases. A factor of exactly 1.0 changes and logs nothing.
        /// </summary>
        public void ModifyIncrement(double rFactor)
        {
            // this is the cumulative multiplier that rFactor works with
            if ((rFactor > 1.0D) && (_rOverallMultiplier < 10.0D)
                || (rFactor < 1.0D) && (_rOverallMultiplier > 0.011D))
            {
                _rOverallMultiplier = _rOverallMultiplier * rFactor;

                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat(
                        string.Format(
                            "KeyboardHook ModifyIncrement: Overall multiplier changed to {0}",
                            _rOverallMultiplier
                        )
                    );
                }
            }
            else
            {
                // A refused change only writes a log entry; the multiplier is left as it is.
                if ((rFactor > 1.0D) && (_log.IsInfoEnabled))
                {
                    _log.InfoFormat(
                        string.Format(
                            "KeyboardHook ModifyIncrement: Move increment multiplier is already at max value: {0}",
                            _rOverallMultiplier
                        )
                    );
                }
                else if (rFactor < 1.0D && (_log.IsInfoEnabled))
                {
                    _log.InfoFormat(
                        string.Format(
                            "KeyboardHook ModifyIncrement: Move increment multiplier is already at min value: {0}",
                            _rOverallMultiplier
                        )
                    );
                }
            }
        }

        // Are the UI and Controller connected to the instrument?
        private bool ClrConnected
        {
            get
            {
                // Connected only when a controller exists and its session's connection reports it
                // is connected.
                return Controller != null && Controller.Session.Connection.Connected;
            }
        }

        private bool IsDown(Keys key)
        {
            // Keys outside the table report as not down; reads take no lock.
            return (key < (Keys)_arrDown.Length) && _arrDown[(int)key];
        }

        private bool IsAnyArrowDown()
        {
            return _arrDown[(int)Keys.Left]
                || _arrDown[(int)Keys.Right]
                || _arrDown[(int)Keys.Up]
                || _arrDown[(int)Keys.Down];
        }

    }
}
