namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels
{
    /// <summary>
    /// Contains information about the AutoMeasure data which has been changed,
    /// passed as a message to interested parties using an instance of the
    /// <see cref="CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger"/> class.
    /// </summary>
    public class AutoMeasureDataChangedMessage
    {
        /// <summary>
        /// The change type is inferred from Target alone: a non-null target means DataAdded, a null
        /// target means DataCleared, whatever is passed as the result.
        /// </summary>
        internal AutoMeasureDataChangedMessage(AutoMeasureTargetViewModel t = null, object p = null)
        {
            this.Target = t;
            this.Result = p;
            this.Change = ((this.Target == null) ? ChangeType.DataCleared : ChangeType.DataAdded);
        }

        /// <summary>
        /// Use this overload for DataLoaded and TargetRenamed, which the other constructor never
        /// produces.
        /// </summary>
        internal AutoMeasureDataChangedMessage(ChangeType type, AutoMeasureTargetViewModel t = null, object p = null)
        {
            this.Change = type;
            this.Target = t;
            this.Result = p;
        }

        /// <summary>
        /// Enum describing type of AutoMeasure data change.
        /// </summary>
        internal enum ChangeType
        {
            /// <summary>
            /// Numbering starts at 1, so a default ChangeType of 0 matches no named member.
            /// </summary>
            DataAdded = 1,
            DataCleared = 2,
            DataLoaded = 3,
            TargetRenamed = 4,
        }

        /// <summary>
        /// Type of AutoMeasure data change.
        /// </summary>
        internal ChangeType Change { get; }

        /// <summary>
        /// Reference to the AutoMeasureTargetViewModel being added or removed.
        /// </summary>
        internal AutoMeasureTargetViewModel Target { get; }

        /// <summary>
        /// Reference to the result being added or removed.
        /// </summary>
        internal object Result { get; }
    }
}
