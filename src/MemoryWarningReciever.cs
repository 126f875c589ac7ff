/*
 * Keeps a single persistent object, renamed to its type name, that answers a memory warning
 * message by forcing garbage collection and unloading unused assets.
 */
using System;
using UnityEngine;

public class MemoryWarningReciever : MonoBehaviour
{
    private static MemoryWarningReciever instance;
    void Awake()
    {
        name = GetType().ToString();

        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            if (this != instance) {
                Destroy(gameObject);
            }
        }
    }

    public void DidReceiveMemoryWarning(string message)
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
