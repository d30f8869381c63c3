/*
 * A plain Exception subtype that can be caught by its type; the parameterless constructor supplies
 * the message "UserCancelled".
 */
using System;

namespace AlbeNex.LR.Common
{
  internal class MUserCancelledException : Exception
  {
    public MUserCancelledException() : base("UserCancelled")
    {}

    public MUserCancelledException(string msg) : base(msg)
    {}
  }
}
