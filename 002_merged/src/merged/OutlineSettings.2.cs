using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace merged
{
/// <summary>
/// Thread-safe list where every operation takes the same lock; enumeration walks a snapshot, so
/// adding or removing while iterating never throws.
/// </summary>
public sealed class OutlineSettings<A> : IEnumerable<A>
{
  private List<A> variableHandle;
  private object syncRoot;

  public OutlineSettings()
  {
    syncRoot = new object();
    variableHandle = new List<A>();
  }

  public int get_ConnectLine()
  {
     var obj = syncRoot;
      bool tookLock = false;
      int result;
      try
      {
        // The ref flag records whether the lock was really taken, so the finally block only exits
        // a monitor this thread holds.
        Monitor.Enter(obj, ref tookLock);
        result = variableHandle.Count;
      }
      finally
      {
        if (tookLock)
        {
          Monitor.Exit(obj);
        }
      }
      return result;
  }

  public void ConnectLine(A a)
  {
     var obj = syncRoot;
    bool tookLock = false;
    try
      {
        Monitor.Enter(obj, ref tookLock);
        variableHandle.Add(a);
      }
    finally
      {
        if (tookLock)
        {
          Monitor.Exit(obj);
        }
      }
  }

  public bool fbk(A a)
  {
     var obj = syncRoot;
    bool tookLock = false;
    bool result;
    try
    {
      Monitor.Enter(obj, ref tookLock);
      // Removes only the first matching item; returns false when the item is absent, and nothing
      // changes.
      result = variableHandle.Remove(a);
    }
    finally
      {
        if (tookLock)
        {
          Monitor.Exit(obj);
        }
      }
    return result;
  }

  public IEnumerator<A> GetEnumerator()
  {
     var obj = syncRoot;
    bool tookLock = false;
    IEnumerator<A> result;
    try
    {
      Monitor.Enter(obj, ref tookLock);
      // ToList copies under the lock; the returned enumerator reads the copy, so later adds or
      // removes don't show up in it.
      result = variableHandle.ToList().GetEnumerator();
    }
    finally
      {
        if (tookLock)
        {
          Monitor.Exit(obj);
        }
      }
    return result;
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }
}
}
