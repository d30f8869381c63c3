using System;
using System.Reflection;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm; // for TxnEventArgs
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller5.Actions;
using AlbeNex.LR.Controller5.DiscoverableTargets;

namespace AlbeNex.LR.Controller5
{
    internal partial class ClrController : IClrControllerInternal, IClrController
    {
        /// <summary>
        /// Created at field initialisation so Init can load into it from the constructor.
        /// </summary>
        private ITargetCatalog _targCatalog = new TargetCatalog();
        private Actions.ActionFactory _actionFactory = new Actions.ActionFactory();
        private Object syncObject = new Object();

        public ClrController()
        {
            // The session must exist before Init, which subscribes to its transaction event and
            // reads its Prefs for plug-in and DLL lists.
            _sess = new AlbeNex.LR.Comm5.Session();
            Init();
        }

        private void Init()
        {
            // define events for all of the Command responses
            _sess.OnReceivedTransaction += new EventHandler<TxnEventArgs>(OnReceivedTransaction);

            // load the internal Controller targets
            Int32 loadedCount;
            // Targets in the executing assembly load first, ahead of the public interface
            // assembly, plug-ins and settings-listed DLLs, so built-in definitions occupy the
            // start of LoadedTargets.
            _targCatalog.LoadTargetsInAssembly(System.Reflection.Assembly.GetExecutingAssembly(), out loadedCount);

            // load up the public interface assembly as well
            Type iFace = typeof(IClrController);
            // typeof never yields null, so this branch always runs.
            if (iFace != null)
                _targCatalog.LoadTargetsInAssembly(iFace.Assembly, out loadedCount);

            // EmbeddedMark is taken after the two built-in assemblies load and before plug-ins or
            // listed DLLs, so it holds the count of embedded targets; moving it later would count
            // external targets as embedded.
            _targCatalog.EmbeddedMark = _targCatalog.LoadedTargets.Length;

            // load any plug-ins for targets
            _targCatalog.LoadLocalTargets(_sess.Prefs.DiscoverableTargetsPlugInDllMask);

            // load any explicit targets
            foreach (String t in _sess.Prefs.Targets_DllLoadList)
            {
                // loadedCount is overwritten on each call and never read afterwards; it exists
                // only to satisfy the out parameter.
                _targCatalog.LoadTargetsInAssembly(t, out loadedCount);
            }
        }

        #region IClrController Members

        public ITargetCatalog TargetCatalog
        {
            get { return _targCatalog; }
        }

        /// <summary>
        /// Each public event forwards add and remove to its own backing delegate, so subscribers
        /// attach straight to the field that raises it; OnGenerateSRUpdate and OnGenerateSR share
        /// an argument type but use separate fields.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnFocusStage
        {
            add { bk += value; }
            remove { bk -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnVersion>> OnVersion
        {
            add { bl += value; }
            remove { bl -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>> OnSetAmplifier
        {
            add { bm += value; }
            remove { bm -= value; }
        }

        public event EventHandler<SNREventArgs> OnSNRUpdate
        {
            add { bn += value; }
            remove { bn -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSRUpdate
        {
            add { bo += value; }
            remove { bo -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSR
        {
            add { bp += value; }
            remove { bp -= value; }
        }

        public event EventHandler<ClrEventArgs> OnMotionParam
        {
            add { bq += value; }
            remove { bq -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionData>> OnMotionData
        {
            add { br += value; }
            remove { br -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>> OnMotionFile
        {
            add { bs += value; }
            remove { bs -= value; }
        }

        public event EventHandler<ClrEventArgs> OnAFWarningUpdate
        {
            add { bt += value; }
            remove { bt -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionControlVersion>> OnMotionControlVersion
        {
            add { bu += value; }
            remove { bu -= value; }
        }

        public event EventHandler<ClrEventArgs> OnAFLimitsWarningUpdate
        {
            add { bv += value; }
            remove { bv -= value; }
        }

        public event EventHandler<GeneralNotificationArgs> OnGeneralNotification
        {
            add { bw += value; }
            remove { bw -= value; }
        }

        public ISession Session
        {
            get { return _sess; }
        }
        #endregion

    }
}
