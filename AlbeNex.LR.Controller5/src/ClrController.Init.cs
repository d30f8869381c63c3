/*
 * Builds a controller around a new Comm5 session, hooks the session's received-transaction event
 * to this controller's handler, and fills a target catalog from several sources in a fixed order.
 * Built-in targets come from the executing assembly and from the assembly that defines
 * IClrController. EmbeddedMark is then set to the number of targets loaded so far. After that come
 * plug-in DLLs matched by a preferences mask and DLLs named in preferences. The public members
 * expose the catalog and session and route event subscriptions onto private delegate fields.
 */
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
        /// Created by the field initializer, which runs before the constructor body, so the catalog
        /// exists when Init loads targets into it.
        /// </summary>
        private ITargetCatalog _targCatalog = new TargetCatalog();
        private Actions.ActionFactory _actionFactory = new Actions.ActionFactory();
        private Object syncObject = new Object();

        public ClrController()
        {
            _sess = new AlbeNex.LR.Comm5.Session();
            // Init must run after _sess is assigned, because it subscribes to the session's event
            // and reads its Prefs.
            Init();
        }

        private void Init()
        {
            // define events for all of the Command responses
            _sess.OnReceivedTransaction += new EventHandler<TxnEventArgs>(OnReceivedTransaction);

            // load the internal Controller targets
            Int32 loadedCount;
            // Each load call overwrites loadedCount, and the count is not read here.
            _targCatalog.LoadTargetsInAssembly(System.Reflection.Assembly.GetExecutingAssembly(), out loadedCount);

            // load up the public interface assembly as well
            Type iFace = typeof(IClrController);
            if (iFace != null)
                _targCatalog.LoadTargetsInAssembly(iFace.Assembly, out loadedCount);

            // Records how many targets came from the two built-in assemblies before any plug-in or
            // listed DLL loads run. If the first two loads yield 5 targets, EmbeddedMark is 5 no
            // matter how many plug-ins follow.
            _targCatalog.EmbeddedMark = _targCatalog.LoadedTargets.Length;

            // load any plug-ins for targets
            _targCatalog.LoadLocalTargets(_sess.Prefs.DiscoverableTargetsPlugInDllMask);

            // load any explicit targets
            foreach (String t in _sess.Prefs.Targets_DllLoadList)
            {
                // Each path in the preference list is loaded in list order, after the plug-in mask
                // scan.
                _targCatalog.LoadTargetsInAssembly(t, out loadedCount);
            }
        }

        #region IClrController Members

        public ITargetCatalog TargetCatalog
        {
            get { return _targCatalog; }
        }

        /// <summary>
        /// Subscriptions go onto the private delegate _getFocusStage. Each event below follows the
        /// same pattern with its own backing delegate.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnFocusStage
        {
            add { _getFocusStage += value; }
            remove { _getFocusStage -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnVersion>> OnVersion
        {
            add { _getVersion += value; }
            remove { _getVersion -= value; }
        }

        /// <summary>
        /// Handlers for this event are kept on _matchTempResult.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>> OnSetAmplifier
        {
            add { _matchTempResult += value; }
            remove { _matchTempResult -= value; }
        }

        public event EventHandler<SNREventArgs> OnSNRUpdate
        {
            add { _clrsnr += value; }
            remove { _clrsnr -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSRUpdate
        {
            add { _generateSRUpdate += value; }
            remove { _generateSRUpdate -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSR
        {
            add { _generateSR += value; }
            remove { _generateSR -= value; }
        }

        public event EventHandler<ClrEventArgs> OnMotionParam
        {
            add { _motionParam += value; }
            remove { _motionParam -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionData>> OnMotionData
        {
            add { _getMotionDataRes += value; }
            remove { _getMotionDataRes -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>> OnMotionFile
        {
            add { _loadMotionFileSpecRes += value; }
            remove { _loadMotionFileSpecRes -= value; }
        }

        /// <summary>
        /// Handlers for this event are kept on _fullBallFlagEnabled.
        /// </summary>
        public event EventHandler<ClrEventArgs> OnAFWarningUpdate
        {
            add { _fullBallFlagEnabled += value; }
            remove { _fullBallFlagEnabled -= value; }
        }

        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionControlVersion>> OnMotionControlVersion
        {
            add { _getMotionControlVersionRes += value; }
            remove { _getMotionControlVersionRes -= value; }
        }

        /// <summary>
        /// Handlers for this event are kept on _autoFocusLimitExceeded.
        /// </summary>
        public event EventHandler<ClrEventArgs> OnAFLimitsWarningUpdate
        {
            add { _autoFocusLimitExceeded += value; }
            remove { _autoFocusLimitExceeded -= value; }
        }

        public event EventHandler<GeneralNotificationArgs> OnGeneralNotification
        {
            add { _generalNotification += value; }
            remove { _generalNotification -= value; }
        }

        /// <summary>
        /// Returns the same session object that Init subscribed to and read preferences from.
        /// </summary>
        public ISession Session
        {
            get { return _sess; }
        }
        #endregion

    }
}
