using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Common
{
  /// <summary>
  /// A List that raises events when items are added, removed or cleared. The members are hidden
  /// with "new", so calls made through a List&lt;T&gt; or interface reference raise no events.
  /// </summary>
  internal class MList<T> : List<T>
  {
    #region Delegates

    public delegate void ListItemIndexCallback(T item, int nIndex);
    public delegate void ListItemCallback(T item);
    public delegate void ListClearedCallback();

    #endregion

    #region Methods

    /// <summary>
    /// Add an item to the list
    /// </summary>
    /// <param name="item">The item to add</param>
    public new void Add(T item)
    {
      base.Add(item);
      if (OnItemAdded != null)
      {
        // The event fires after the item is stored, so handlers already see it in the list.
        OnItemAdded(item, Count - 1);
      }
    }

    /// <summary>
    /// Add a range of items to the list
    /// </summary>
    /// <param name="collection"></param>
    public new void AddRange(IEnumerable<T> collection)
    {
      int nCurCount = Count;
      collection = new List<T>(collection);
      base.AddRange(collection);

      if (OnItemAdded != null)
      {
        // The collection was copied before adding, so the same items are reported that were added.
        foreach (T item in collection)
        {
          OnItemAdded(item, nCurCount++);
        }
      }
    }

    /// <summary>
    /// Clear all the items in the list
    /// </summary>
    public new void Clear()
    {
      base.Clear();
      if (OnListCleared != null)
      {
        // Clear gives no per-item removal events. Handlers only learn that the list is now empty.
        OnListCleared();
      }
    }

    /// <summary>
    /// Insert an item into the list
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    public new void Insert(int index, T item)
    {
      base.Insert(index, item);
      if (OnItemAdded != null)
      {
        OnItemAdded(item, index);
      }
    }

    /// <summary>
    /// Insert a range of items into the list at the specified index
    /// </summary>
    /// <param name="index"></param>
    /// <param name="collection"></param>
    public new void InsertRange(int index, IEnumerable<T> collection)
    {
      collection = new List<T>(collection);
      base.InsertRange(index, collection);
      if (OnItemAdded != null)
      {
        foreach (T item in collection)
        {
          OnItemAdded(item, index++);
        }
      }
    }

    /// <summary>
    /// Remove an item from the list
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public new bool Remove(T item)
    {
      bool bResult = base.Remove(item);
      // Only fires when an item was actually removed, and only for the first match.
      if (bResult && OnItemRemoved != null)
      {
        OnItemRemoved(item);
      }
      return bResult;
    }

    /// <summary>
    /// Remove items from the list based on a search function
    /// </summary>
    /// <param name="match"></param>
    /// <returns></returns>
    public new int RemoveAll(Predicate<T> match)
    {
      List<T> arrItemsToRemove = null;
      if (OnItemRemoved != null)
      {
        arrItemsToRemove = new List<T>();
        // The matches are gathered before removal because RemoveAll discards them. The predicate
        // therefore runs twice for each item when a handler is attached.
        foreach (T item in this)
        {
          if (match(item))
          {
            arrItemsToRemove.Add(item);
          }
        }
      }
      int nNumberRemoved = base.RemoveAll(match);
      // If a handler is attached only after the first check, arrItemsToRemove is still null here.
      if (OnItemRemoved != null)
      {
        foreach (T item in arrItemsToRemove)
        {
          OnItemRemoved(item);
        }
      }
      return nNumberRemoved;
    }

    /// <summary>
    /// Remove an item from the list at the specified index
    /// </summary>
    /// <param name="index"></param>
    public new void RemoveAt(int index)
    {
      // The item is read before removal, since the index no longer refers to it afterwards.
      T itemToRemove = this[index];
      base.RemoveAt(index);
      if (OnItemRemoved != null)
      {
        OnItemRemoved(itemToRemove);
      }
    }

    /// <summary>
    /// Remove a range of items from the list
    /// </summary>
    /// <param name="index">The starting index to remove items from</param>
    /// <param name="count">The number of items to remove</param>
    public new void RemoveRange(int index, int count)
    {
      List<T> lstItemsToRemove = null;
      if (OnItemRemoved != null)
      {
        lstItemsToRemove = new List<T>();
        for (int i = 0; i < count; i++)
        {
          lstItemsToRemove.Add(base[i + index]);
        }
      }
      base.RemoveRange(index, count);
      if (OnItemRemoved != null)
      {
        foreach (T item in lstItemsToRemove)
        {
          OnItemRemoved(item);
        }
      }
    }

    #endregion

    #region Events
    public event ListItemIndexCallback OnItemAdded;
    public event ListItemCallback OnItemRemoved;
    public event ListClearedCallback OnListCleared;
    #endregion
  }
}
