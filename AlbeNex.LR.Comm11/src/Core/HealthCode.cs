using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Comm11.Core
{
    /// <summary>
    /// The code is a 32-bit unsigned integer which combines the type of code and the code value.
    /// +---------------+------------------------------+
    /// | type (1-bit)  |   code (31-bits)             |
    /// +---------------+------------------------------+
    /// type = 1 means it is an error.
    /// type = 0 means it is a warning.
    /// </summary>
    internal class ActiveHealthCodeEventArgs : EventArgs
    {
        private readonly uint _rawCode;
        public readonly string Description;

        public ActiveHealthCodeEventArgs(uint code, string description)
        {
            _rawCode = code;
            Description = description;
        }

        /// <summary>
        /// Masks off the top bit. For example, 0x80000005 gives Code 5 with IsError true, and
        /// 0x00000005 gives Code 5 as a warning.
        /// </summary>
        public int Code => (int)(_rawCode & Int32.MaxValue);
        public bool IsError => (_rawCode >> 31) != 0;
    }

    /// <summary>
    /// Tracks the list of codes that have been reported from various sources. 
    /// Raises events when the health status changes.
    /// </summary>
    internal class HealthStatus
    {
        #region internal events

        /// <summary>
        /// raised when a new code is added to the list of active health codes.
        /// </summary>
        public event EventHandler<ActiveHealthCodeEventArgs> OnHealthCodeAdded;

        /// <summary>
        /// raised when a code is removed from the list of active health codes.
        /// </summary>
        public event EventHandler<ActiveHealthCodeEventArgs> OnHealthCodeRemoved;

        public event EventHandler<EventArgs> OnHealthCodeDescriptionsUpdated;

        #endregion

        #region Private fields
        
        private readonly object _lockObj;

        private readonly ILog _logger = LogManager.GetLogger();

        /// <summary>
        /// The default description to use for any health codes that don't yet have a description.
        /// 
        /// This is the first entry of the <see cref="_healthCodeDescriptions"/> list.
        /// </summary>
        const string DefaultDescription = "Contact Bellerio for support."; 

        /// <summary>
        /// The list of health code descriptions (each code index maps into one of these).
        /// The list is rebuilt each time the descriptions are initialized.
        /// 
        /// This lookup design does make the assumption that the lazer radar firmware doesn't ever change
        /// the description of a given code.
        /// </summary>
        private readonly List<string> _healthCodeDescriptions;

        /// <summary>
        /// A mapping from any possible non-negative health code id to index in the HealthCodeDescriptions array.
        /// This information is set during initialization.
        /// </summary>
        private readonly Dictionary<uint, int> _possibleHealthCodes;      

        /// <summary>
        /// These sets maintain the ids of the current active health codes that came from the LR11 firmware and from the toolkit.
        /// 
        /// Note that our use of SortedSet means the same radar code id can never be added twice.
        /// </summary>
        private readonly SortedSet<uint> _activeCodes;
        private readonly SortedSet<uint> _activeToolkitCodes;

        #endregion

        public HealthStatus()
        {
            _lockObj = new object();
            // Index 0 always holds DefaultDescription, so GetDescription falls back to it for any
            // code with no mapping.
            _healthCodeDescriptions = new List<string> { DefaultDescription };
            _possibleHealthCodes = new Dictionary<uint, int>();
            _activeCodes = new SortedSet<uint>();
            _activeToolkitCodes = new SortedSet<uint>();
        }

        #region Public methods

        /// <summary>
        /// Unknown codes map to index 0, the default text, instead of throwing.
        /// </summary>
        private string GetDescription(uint code) { return _healthCodeDescriptions[_possibleHealthCodes.GetValueOrDefault(code, 0)]; }
        /// <summary>
        /// listing of the current active health codes.
        /// </summary>
        public IEnumerable<ActiveHealthCodeEventArgs> GetActiveCodes()
        {
            lock (_lockObj)
            {
                // Both lists are built under the lock; the concatenation is returned as a
                // snapshot, with toolkit codes first.
                var toolKitContent = (from c in (IEnumerable<uint>)_activeToolkitCodes select new ActiveHealthCodeEventArgs(c, GetDescription(c))).ToList();
                var firmwareContent = (from c in (IEnumerable<uint>)_activeCodes select new ActiveHealthCodeEventArgs(c, GetDescription(c))).ToList();
                return toolKitContent.Concat(firmwareContent);
            }
        }

        /// <summary>
        /// Adds a Toolkit code to the list of active health codes.
        /// Raises an <see cref="OnHealthCodeAdded"/> event if any code is actually added.
        /// </summary>
        /// <returns>true if the code has been added, false if it has already been added</returns>
        public bool AddToolkitCode(ToolkitHealthCode code)
        {
            lock (_lockObj)
            {
                var added = _activeToolkitCodes.Add((uint)code);
                if (!added)
                {
                    // code is already in the list, nothing more to do.
                    return false;
                }

                // log if a Toolkit Health Code is added
                string errorOrWarningType = ((uint)code >> 31) != 0 ? "error" : "warning";
                int toolkitErrorCode = (int)((uint)code & Int32.MaxValue);
                string healthCodeName = Enum.GetName(typeof(ToolkitHealthCode), code);
                _logger.Info($"Toolkit Health code {healthCodeName} ({errorOrWarningType} {toolkitErrorCode})  added to the list of active health codes.");

                // The event is raised while _lockObj is held, so handlers must not block on
                // another thread that uses this instance.
                OnHealthCodeAdded?.Invoke(this, new ActiveHealthCodeEventArgs((uint)code, GetDescription((uint)code)));
                return true;
            }
        }

        /// <summary>
        /// Removes a Toolkit code from the list of active health codes.
        /// Raises an <see cref="OnHealthCodeRemoved"/> event if any code is actually removed.
        /// </summary>
        /// <returns>true if the code has been removed; false if it was already removed and no event was raised.</returns>
        public bool RemoveToolkitCode(ToolkitHealthCode code)
        {
            lock (_lockObj)
            {
                var removed = _activeToolkitCodes.Remove((uint)code);
                if (!removed)
                {
                    // code isn't in the list, nothing more to do
                    return false;
                }

                string errorOrWarningType = ((uint)code>> 31) != 0 ? "error" : "warning";
                int toolkitErrorCode = (int)((uint)code & Int32.MaxValue);
                string healthCodeName = Enum.GetName(typeof(ToolkitHealthCode), code);
                _logger.Info($"Toolkit Health code {healthCodeName} ({errorOrWarningType} {toolkitErrorCode}) removed from the list of active health codes.");

                OnHealthCodeRemoved?.Invoke(this, new ActiveHealthCodeEventArgs((uint)code, GetDescription((uint)code)));
                return true;
            }
        }

        /// <summary>
        /// Removes all toolkit codes from the list of active health codes.
        /// Raises an <see cref="OnHealthCodeRemoved"/> event if any codes are actually removed.
        /// </summary>
        public void ResetToolkitCodes()
        {
            lock (_lockObj)
            {
                while (_activeToolkitCodes.Count > 0)
                {
                    // Removes from the highest value down, so error codes (top bit set) are
                    // reported before warnings.
                    var code = _activeToolkitCodes.Last();
                    _activeToolkitCodes.Remove(code);
                    OnHealthCodeRemoved?.Invoke(this, new ActiveHealthCodeEventArgs(code, GetDescription(code)));
                }
            }
        }
        /// <summary>
        /// Sets the list of active firmware codes; raises events if any new codes have appeared or disappeared.
        /// Call with an empty list to initialize and clean up all the codes.
        /// </summary>
        public void SetFirmwareCodes(HashSet<uint> newCodes)
        {
            lock (_lockObj)
            {
                // Wait for initialization to set health code descriptions, since we can't raise any events without the descriptions.
                if (_healthCodeDescriptions.Count == 0)
                {
                    _logger.Info("Skipping health data update because haven't received list of health code descriptions yet.");
                    return;
                }

                // Both differences are computed before any change, so every removal event is
                // raised before any addition event.
                var disappeared = _activeCodes.Where(code => !newCodes.Contains(code)).ToList();
                var appeared = newCodes.Where(code => !_activeCodes.Contains(code)).ToList();

                foreach (uint code in disappeared)
                {
                    var errorOrWarningType = (code >> 31) != 0 ? "error" : "warning";
                    var bellerioErrorCode = (int)(code & Int32.MaxValue);
                    _logger.Info($"Health code {errorOrWarningType} {bellerioErrorCode} disappeared from the list of active health codes.");
                    _activeCodes.Remove(code);
                    OnHealthCodeRemoved?.Invoke(this, new ActiveHealthCodeEventArgs(code, GetDescription(code)));
                }

                foreach (uint code in appeared)
                {
                    var errorOrWarningType = (code >> 31) != 0 ? "error" : "warning";
                    var bellerioErrorCode = (int)(code & Int32.MaxValue);
                    _logger.Info($"Health code {errorOrWarningType} {bellerioErrorCode} appeared in the list of active health codes.");
                    _activeCodes.Add(code);
                    OnHealthCodeAdded?.Invoke(this, new ActiveHealthCodeEventArgs(code, GetDescription(code)));
                }
            }
        }

        public void ResetFirmwareCodes()
        {
            lock (_lockObj)
            {
                while (_activeCodes.Count > 0)
                {
                    var code = _activeCodes.Last();
                    _activeCodes.Remove(code);
                    OnHealthCodeRemoved?.Invoke(this, new ActiveHealthCodeEventArgs(code, GetDescription(code)));
                }
            }
        }

        /// <summary>
        /// Initialize the list of possible health code descriptions using the specified dictionary.
        /// Can be called any number of times; each call replacing the previous content.
        /// </summary>
        public void Initialize(Dictionary<uint, string> healthCodeDescriptions)
        {
            lock (_lockObj)
            {
                // Keeps only index 0, so indexes held by older mappings are rebuilt rather than
                // left stale.
                _healthCodeDescriptions.RemoveRange(1, _healthCodeDescriptions.Count - 1);
                _possibleHealthCodes.Clear();

                // Identical description strings share one list slot, which keeps the list at one
                // entry per unique text.
                var strToIndex = new Dictionary<string, int>();

                // This adds a second copy of the default text at index 1; firmware indexes
                // therefore start at 2.
                _healthCodeDescriptions.Add(DefaultDescription);

                foreach (var (code, descr) in healthCodeDescriptions)
                {
                    int index;
                    if (!strToIndex.TryGetValue(descr, out index))
                    {
                        _healthCodeDescriptions.Add(descr);
                        index = _healthCodeDescriptions.Count - 1;
                        strToIndex.Add(descr, index);
                    }
                    // Dictionary.Add throws if a code appears twice; codes from the input
                    // dictionary are unique among themselves.
                    _possibleHealthCodes.Add(code, index);
                }

                // Toolkit strings are deduplicated separately from firmware ones, so matching text
                // from both sources gets two slots.
                strToIndex.Clear();
                foreach (var code in Enum.GetValues<ToolkitHealthCode>())
                {
                    var toolkitHealthCodeString = code.Description();
                    int index;
                    if (!strToIndex.TryGetValue(toolkitHealthCodeString, out index))
                    {
                        _healthCodeDescriptions.Add(toolkitHealthCodeString);
                        index = _healthCodeDescriptions.Count - 1;
                        strToIndex.Add(toolkitHealthCodeString, index);
                    }
                    // Throws ArgumentException if a toolkit code value also appears among the
                    // firmware codes.
                    _possibleHealthCodes.Add((uint)code, index);
                }

                // The reported count includes the default entries, so it exceeds the number of
                // distinct texts supplied.
                _logger.Info($"Read {_possibleHealthCodes.Count} health codes having {_healthCodeDescriptions.Count} unique descriptions");

                OnHealthCodeDescriptionsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
