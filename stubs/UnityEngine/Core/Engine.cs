// Stand-in for the Unity engine's API, internal part (not Unity API): the loop, life-cycle messages, coroutines, timers.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame, Coroutine }

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public double rate;
            public bool cancelled;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<string> sceneRequests = new List<string>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        static int phase;
        static bool inFrame;
        static bool quitMessageSent;
        static double fixedAccumulator;

        #region World
        internal static void RegisterGameObject(GameObject go) { objects.Add(go); }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) behaviours.Add(mb);
        }

        static bool Live(Object o) { return (object)o != null && !o.destroyed; }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; if (firstOnly) yield break; }
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) { yield return c; if (firstOnly) yield break; }
            }
        }
        #endregion

        #region Messages by name
        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> methodCache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// The method of that name declared on the type or a base class below MonoBehaviour (any access);
        /// args -1 takes 0 or 1 parameters, else exactly that many.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            return methodCache.GetOrAdd((type, name, args), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != key.Item2 || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (key.Item3 == -1 ? n <= 1 : n == key.Item3) return m;
                    }
                }
                return null;
            });
        }

        /// <summary>Calls a message on one behaviour; an exception is logged and the loop goes on, as Unity.</summary>
        internal static object Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!Live(mb)) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, -1);
                // An object with no matching receiver gets no error here, unlike Unity's default
                // GameObject.SendMessage, which logs one when no receiver is found.
                if (m == null) continue;
                Call(mb, name, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
        }

        /// <summary>Sends a message to every live behaviour on an active object.</summary>
        internal static void SendToAll(string name, object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.gameObjectValue.activeInHierarchy) Call(mb, name, args);
        }
        #endregion

        #region Activation
        /// <summary>Awake then OnEnable of a behaviour whose object is active in the hierarchy.</summary>
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!Live(mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            UpdateEnabledState(mb);
        }

        internal static void UpdateEnabledState(MonoBehaviour mb)
        {
            if (!Live(mb)) return;
            bool should = mb.awoken && mb.enabledValue && mb.gameObjectValue.activeInHierarchy;
            if (should && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable", null);
            }
            else if (!should && mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable", null);
            }
        }

        /// <summary>Runs the messages after a game object's activeInHierarchy may have changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
                if (child.gameObject.activeSelfValue) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!Live(mb)) continue;
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable", null);
                }
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
                if (child.gameObject.activeSelfValue) DeactivateTree(child.gameObject);
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj) { destroys.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!Live(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable", null);
                }
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            Forget(c);
            c.gameObjectValue.components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            CallOnDestroy(go);
            if ((object)go.transformComponent.parentTransform != null)
                go.transformComponent.parentTransform.children.Remove(go.transformComponent);
            go.transformComponent.parentTransform = null;
            MarkDestroyed(go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (Live(mb) && mb.awoken) Call(mb, "OnDestroy", null);
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
                if (Live(child)) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transformComponent.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) Forget(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Marks a component destroyed and drops its coroutines and timers.</summary>
        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            StopAllCoroutines(mb);
            CancelInvoke(mb);
            behaviours.Remove(mb);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Live(owner) || !owner.gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.finished) return;
            if (!more)
            {
                Finish(co);
                // a coroutine waiting for this one goes on at once, as in Unity
                foreach (Coroutine parent in coroutines.ToArray())
                    if (!parent.finished && parent.wait == Wait.Coroutine && parent.waitingOn == co) Step(parent);
                return;
            }
            object y = co.routine.Current;
            co.yieldFrame = Time.frameCountValue;
            co.yieldPhase = phase;
            co.waitingOn = null;
            if (y is WaitForSeconds)
            {
                co.wait = Wait.Seconds;
                co.resumeTime = Time.timeValue + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForFixedUpdate) co.wait = Wait.FixedUpdate;
            else if (y is WaitForEndOfFrame) co.wait = Wait.EndOfFrame;
            else if (y is Coroutine)
            {
                co.wait = Wait.Coroutine;
                co.waitingOn = (Coroutine)y;
            }
            else if (y is IEnumerator)
            {
                co.wait = Wait.Coroutine;
                co.waitingOn = StartCoroutine(co.owner, (IEnumerator)y);
            }
            else co.wait = Wait.NextFrame;
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(Wait kind)
        {
            int start = ++phase;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished || co.yieldPhase >= start) continue;
                bool ready;
                switch (co.wait)
                {
                    case Wait.NextFrame:
                        ready = kind == Wait.NextFrame && co.yieldFrame < Time.frameCountValue;
                        break;
                    case Wait.Seconds:
                        ready = kind == Wait.NextFrame && co.yieldFrame < Time.frameCountValue && Time.timeValue >= co.resumeTime;
                        break;
                    case Wait.Coroutine:
                        ready = kind == Wait.NextFrame && (co.waitingOn == null || co.waitingOn.finished);
                        break;
                    default:
                        ready = co.wait == kind;
                        break;
                }
                if (ready) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if ((object)co.owner != owner) continue;
                if ((routine != null && co.routine == routine) || (coroutine != null && co == coroutine))
                    Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if ((object)co.owner == owner) Finish(co);
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.timeValue + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if ((object)e.owner == owner)
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || Time.timeValue < e.due) continue;
                if (!Live(e.owner))
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.rate > 0) e.due += e.rate;
                else invokes.Remove(e);
                if (FindMethod(e.owner.GetType(), e.methodName, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
                else
                    Call(e.owner, e.methodName, null);
            }
        }
        #endregion

        #region Frame
        internal static void Post(Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            posted.Enqueue(action);
        }

        static void CallEach(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!Live(mb) || !mb.enabledValue || !mb.gameObjectValue.activeInHierarchy || !when(mb)) continue;
                Call(mb, message, null);
            }
        }

        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
            inFrame = true;
            try
            {
                Time.BeginFrame();

                for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--)
                {
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
                }

                // Start, once, before the first Update
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!Live(mb) || mb.started || !mb.awoken || !mb.enabledValue || !mb.gameObjectValue.activeInHierarchy) continue;
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start", null) as IEnumerator;
                    if (routine != null && Live(mb) && mb.gameObjectValue.activeInHierarchy) StartCoroutine(mb, routine);
                }

                // FixedUpdate: as many fixed steps as the scaled frame time holds
                fixedAccumulator += Time.deltaTimeValue;
                // The catch-up is capped at ten fixed steps per frame, and any time left beyond
                // one step is then dropped. Unity instead bounds catch-up through
                // Time.maximumDeltaTime. The 0.9999 factor lets an accumulator that is a rounding
                // error short of a full step still run it.
                for (int steps = 0; Time.fixedDeltaTimeValue > 0f && fixedAccumulator >= Time.fixedDeltaTimeValue * 0.9999 && steps < 10; steps++)
                {
                    fixedAccumulator -= Time.fixedDeltaTimeValue;
                    Time.inFixedStep = true;
                    try
                    {
                        CallEach("FixedUpdate", mb => mb.started);
                        ResumeCoroutines(Wait.FixedUpdate);
                    }
                    finally { Time.inFixedStep = false; }
                }
                if (fixedAccumulator > Time.fixedDeltaTimeValue) fixedAccumulator = 0;

                CallEach("Update", mb => mb.started);
                ResumeCoroutines(Wait.NextFrame);
                RunInvokes();
                CallEach("LateUpdate", mb => mb.started);
                ResumeCoroutines(Wait.EndOfFrame);

                RunDestroys();

                // A quit request sends OnApplicationQuit only once and only sets a flag, so frames
                // keep running after it, whereas a Unity player exits.
                if (Application.quitRequested && !quitMessageSent)
                {
                    quitMessageSent = true;
                    SendToAll("OnApplicationQuit", null);
                }

                if (sceneRequests.Count > 0) LoadScenes();
            }
            finally
            {
                inFrame = false;
            }
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 10 && destroys.Count > 0; round++)
            {
                Object[] due = destroys.ToArray();
                destroys.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        /// <summary>
        /// A load destroys every object not kept by DontDestroyOnLoad and makes the scene active;
        /// survivors get OnLevelWasLoaded, then sceneLoaded is raised.
        /// </summary>
        static void LoadScenes()
        {
            string[] requests = sceneRequests.ToArray();
            sceneRequests.Clear();
            foreach (string name in requests)
            {
                Scene scene = SceneManager.Register(name);
                foreach (GameObject go in objects.ToArray())
                    if (Live(go) && (object)go.transformComponent.parentTransform == null && !go.keepOnLoad) DestroyNow(go);
                SceneManager.activeScene = scene;
                Time.LevelLoaded();
                SendToAll("OnLevelWasLoaded", new object[] { scene.index });
                SceneManager.RaiseSceneLoaded(scene);
            }
        }

        /// <summary>Destroys every object (with OnDisable and OnDestroy) and empties every queue.</summary>
        internal static void Reset()
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Reset called from inside a frame");
            foreach (GameObject go in objects.ToArray())
                if (Live(go) && (object)go.transformComponent.parentTransform == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneRequests.Clear();
            while (posted.TryDequeue(out Action _)) { }
            quitMessageSent = false;
            fixedAccumulator = 0;
            phase = 0;
        }
        #endregion
    }
}
