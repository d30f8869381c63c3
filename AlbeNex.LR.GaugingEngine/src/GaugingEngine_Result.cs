using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.API;
namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Base class for all results. See <see cref="Guid">IHasGuid</see>, <see cref="Name">IHasName</see>, <see cref="LockObj">IHasLockObj</see>.
    /// </summary>
    internal abstract class Result : IHasGuid, IHasName, IHasLockObj, IFreezable
    {
        #region Members
        /// <summary>
        /// Used when name is null
        /// </summary>
        static protected readonly string DefaultName = "<Unnamed>";
        #endregion
        /// <summary>
        /// The constructor sets Success to null, overriding the field initializer of true, so every
        /// new result starts undetermined until SetSuccess or SetError is called.
        /// </summary>
        protected Result(Result parent)
        {
            LockObj = new object();
            Success = null;
            Parent = parent;
        }

        #region IHasName
        private string _name;
        /// <summary>
        /// Gets or sets the name of the ResultsBase instance.
        /// </summary>
        public virtual String Name
        {
            get
            {
                lock (LockObj)
                {
                    // A null name is never returned; readers get DefaultName instead, and derived
                    // Name overrides compare against it to detect an unset name.
                    return _name != null ? _name : DefaultName;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _name = value;
                }
            }
        }
        #endregion

        #region Parent and Children
        private Result _parent;
        /// <summary>
        /// Result that contains this result or null if not contained in another ResultsBase. Also see <see cref="Children">Children</see>.
        /// </summary>
        public Result Parent
        {
            get
            {
                lock (LockObj)
                {
                    return _parent;
                }
            }
            set
            {
                // This check runs before the lock is taken, unlike most setters here; the frozen
                // flag itself is still read under the lock by IsFrozen.
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _parent = value;
                }
            }
        }

        /// <summary>
        /// Enumeration of all owned results. Also see <see cref="Parent">Parent</see>.
        /// </summary>
        public abstract IEnumerable<Result> Children { get; }
        #endregion

        #region IHasGuid
        Guid _guid;
        /// <summary>
        /// Guaranteed to be a unique GUID for the results object. This is tied to the measurement that produced it.
        /// </summary>
        [JsonIgnore]
        public Guid Guid
        {
            get
            {
                lock (LockObj)
                {
                    return _guid;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _guid = value;
                }
            }
        }
        #endregion

        #region Success and Error

        bool? _success = true;
        
        /// <summary>
        /// Gets or sets the relative success of the measurement. This can manually be overriden in derived classes. In general
        /// this allows propogation of child success states up from low level children (such as point results) all the way up
        /// to the measurement plan level. A low level child, such as a point result, is not successful if a derived class sets 
        /// the <see cref="Success">Success</see> value to false and provides an <see cref="ErrorMessage">ErrorMessage</see> explaining the failure.
        /// null = No success determination has been made, true = result was successful, false = result is unsuccessful.
        /// </summary>
        public bool? Success 
        {
            get
            {
                lock (LockObj)
                {
                    return _success;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _success = value;
                }
            }
        }

        /// <summary>
        /// Default success setting - can be called by derived classes to manually set the success state.
        /// </summary>
        /// <exception cref="System.Exception">If the result has already been marked as having an error state</exception>
        public void SetSuccess()
        {
            lock (LockObj)
            {
                ThrowIfFrozen();
                // check if already has been marked with an error. A later call to SetError will replace the error message so no exception is necessary in that case
                if (Success == false)
                {
                    // Once a result has failed it cannot later be marked successful, but SetError
                    // may still replace the message.
                    throw ExceptionHelper.Log(new Exception("This result has already been determined to be unsuccessful. Success state cannot be changed"));
                }
                Success = true;
                // Success propagates upward only when every sibling, including this result, is
                // exactly true. A sibling that is still null or false stops the climb. The
                // parent's SetSuccess then repeats the same check one level higher.
                if (Parent != null)
                {
                    bool allChildrenSuccess = true;
                    foreach (var child in Parent.Children)
                    {
                        // A result with no children is never reached here, because only a parent's
                        // Children are checked. An empty Children list would leave
                        // allChildrenSuccess true.
                        allChildrenSuccess &= (child.Success == true);
                    }
                    if (allChildrenSuccess == true)
                    {
                        // If the parent has already failed, this call throws because of the
                        // Success == false check, so one successful child set can raise an
                        // exception from a failed parent.
                        Parent.SetSuccess();
                    }
                }
            }
        }

        /// <summary>
        /// Default error setting - can be called by derived classes to manually set the success state to false
        /// </summary>
        /// <param name="msg">Error message to log for the result</param>
        /// <param name="bubble">propogate error message up to parent results. True by default, can be set to false to keep error local to this result, but that is not recommended.</param>
        /// <param name="replace">If an error message is already boxed up, whether or not to replace it with the current message</param>
        /// <exception cref="System.Exception">If the result has already been marked as having a success state</exception>
        public void SetError(string msg, bool bubble = true, bool replace = true)
        {
            lock (LockObj)
            {
                ThrowIfFrozen();
                // check if already has been marked with an error
                if (Success == true)
                {
                    // SetError on an already successful result always throws, so a parent marked
                    // successful cannot later receive a bubbled error.
                    throw ExceptionHelper.Log(new Exception("This result has already been determined to be successful. Success state cannot be changed"));
                }
                // With replace false, the first error message is kept and no bubbling happens.
                if (!replace && Success == false)
                {
                    return;
                }
                Success = false;
                ErrorMessage = msg;
                if (bubble && Parent != null)
                {
                    // The parent is called with bubble false, so the error reaches only the
                    // immediate parent. A plan result therefore does not receive a target's error
                    // through a pose's SetError. The parent call uses replace true, so the newest
                    // child message overwrites the parent's message.
                    Parent.SetError(msg, false, true); // subsequent bubble calls up after this one shouldn't bubble, thus the 'false'
                }
            }
        }

        private string _errorMessage;
        /// <summary>
        /// Gets or sets the message that explains the failure reason if <see cref="Success">Success</see> returns false.
        /// </summary>
        public string ErrorMessage 
        {
            get
            {
                lock (LockObj)
                {
                    return _errorMessage;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _errorMessage = value;
                }
            }
        }
        #endregion

        #region IHasLockObj
        /// <summary>
        /// LockObj for thread synchronization
        /// </summary>
        [JsonIgnore]
        public object LockObj { get; private set; }
        #endregion

        #region Log
        private ObservableFreezableCollection<ResultLogEntry> _log = new ObservableFreezableCollection<ResultLogEntry>();
        /// <summary>
        /// Log of all events that occurred related to measurement result
        /// </summary>
        public IEnumerable<ResultLogEntry> LogEntries
        {
            get
            {
                lock (LockObj)
                {
                    // A frozen log can no longer change, so the live collection is returned.
                    // Otherwise a snapshot copy is returned so callers can enumerate it while
                    // entries are being appended.
                    if (IsFrozen)
                    {
                        return _log;
                    }
                    else
                    {
                        List<ResultLogEntry> logEntries = new List<ResultLogEntry>();
                        logEntries.AddRange(_log);
                        return logEntries;
                    }
                }
            }
            protected set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _log.Clear();
                    if (value != null)
                    {
                        foreach(var r in value)
                        {
                            _log.Add(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a message to <see cref="LogEntries">the log</see>. Also writes to <see cref="GaugingLogger">GaugingLogger</see>.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="severity">Severity of the message</param>
        /// <param name="ex">Optional exception to convert to a string and concatenate on the message</param>
        virtual public void AppendLog(string message, ResultLogSeverity severity = ResultLogSeverity.Info, Exception ex = null, DateTime time = default(DateTime), string pose = "", string lr = "")
        {
            // default(DateTime) stands for "no time given", so an entry can never record a time
            // equal to DateTime.MinValue.
            if (time == default(DateTime))
            {
                time = DateTime.Now;
            }
            if (ex == null)
            {
                // The external logger is called outside LockObj, so the order of lines in
                // GaugingLogger and in _log may differ under concurrency.
                GaugingLogger.GELog(severity, pose, lr, message);
            }
            else
            {
                GaugingLogger.Log(severity, pose, lr, message);                
            }
            // AppendLog does not call ThrowIfFrozen; any rejection after freezing depends on the
            // frozen state of _log itself.
            lock (LockObj)
            {
                _log.Add(new ResultLogEntry(message, severity, time, ex, pose, lr));
            }
        }
        #endregion

        #region IFreezable
        private bool _isFrozen;
        /// <summary>
        /// Returns whether or not this object has been frozen and is unchangeable
        /// </summary>
        [JsonIgnore]
        public bool IsFrozen
        {
            get
            {
                lock (LockObj)
                {
                    return _isFrozen;
                }
            }
        }

        /// <summary>
        /// Freeze - This should be called once a Pose is complete. Can be frozen earlier, but never unfrozen. Calls on all owned results.
        /// </summary>
        public virtual void Freeze()
        {
            lock (LockObj)
            {
                // Children are frozen before this object, so a frozen parent never has an unfrozen
                // child. Children's own locks are taken while this lock is held.
                foreach(var child in Children)
                {
                    child.Freeze();
                }
                // There is no unfreeze path; once set, every setter that calls ThrowIfFrozen
                // throws FrozenObjectException.
                _isFrozen = true;
            }
        }

        /// <summary>
        /// Convenience method to throw frozen object exception if object is frozen when a property is set
        /// </summary>
        protected void ThrowIfFrozen()
        {
            if (IsFrozen)
            {
                throw ExceptionHelper.Log(new FrozenObjectException());
            }
        }
        #endregion
    }

    /// <summary>
    /// Log entry information, used in logging for <see cref="Result">Result</see>
    /// </summary>
    internal class ResultLogEntry
    {
        /// <summary>
        /// Constructs a <see cref="ResultLogEntry">ResultLogEntry</see>
        /// </summary>
        /// <param name="message">Message in the entry</param>
        /// <param name="severity">Severity of the message</param>
        /// <param name="time">Time at which the information was logged</param>
        /// <param name="ex">Associated exception to info, if any</param>
        public ResultLogEntry(string message, ResultLogSeverity severity = ResultLogSeverity.Info, DateTime time = default(DateTime), Exception ex = null, string pose = null, string lr = null)
        {
            Time = time;
            Severity = severity;
            Message = message;
            Exception = ex;
            Pose = pose;
            LR = lr;
        }

        /// <summary>
        /// Time at which the information was logged
        /// </summary>
        public DateTime Time { get; private set; }
        /// <summary>
        /// Severity of the message
        /// </summary>
        public ResultLogSeverity Severity { get; private set; }
        /// <summary>
        /// Message in the entry
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Associated exception to info, if any
        /// </summary>
        public Exception Exception { get; private set; }
        public string Pose { get; private set; }
        public string LR { get; private set; }
    }
}
