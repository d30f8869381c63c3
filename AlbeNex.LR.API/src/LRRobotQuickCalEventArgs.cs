using System;
using Lrc6 = AlbeNex.LR.Controller6;

namespace AlbeNex.LR.API
{
  /// <seealso cref="System.EventArgs" />
  internal class LRRobotQuickCalEventArgs : EventArgs
  {
    #region Public Properties

    /// <summary>
    /// Gets a value indicating whether this <see cref="LRRobotQuickCalEventArgs"/> is success.
    /// </summary>
    /// <value>
    ///   <c>true</c> if success; otherwise, <c>false</c>.
    /// </value>
    public bool Success { get; set; } = true;
    /// <summary>
    /// Gets the message.
    /// </summary>
    /// <value>
    /// The message.
    /// </value>
    public string Message { get; set; }
    /// <summary>
    /// Gets the view.
    /// </summary>
    /// <value>
    /// The view.
    /// </value>
    public int View { get; set; } = -1;
    /// <summary>
    /// Gets the target.
    /// </summary>
    /// <value>
    /// The target.
    /// </value>
    public int Target { get; set; } = -1;
    /// <summary>
    /// Gets a value indicating whether this <see cref="LRRobotQuickCalEventArgs"/> is backsight.
    /// </summary>
    /// <value>
    ///   <c>true</c> if back; otherwise, <c>false</c>.
    /// </value>
    public bool BackSight { get; set; }
    /// <summary>
    /// Gets the percent complete.
    /// </summary>
    /// <value>
    /// The percent complete.
    /// </value>
    public int PercentComplete { get; set; }
    /// <summary>
    /// Gets a value indicating whether this <see cref="LRRobotQuickCalEventArgs"/> is complete.
    /// </summary>
    /// <value>
    ///   <c>true</c> if complete; otherwise, <c>false</c>.
    /// </value>
    public bool ViewComplete { get; set; }

    #endregion Public Properties

    /// <summary>
    /// Initializes a new instance of the <see cref="LRRobotQuickCalEventArgs"/> class.
    /// </summary>
    /// <param name="args">The arguments.</param>
    internal LRRobotQuickCalEventArgs(Lrc6.RobotQuickCal.RobotQuickCalEventArgs args)
    {
      // Copies every field from the controller event so subscribers never hold a reference to the
      // controller's own args object.
      this.Success = args.Success;
      this.Message = args.Message;
      // View and Target start at -1 when no controller args are used; this copy replaces those
      // defaults with the controller's values.
      this.View = args.View;
      this.Target = args.Target;
      this.BackSight = args.BackSight;
      this.PercentComplete = args.PercentComplete;
      // ViewComplete marks the end of one view, while PercentComplete tracks the whole
      // calibration; both are copied separately because one can change without the other.
      this.ViewComplete = args.ViewComplete;
    }
  }
}
