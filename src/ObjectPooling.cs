using System;
using System.Collections.Generic;

/// <summary>
/// A stack of idle objects for reuse. Store puts one back, New takes one out (or null when none is
/// left). With an init callback the pool makes its own objects: it calls init with null, and the
/// callback creates one and Stores it; InitBuffer does that ahead of time. The reset callback runs
/// on every object New hands out.
/// </summary>
public class ObjectPooling<T> where T : class
{
    private readonly Stack<T> pool;
    private readonly Action<T> resetAction;
    private readonly Action<T> initAction;

    public ObjectPooling(int initialCapacity, Action<T> resetAction = null, Action<T> initAction = null)
    {
        pool = new Stack<T>(initialCapacity);
        this.resetAction = resetAction;
        this.initAction = initAction;
    }

    /// <summary>
    /// Has the init callback create size objects.
    /// </summary>
    public void InitBuffer(int size)
    {
        if (initAction == null)
        {
            return;
        }
        for (int i = 0; i < size; i++)
        {
            initAction(null);
        }
    }

    /// <summary>
    /// Objects destroyed while idle are skipped. Null when the pool is empty and cannot make one.
    /// </summary>
    public T New()
    {
        T obj = Pop();
        if (obj == null && initAction != null)
        {
            initAction(null);
            obj = Pop();
        }
        if (obj != null && resetAction != null)
        {
            resetAction(obj);
        }
        return obj;
    }

    /// <summary>
    /// An object already in the pool is not added twice, so it cannot be handed out twice.
    /// </summary>
    public void Store(T obj)
    {
        if (IsMissing(obj) || pool.Contains(obj))
        {
            return;
        }
        pool.Push(obj);
    }

    private T Pop()
    {
        while (pool.Count > 0)
        {
            T obj = pool.Pop();
            if (!IsMissing(obj))
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// An engine object that was destroyed compares equal to null only through its own operator.
    /// </summary>
    private static bool IsMissing(T obj)
    {
        UnityEngine.Object engineObject = obj as UnityEngine.Object;
        if ((object)engineObject != null)
        {
            return engineObject == null;
        }
        return obj == null;
    }
}
