using System.Collections.Generic;

/// <summary>
/// Recycles List instances so that temporary lists do not allocate each time; pooled lists are kept
/// until reused and never trimmed.
/// </summary>
public  class GenericListPool<T> {
    /// <summary>
    /// Cache lists to avoid recreating new ones.
    /// </summary>
    /// <value>The list cache.</value>
    protected List<List<T>> lists = new List<List<T>>();
    
    ///<summary>
    ///get a list from cache if possible
    ///note: you must still call Clear() on resultant list if you are reusing a list
    ///</summary>
    public List<T> GetList() {
        if (lists.Count > 0) {
            // Takes from the end so RemoveAt does not shift the remaining entries.
            var result = lists[lists.Count - 1];
            lists.RemoveAt(lists.Count - 1);
            result.Clear(); // make sure it's cleared
            return result;
        }
        return new List<T>();
    }
    
    ///<summary>
    ///free a previously acquired list
    ///</summary>
    public void PutList (List<T> l) {
        // Clearing on return drops element references at once, so pooled lists do not keep objects
        // alive.
        l.Clear();  // no need to delay a garbage-collect
        lists.Add(l);
    }

}
