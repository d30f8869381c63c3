using AlbeNex.LR.Controller.Actions;
using System;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
    /// <summary>
    /// Interface to a high level operation that the tracker may execute such as scanning a hole for results.
    /// Note that the interface does not specify the public constructor to use to create the target instance.
    /// Controller implementations might use IActionFactory to create the action but it is not required.
    /// Whereas an IAction is designed to be serialized and stored and persistent in a cross-concept usable
    /// way the ITarget is not portable in this way. 
    /// 
    /// To determine the class name to instantiate for creating the target (say if a import-config file sets it)
    /// then instantiate the target class through reflection using the class name returned from 
    /// ITargetDescriptor.TargetType.cs
    /// 
    /// Can have necessary settings that are named to invoke execution. 
    /// </summary>
    internal interface ITarget
    {
        /// <summary>
        /// Gets the target descriptor.
        /// </summary>
        /// <value>The target descriptor.</value>
        ITargetDescriptor TargetDescriptor { get; }

        /// <summary>
        /// Begins the execution. An event is fired when done.
        /// </summary>
        /// <param name="controller">a reference to the controller that will execute the action</param>
        void BeginExecute(IClrController controller);

        /// <summary>
        /// Cancels the execution.
        /// </summary>
        void CancelExecution();

        /// <summary>
        /// Gets a value indicating whether this instance is executing.
        /// </summary>
        /// <value><c>true</c> if this instance is executing; otherwise, <c>false</c>.</value>
        bool IsExecuting { get; }

        /// <summary>
        /// Resets for re-execution
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets or sets the input geometry.
        /// </summary>
        /// <value>The input geometry.</value>
        TargetInputGeometry InputGeometry { get; set; }

        /// <summary>
        /// Sets the setting value.
        /// </summary>
        /// <param name="strName">Name.</param>
        /// <param name="value">Value.</param>
        void SetSettingValue(string strName, object value);

        /// <summary>
        /// Gets the setting value
        /// </summary>
        /// <param name="strName">Name of the setting</param>
        /// <returns>The status value</returns>
        object GetSettingValue(string strName);

        /// <summary>
        /// Occurs when [on target status].
        /// </summary>
        event EventHandler<TargetStatusEventArgs> OnTargetStatus;
        /// <summary>
        /// Occurs when [on target progress].
        /// </summary>
        event EventHandler<TargetOutputGeometry> OnTargetProgress;
        /// <summary>
        /// Occurs when [on target finished].
        /// </summary>
        event EventHandler<TargetOutputGeometry> OnTargetFinished;
    }

}
