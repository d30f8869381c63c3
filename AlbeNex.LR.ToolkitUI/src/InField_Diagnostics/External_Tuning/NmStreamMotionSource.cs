using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Position stream of an NM (G3+) controller: started on Start, each update passed on as the
  /// controller's event arguments, stopped on Stop.
  /// </summary>
  class NmStreamMotionSource : IMotionSource
  {
    public event EventHandler OnMotionSourceUpdate;

    private readonly IClrControllerMV300Internal _controller;

    private readonly MotionSettings _motionSettings;

    private bool _started;

    public NmStreamMotionSource(IClrControllerMV300Internal controller, MotionSettings motionSettings)
    {
      _controller = controller;
      _motionSettings = motionSettings;
    }

    /// <summary>
    /// A stream is never complete by itself; it runs until stopped.
    /// </summary>
    public bool UpdateComplete
    {
      get { return false; }
    }

    public bool Start()
    {
      _controller.OnUpdatePositionStream += OnUpdatePositionStream;
      if (_controller.StartPositionStream() < 0)
      {
        _controller.OnUpdatePositionStream -= OnUpdatePositionStream;
        return false;
      }

      _started = true;
      return true;
    }

    public void Stop()
    {
      _controller.OnUpdatePositionStream -= OnUpdatePositionStream;
      if (_started)
      {
        _started = false;
        _controller.StopPositionStream();
      }
    }

    private void OnUpdatePositionStream(object sender, ClrEventArgsTxn<ITxnClrPositionStream> e)
    {
      if (OnMotionSourceUpdate != null)
      {
        OnMotionSourceUpdate(this, e);
      }
    }
  }
}
