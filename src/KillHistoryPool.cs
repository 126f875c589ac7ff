/*
 * Keeps a stack of reusable KillHistoryMessage objects. The constructor pre-fills it with the
 * given number of empty messages, Get pops one, and Add pushes one back for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillHistoryPool
{
    Stack<KillHistoryMessage> killHistoryStack;

    public KillHistoryPool(int size)
    {
        killHistoryStack = new Stack<KillHistoryMessage>(size);
        for (int i = 0; i < size; i++)
        {
            killHistoryStack.Push(new KillHistoryMessage());
        }
    }

    public void Add(KillHistoryMessage killHistoryMessage)
    {
        killHistoryStack.Push(killHistoryMessage);
    }

    public KillHistoryMessage Get()
    {
        if (killHistoryStack.Count > 0)
            return killHistoryStack.Pop();
        // When the pool is empty this returns null, so callers must check the result before
        // filling it.
        return null;
    }

}
