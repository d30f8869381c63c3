/*
 * Builds a public header from a communication-layer header by copying its identity, date, user,
 * robot frame and confidence, and stores the backsight flag as a boolean under its enum name in
 * the metadata dictionary.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.API
{
  public class MCMHeader
  {
    private Dictionary<string, object> _metadata = new Dictionary<string, object>();
    public MCMHeader()
    {}
    internal MCMHeader(AlbeNex.LR.Comm.MCMHeader from)
    {
      // A null source yields zero id, empty strings, minimum date, a 16-element zero frame and
      // false backsight.
      if (from == null)
      {
        this.Id = 0;
        this.Name = "";
        this.Date = DateTime.MinValue;
        this.User = "";
        this.RobotFrame = new double[16];
        this.Confidence = 0.0;
        this.Metadata.Add(MCMFlags.Backsight.ToString(), false);
      }
      else
      {
        this.Id = from.Id;
        this.Name = from.Name;
        this.Date = from.Date;
        this.User = from.User;
        // A null source frame leaves RobotFrame null.
        if (from.RobotFrame != null)
        {
          // A fresh array keeps later edits to the source frame out of this header.
          this.RobotFrame = new double[from.RobotFrame.Length];
          Array.Copy(from.RobotFrame, 0, this.RobotFrame, 0, from.RobotFrame.Length);
        }
        this.Confidence = from.Confidence;
        this.Metadata.Add(MCMFlags.Backsight.ToString(), (from.Flags.HasFlag(MCMFlags.Backsight)));
      }
    }
    public long Id { get; set; }
    public string Name { get; set; }
    public DateTime Date { get; set; }
    public string User { get; set; }
    public double[] RobotFrame { get; set; }
    public double Confidence { get; set; }
    public Dictionary<string, object> Metadata { get { return _metadata; } }
  }
}
