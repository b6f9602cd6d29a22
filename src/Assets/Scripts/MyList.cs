/*
 * A List<T> that raises OnSizeChanged after Add and RemoveRange. Both hide the base methods with
 * new, so calls through a List<T> reference, and other mutators such as Remove, don't raise it.
 */
using System.Collections.Generic;
 
[System.Serializable]
public class MyList<T> : List<T>
{
    public MyList() : base() { }
    public MyList(int capacity) : base(capacity) { }
    public event System.Action<MyList<T>> OnSizeChanged;
    public new void Add(T t)
    {
        base.Add(t);
        if(OnSizeChanged != null)
        {
            OnSizeChanged(this);
        }
    }
 
    public new void RemoveRange(int index, int count)
    {
        base.RemoveRange(index, count);
        if (OnSizeChanged != null)
        {
            OnSizeChanged(this);
        }
    }
}
