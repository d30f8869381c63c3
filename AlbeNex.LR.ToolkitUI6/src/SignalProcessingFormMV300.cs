/*
 * Edits the controller's signal-processing settings in a dialog. Once shown, the form takes the
 * controller from the UI; OnControllerConnect subscribes to OnSigProc and requests the settings,
 * and the reply arrives through that event, which fills the controls and keeps two clones,
 * _txnOrig as received and _txnCur as edited. Apply copies the controls into _txnCur, sends a
 * flagged clone with SetSigProc and replaces both clones with the controller's answer. A failed
 * initial request, a value the controls reject, or a dropped connection closes the form.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6
{
    partial class SignalProcessingFormMV300 : CLRFormBase
    {
        //Original Transaction
        private ITxnClrSigProc _txnOrig = null;
        //Current Transaction
        private ITxnClrSigProc _txnCur = null;

        public SignalProcessingFormMV300(IClrUIInternal ui)
        {
            InitializeComponent();
            UI = ui;
        }

        // Shown, not Load: under Mono, Load runs before the form records its UI thread, so replies would be handled off it.
        private void SignalProcessingFormMV300_Shown(object sender, EventArgs e)
        {
            this.Controller = UI.Controller as IClrControllerInternal;
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Both handlers are removed again in OnControllerDisconnect, so the two methods must
            // stay in step.
            Controller.Session.Connection.OnDisconnect += new EventHandler(Connection_OnDisconnect);
            this._controller.OnSigProc += new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(this.OnSigProc);
            // The return value is discarded; the settings reach the form through the OnSigProc
            // handler subscribed just above.
            try
            {
                //Get SigProc txn from Controller
                ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).GetSigProc(new TimeSpan?(), null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Properties.Resources.ErrorRetrievingSignalProcInfo, ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MError.Dismiss(ex);
                this.Close();
            }
        }

        private void OnSigProc(object sender, ClrEventArgsTxn<ITxnClrSigProc> e)
        {
            // Controller events can arrive on another thread; this re-posts the call to the form's
            // UI thread, where controls may be touched.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(this.OnSigProc), new object[2]
                { sender, e });
            }
            else
            {
                this.SigProcReceived(e.Txn);
            }
        }

        private void SigProcReceived(ITxnClrSigProc txn)
        {
            // Controls are filled from the raw reply, both clones are taken, then the controls are
            // written back into _txnCur only, so _txnCur carries control-normalized values
            // (stacking rounded to a list entry, Decimation 132) while _txnOrig keeps what the
            // controller sent.
            this.UpdateTxn(false, txn);
            this._txnOrig = (ITxnClrSigProc)((TxnClrSigProc)txn).Clone();
            this._txnCur = (ITxnClrSigProc)((TxnClrSigProc)txn).Clone();
            this.UpdateTxn(true, this._txnCur);
        }

        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            this._controller.OnSigProc -= new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(this.OnSigProc);
            this.Controller.Session.Connection.OnDisconnect -= new EventHandler(this.Connection_OnDisconnect);
        }

        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof(SignalProcessingFormMV300).Assembly);
        }

        private bool IsDirty
        {
            get
            {
                // Before the first reply, nothing counts as changed.
                if (this._txnCur == null || this._txnOrig == null)
                    return false;
                return !this._txnCur.IsDataEqual(this._txnOrig);
            }
        }

        private void UpdateTxn(bool updateTxn, ITxnClrSigProc itxn)
        {
            try
            {
                TxnClrSigProc txn = itxn as TxnClrSigProc;
                // Mixing frequencies are not copied here; mixingFreq_Changed writes them into
                // _txnCur as the boxes change.
                if (updateTxn)
                {
                    // Stacking is two to the power of the list position: index 3 ("8") gives 2^3 =
                    // 8.
                    txn.Stacking = (uint)System.Math.Pow(2, this.comboBoxStacking.SelectedIndex);
                    txn.CalculateVLO = this.chkCaclulateVLO.Checked;
                    txn.PrimarySignal = this.comboBoxPrimarySignal.SelectedIndex == 0 ? SignalType.Signal1 : SignalType.Reference;
                    txn.PrimaryRef = this.comboBoxPrimaryReference.SelectedIndex == 0 ? SignalType.Signal1 : SignalType.Reference;                    

                    txn.Doppler = this.chkDopplerCorrection.Checked;
                    // Read-modify-write, so only bits 64 and 128 change and all other debug bits
                    // pass through.
                    uint debug = txn.Debug;
                    this.EncodeFlags(ref debug);
                    txn.Debug = debug;
                    // Decimation is always forced to 132, whatever the controller reported.
                    txn.Decimation = 132U;
                }
                else
                {
                    // NumericUpDown throws ArgumentOutOfRangeException for a value outside
                    // 0..100000; the catch below shows an error and closes the form.
                    this.numericUpDownSig1MixingFreq.Value = (Decimal)txn.Sig1MixingFreq;
                    this.numericUpDownRefMixingFreq.Value = (Decimal)txn.RefMixingFreq;
                    this.chkCaclulateVLO.Checked = txn.CalculateVLO;
                    this.chkDopplerCorrection.Checked = txn.Doppler;
                    this.DecodeFlags(txn.Debug);
                    // Primary Reference is editable only while Calculate VLO is checked;
                    // chkCalculateVLO_CheckedChanged keeps this in step afterwards.
                    this.comboBoxPrimaryReference.Enabled = this.chkCaclulateVLO.Checked;
                    // Any nonzero SignalType selects index 1, "Reference".
                    this.comboBoxPrimarySignal.SelectedIndex = (uint)txn.PrimarySignal > 0U ? 1 : 0;
                    this.comboBoxPrimaryReference.SelectedIndex = (uint)txn.PrimaryRef > 0U ? 1 : 0;

                    // Stacking maps back through log2, clamped to the nine entries 0..8: 16 gives
                    // 4 ("16"), 12 gives 3.58 truncated to 3 ("8"), 1024 gives 10 clamped to 8
                    // ("256").
                    int index = (int)System.Math.Log(txn.Stacking, 2.0);
                    index = System.Math.Max(0, index);
                    index = System.Math.Min(8, index);
                    this.comboBoxStacking.SelectedIndex = index;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MessageBox.Show(string.Format(Properties.Resources.ErrorRetrievingSignalProcInfo, ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }
        }

        private void DecodeFlags(uint Debug)
        {
            // Bit 64 drives the power-spectrum box and bit 128 the lens box; other bits are
            // ignored.
            this.chkDisplayPowerSpectrums.Checked = ((int)Debug & 64) == 64;
            this.chkDontMoveLensForAF.Checked = ((int)Debug & 128) == 128;
        }

        private void EncodeFlags(ref uint Debug)
        {
            if (this.chkDisplayPowerSpectrums.Checked)
            {
                Debug = Debug | 64U;
            }
            else
            {
                // 4294967231 is 0xFFFFFFBF, every bit but 64, so this clears only that bit.
                Debug = Debug & 4294967231U;
            }
            if (this.chkDontMoveLensForAF.Checked)
            {
                Debug = Debug | 128U;
            }
            else
            {
                // 4294967167 is 0xFFFFFF7F, clearing only bit 128.
                Debug = Debug & 4294967167U;
            }
        }

        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            // Marshals to the UI thread like OnSigProc, then closes the form once the connection
            // drops.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(this.Connection_OnDisconnect), new object[2]
        {
          sender,
          e
        });
            }
            else
            {
                this.Close();
            }
        }

        private void chkCalculateVLO_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxPrimaryReference.Enabled = this.chkCaclulateVLO.Checked;
            this.guiControlChanged(sender, e);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                this.UpdateTxn(true, this._txnCur);
                // Only the clone carries Set = true, so _txnCur is never flagged; on success both
                // baselines become the reply, on failure _txnCur keeps the edits and _txnOrig is
                // unchanged.
                TxnClrSigProc clone = (TxnClrSigProc)((TxnClrSigProc)this._txnCur).Clone();
                clone.Set = true;
                ITxnClrSigProc txnOut = ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).SetSigProc(clone, new TimeSpan?(), null);
                this._txnOrig = (ITxnClrSigProc)((TxnClrSigProc)txnOut).Clone();
                this._txnCur = (ITxnClrSigProc)((TxnClrSigProc)txnOut).Clone();
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, string.Format(Properties.Resources.ErrorApplyingSigProcInfo, ex.Message));
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void guiControlChanged(object sender, EventArgs e)
        {
        }

        private void mixingFreq_Changed(object sender, EventArgs e)
        {
            // Ignored until the first reply creates _txnCur; afterwards frequencies go straight
            // into it without waiting for Apply.
            if (this._txnCur == null)
                return;
            // One handler serves both boxes; any sender other than the reference box is treated as
            // Signal 1.
            if (sender == this.numericUpDownRefMixingFreq)
            {
                ((TxnClrSigProc)this._txnCur).RefMixingFreq = (double)this.numericUpDownRefMixingFreq.Value;                
            }
            else
            {
                ((TxnClrSigProc)this._txnCur).Sig1MixingFreq = (double)this.numericUpDownSig1MixingFreq.Value;               
            }
        }
    }
}
