/*
 * Carries the outcome of a ControlParameterAccess operation to its OnAvailable subscribers. Each
 * constructor sets the success flag and at most one of the exception or the file path.
 */
namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
  using System;

  internal class ControlParameterAccesssArgs : EventArgs
  {
    #region Public Properties

    public bool Success
    {
      get { return _success; }
      set { _success = value; }
    }

    public Exception Ex
    {
      get { return _ex; }
      set { _ex = value; }
    }

    public String File
    {
      set { _file = value; }
      get { return _file; }
    }

    #endregion


    #region Public Constructors

    public ControlParameterAccesssArgs(bool success)
    {
      _success = success;
    }

    public ControlParameterAccesssArgs(bool success, Exception ex)
    {
      _success = success;
      _ex = ex;
    }

    public ControlParameterAccesssArgs(bool success, string file)
    {
      _success = success;
      _file = file;
    }

    #endregion


    #region Private Fields

    private bool _success;
    private Exception _ex;
    /// <summary>
    /// Starts empty, so File is only null if null is passed to the file constructor.
    /// </summary>
    private string _file = String.Empty;

    #endregion
  }
}
