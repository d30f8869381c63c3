/*
 * Keeps SolvingParameter objects in a CollectionBase list, with typed add, remove and search
 * methods and indexers that cast entries back to SolvingParameter.
 */
using System;
using System.Collections;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core6
{
  class SolvingParameterCollection : CollectionBase
  {
    public void Remove(SolvingParameter sp)
    {
      List.Remove(sp);
    }
    public int IndexOf(SolvingParameter sp)
    {
      return List.IndexOf(sp);
    }
    public bool Contains(SolvingParameter sp)
    {
      return List.Contains(sp);
    }
    public SolvingParameter this[string name]
    {
      get
      {
        SolvingParameter sp = null;
        // Compares each entry's ToString() with name in list order and returns the first match, or
        // null when nothing matches or the list is empty.
        foreach (SolvingParameter loop in this)
        {
          if (loop.ToString() == name)
          {
            sp = loop;
            break;
          }
        }
        return sp;
      }
    }

    public SolvingParameter this[int index]
    {
      // An index outside the list throws from the underlying list.
      get { return (SolvingParameter)List[index]; }
    }

    public SolvingParameter this[int index, string paramName]
    {
      get { return (SolvingParameter)List[index]; }
    }

    public void Add(SolvingParameter param)
    {
      List.Add(param);
    }
  }
}
