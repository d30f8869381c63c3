/*
 * Turns keyboard hook events into beam-steering and controller commands. Each key's up or down
 * state below code 256 is recorded in an array, and Shift and Control are read back from that
 * array. The key is then dispatched: arrows with a modifier step the beam, plus and minus with
 * both modifiers rescale the step, F7 and F8 trigger focus actions, and F9 shows an AboutForm
 * dialog. Most actions fire on key release and pass a single time throttle, CheckTime, whose
 * interval comes from the controller's preferences. Handled keys replace the base result with 1,
 * and subscribers are told through OnKeyboardEvent.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    internal class KeyboardHookClr : KeyboardHook, IKeyboardHookClr
    {
        /// <summary>
        /// Indexed by the Keys value. It is written under a lock on itself, so concurrent hook
        /// callbacks do not interleave their updates.
        /// </summary>
        private bool[] _arrDown = new bool[256];
        /// <summary>
        /// Scales every arrow step. ModifyIncrement changes it by factors of 10 or 0.1 between
        /// about 0.01 and 10.
        /// </summary>
        private double _rOverallMultiplier = 1;
        /// <summary>
        /// Arrow moves and the plus, minus, F7, F8 and F9 actions all share this timestamp, so they
        /// share one throttle window.
        /// </summary>
        private DateTime _tmLastMove = DateTime.Now;
        /// <summary>
        /// Each key group below tests its own flag in this mask, and all groups are enabled by
        /// default.
        /// </summary>
        private KeyboardHookFlags _maskHook = KeyboardHookFlags.All;
        private ClrUI _ui = null;

        public event EventHandler<KeyboardClrEventArgs> OnKeyboardEvent;

        internal KeyboardHookClr(ClrUI ui, bool global)
            : base(global)
        {
            _ui = ui;
        }

        #region IKeyboardHookClr

        public AlbeNex.LR.Controller.IClrController Controller
        {
            get
            {
                return _ui.Controller;
            }
        }

        public IClrUI UI
        {
            get
            {
                return _ui;
            }
        }

        public KeyboardHookFlags HookMask
        {
            get
            {
                return _maskHook;
            }
            set
            {
                _maskHook = value;
            }
        }
        #endregion

        protected override int OnKeyPress(Keys key, int nRepeat, bool bExtendedKey, bool bAltDown, bool bWasDown, bool bGoingDown)
        {
            // This base result is returned unless a case below handles the key.
            int nLrKey = base.OnKeyPress(key, nRepeat, bExtendedKey, bAltDown, bWasDown, bGoingDown);

            int nValue = (int)key;
            // Keys values that carry modifier bits, such as Keys.Shift at 0x10000, exceed 255 and
            // are not recorded.
            if (nValue < 256)
            {
                lock (_arrDown)
                {
                    _arrDown[nValue] = bGoingDown;
                }
            }

            // Both the generic and the left/right codes are checked, so either form of report
            // counts as held.
            bool bShiftDown = (IsDown(Keys.ShiftKey) || IsDown(Keys.LShiftKey) || IsDown(Keys.RShiftKey));
            bool bControlDown = (IsDown(Keys.ControlKey) || IsDown(Keys.LControlKey) || IsDown(Keys.RControlKey));

            switch (key)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    // An unmodified arrow keeps the base result. Press and release both reach
                    // DoMoveIncrement, which reads the live state of all four arrows.
                    if (ClrConnected && ((HookMask & KeyboardHookFlags.MoveBeam) != 0) && (bShiftDown || bControlDown))
                    {
                        DoMoveIncrement(key, bWasDown, bGoingDown, bShiftDown, bControlDown);
                        nLrKey = 1;
                    }
                    break;
                case Keys.Oemplus:
                case Keys.Add:
                    // CheckTime runs only on release with Shift+Control held, so other plus
                    // presses leave the throttle window alone.
                    if (ClrConnected && ((HookMask & KeyboardHookFlags.MoveBeam) != 0))
                    {
                        if (bShiftDown && bControlDown)
                        {
                            // The step changes only on release and only when the throttle allows
                            // it, yet the press is still claimed with 1.
                            if (!bGoingDown && CheckTime())
                            {
                                ModifyIncrement(10);
                            }
                            nLrKey = 1;
                        }
                    }
                    break;
                case Keys.OemMinus:
                case Keys.Subtract:
                    if (ClrConnected && ((HookMask & KeyboardHookFlags.MoveBeam) != 0))
                    {
                        if (bShiftDown && bControlDown)
                        {
                            if (!bGoingDown && CheckTime())
                            {
                                ModifyIncrement(0.1);
                            }
                            nLrKey = 1;
                        }
                    }
                    break;
                case Keys.F7:
                    if (ClrConnected && ((HookMask & KeyboardHookFlags.AutoFocusLda) != 0))
                    {
                        if (!bGoingDown && CheckTime())
                        {
                            // Control+F7 selects the Vector laser, and plain F7 selects Spot.
                            Controller.SetActiveFocus(bControlDown ? LaserType.Vector : LaserType.Spot);
                            FireEvent(new KeyboardClrEventArgs(bControlDown ? KeyboardAction.LdaActiveVector : KeyboardAction.LdaActiveSpot));
                        }
                        nLrKey = 1;
                    }
                    break;
                case Keys.F8:
                    if (ClrConnected && ((HookMask & KeyboardHookFlags.AutoFocusCCameras) != 0))
                    {
                        if (!bGoingDown && CheckTime())
                        {
                            Controller.AutoFocus();
                            FireEvent(new KeyboardClrEventArgs(KeyboardAction.AngleMeasurements));
                        }
                        nLrKey = 1;
                    }
                    break;
                case Keys.F9:
                    if ((HookMask & KeyboardHookFlags.AboutBox) != 0)
                    {
                        // With no controller the throttle is skipped, because CheckTime reads
                        // Controller.Session. The tracker allows only one AboutForm at a time.
                        if (!bGoingDown && (Controller == null || CheckTime()) && !_ui.ClrFormTracker.Contains(typeof(AboutForm)))
                        {
                            FireEvent(new KeyboardClrEventArgs(KeyboardAction.ShowAboutBox));

                            var abox = new AboutForm();
                            _ui.ClrFormTracker.Add(abox, true);
                            abox.Controller = Controller as AlbeNex.LR.Controller.IClrControllerInternal;
                            // ShowDialog blocks until the dialog closes, and the form is then
                            // removed so F9 can open it again.
                            abox.ShowDialog();
                            _ui.ClrFormTracker.Remove(abox);
                        }
                        else
                        {
                            // This branch also runs on the key press and when the throttle rejects
                            // the release, not only when a dialog is already open.
                            _ui.ClrFormTracker.Focus();
                        }
                        nLrKey = 1;
                    }
                    break;
            }

            return nLrKey;
        }

        /// <summary>
        /// The step in degrees is 1 for Shift+Control, 0.1 for Shift and 0.01 for Control, times
        /// the multiplier. For example, Control alone with a multiplier of 10 gives 0.1 degrees.
        /// </summary>
        private void DoMoveIncrement(Keys key, bool bWasDown, bool bGoingDown, bool shiftDown, bool controlDown)
        {
            // This default applies only when neither modifier is held, which the caller rules out.
            double increment = 1.0; // deg

            if (shiftDown && controlDown)
            {
                increment = 1.0;
            }
            else if (shiftDown && !controlDown)
            {
                increment = 0.1;
            }
            else if (!shiftDown && controlDown)
            {
                increment = 0.01;
            }
            increment *= _rOverallMultiplier;

            // All four arrows are read so that diagonals combine, while an opposite pair held
            // together cancels to no move on that axis.
            bool bLeft = IsDown(Keys.Left);
            bool bRight = IsDown(Keys.Right);
            bool bUp = IsDown(Keys.Up);
            bool bDown = IsDown(Keys.Down);

            double dyaw = 0;
            double dpitch = 0;
            // When the video is inverted, both axes flip sign so the motion still matches the
            // picture.
            bool video_inverted = this.UI.IsVideoInverted;
            if (bLeft && !bRight)
            {
                 if (video_inverted)
                 {
                     dyaw += increment;
                 }
                 else
                 {
                     dyaw -= increment;
                 }
            }
            if (bRight && !bLeft)
            {
                if (video_inverted)
                {
                    dyaw -= increment;
                }
                else
                {
                    dyaw += increment;
                }
            }
            if (bUp && !bDown)
            {
                if (video_inverted)
                {
                    dpitch -= increment;
                }
                else
                {
                    dpitch += increment;
                }
            }
            if (bDown && !bUp)
            {
                if (video_inverted)
                {
                    dpitch += increment;
                }
                else
                {
                    dpitch -= increment;
                }
            }

            if (dyaw != 0 || dpitch != 0)
            {
                // The controller and the event take radians, so a 1 degree step becomes about
                // 0.01745.
                dyaw *= (Math.PI / 180.0);
                dpitch *= (Math.PI / 180.0);
                // Only a nonzero move consumes the throttle window.
                if (CheckTime())
                {
                    Controller.MoveIncrement(dyaw, dpitch);
                    FireEvent(new KeyboardClrEventArgs(dyaw, dpitch));
                }
            }
        }

        private void FireEvent(KeyboardClrEventArgs args)
        {
            // With no subscribers, nothing happens.
            if (OnKeyboardEvent != null)
            {
                OnKeyboardEvent(this, args);
            }
        }

        private bool CheckTime()
        {
            DateTime dt = DateTime.Now;
            // The gap must strictly exceed the preference in milliseconds. With a rate of 100, a
            // call 150 ms after the last accepted one passes and resets the timestamp, while a
            // rejected call leaves it unchanged.
            if ((dt - _tmLastMove).TotalMilliseconds > Controller.Session.Prefs.BeamSteeringKeyRepeatRate)
            {
                _tmLastMove = dt;
                return true;
            }
            return false;
        }

        public void ModifyIncrement(double rFactor)
        {
            // Starting from 1, scaling up stops at 10, and scaling down goes 0.1, then 0.01, then
            // stops because 0.01 is not above 0.011.
            if (rFactor > 1 && _rOverallMultiplier < 10 ||
                rFactor < 1 && _rOverallMultiplier > 0.011)
            {
                _rOverallMultiplier *= rFactor;
            }
        }

        private bool ClrConnected
        {
            get
            {
                // The null test comes first, so Session is never read on a missing controller.
                return (Controller != null) && Controller.Session.Connection.Connected;
            }
        }

        private bool IsDown(Keys key)
        {
            // Codes of 256 or more report not down instead of indexing past the array.
            return ((int)key < 256 && _arrDown[(int)key]);
        }

        private bool IsAnyArrowDown()
        {
            return _arrDown[(int)Keys.Left] || _arrDown[(int)Keys.Right] || _arrDown[(int)Keys.Up] || _arrDown[(int)Keys.Down];
        }
    }
}
