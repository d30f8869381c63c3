using System;
using System.Collections.Generic;
using System.Drawing;

// This file holds the interface contracts for any target implementation

namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// Base interface contract for a target.  Add trackable targets as new target types.
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// Gets target descriptor (information about the target)
        /// </summary>
        ITargetDescriptor TargetDescriptor { get; }

        /// <summary>
        /// Starts target execution on a different thread if the target is not already executing.
        /// Block until the target is done executing (and any events for the target are sent).  
        /// </summary>
        /// <exception cref="TargetAlreadyExecutingException">Throws TargetAlreadyExecutingException if 
        /// the target is already executing.  It will not run again.
        /// </exception>
        /// <param name="controller">the LR controller to use while executing</param>
        void BeginExecute(LRController controller);

        /// <summary>
        /// Cancels any target execution and shutdown in progress
        /// </summary>
        void CancelExecution();

        /// <summary>
        /// gets whether or not this target is executing
        /// </summary>
        bool IsExecuting { get; }

        /// <summary>
        /// Resets the task to the initial version as if it was never hit (as if you had instantiated a new task).
        /// Reset will not touch the currently recorded InputGeometries but will reset the rest
        /// </summary>
        /// <exception cref="TargetAlreadyExecutingException">Throws TargetAlreadyExecutingException if 
        /// the target is already executing. You cannot reset an executing target.
        /// </exception>
        void Reset();

        /// <summary>
        /// The StatusList of targets recorded for this target.
        /// Get and Set will notify listeners that the inputs have changed.  That is, after the user sets InputGeometry
        /// (by picking targets with the API_Pick command or a new target), the Set will notify the state engine 
        /// that a target has been hit.
        /// Set will give the target a new set of inputs and recompute any internal values in the target.
        /// Set may throw a TargetExecutionException if the new inputs are unsatisfactory in some way.
        /// Set must throw a TargetExecutionException if the struct elements in the new 
        ///   InputGeometry don't match the ICHangeTargetInputGeometry type declared before
        ///   the target was ran.
        /// ICHangeTargetInputGeometry will throw TargetAlreadyExecutingException if the target is running.
        /// </summary>
        IInputGeometry InputGeometry { get; set; }

        /// <summary>
        /// Allows a target to specify settings it supports.  For each TargetSettingDescriptor in the
        /// InputSettingsDescriptor of the targetDescriptor, the target should have a setter that can
        /// accept the named setting of the particular type.  When this method is called with a strName
        /// contained in the target's InputSettingsDescriptors, the target should set the value to this
        /// setting.  The best way to handle this implementation is have each public setting call a private
        /// implementation that takes type safe parameters directly.  SetSettingValue may throw if unsatisfactory
        /// inputs are found.  It must throw an Execution Exception if a setting name is found that don't
        /// match the InputSettingsDescriptors.
        /// </summary>
        /// <param name="strName">The name of the setting to set</param>
        /// <param name="value">The value, which will be cast into the appropriate type</param>
        void SetSettingValue(string strName, object value);

        /// <summary>
        /// Allows a target to specify settings it supports.  For each TargetSettingDescriptor in the
        /// InputSettingsDescriptor of the targetDescriptor, the target should have a getter that can
        /// retrieve the named setting of the particular type.  When this method is called with a strName
        /// contained in the target's InputSettingsDescriptors, the target should return the value to this
        /// setting.  GetSettingValue may throw if unsatisfactory
        /// inputs are found.  It must throw an Execution Exception if a setting name is found that don't
        /// match the InputSettingsDescriptors.
        /// </summary>
        /// <param name="strName">the setting to get</param>
        /// <returns>the value of the setting as a type-agnostic boxed object (cast it to your real type)</returns>
        object GetSettingValue(string strName);

        /// <summary>
        /// Event triggered when the status of the target changes based on a user setting.  For instance, the target may send a 
        /// string hinting at the settings the user should change to produce a different target output.
        /// </summary>
        event EventHandler<LRTargetStatusEventArgs> OnTargetStatus;

        /// <summary>
        /// Event triggered when ICLRTarget progress events are received.  May not trigger, depending on the 
        /// ICLRTarget
        /// </summary>
        event EventHandler<LRTargetOutputEventArgs> OnTargetProgress;

        /// <summary>
        /// Event triggered when ICLRTarget finishedEvents is received.  May not trigger, depending on the 
        /// ICLRTarget
        /// </summary>
        event EventHandler<LRTargetOutputEventArgs> OnTargetFinished;
    }

    /// <summary>
    /// Interface that represents the base of a target descriptor with information about the target. 
    /// </summary>
    public interface ITargetDescriptor
    {
        /// <summary>
        /// The name of the target (in US English)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The localized name of the target, based on the current UICulture of the system at the time 
        /// that the descriptor is instantiated
        /// </summary>
        string LocalizedName { get; }

        /// <summary>
        /// The description of the target (in US English)
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the major, minor, and build version numbers of the target.
        /// For LRA targets, should be equal to LRAVersion (major, minor, and build). Revision should be 0.
        /// </summary>
        int[] Version { get; }

        /// <summary>
        /// The directory location of the target DLL that the descriptor was loaded from
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the type of the ICLRTarget that will be instantiated by the CreateNewTargetInstance() method
        /// </summary>
        System.Type TargetType { get; }

        /// <summary>
        /// Gets the supported input geometry types of this target type.  Each entry in the enumeration is one possible
        /// InputGeometry that this target is willing to accept.  Only one InputGeometry will ever be input at a time
        /// </summary>
        IEnumerable<System.Type> InputGeometryType { get; }

        /// <summary>
        /// The IOutputGeometry that a target gives when it's done.  there should be a sane 
        /// default to these outputs (NaN function - whatever makes sense for your target.
        /// </summary>
        IEnumerable<System.Type> OutputGeometryType { get; }

        /// <summary>
        /// Enumeration of the basic settings for a target. (name, description, default value)
        /// </summary>
        IEnumerable<TargetSettingDescriptor> Settings { get; }

        /// <summary>
        /// Creates a new instance of the target
        /// </summary>
        /// <returns>New target instance</returns>
        ITarget CreateNewTargetInstance();

        /// <summary>
        /// Gets the icon for display in the target selection dialog
        /// </summary>
        Icon TargetIcon { get; }
    }
}
