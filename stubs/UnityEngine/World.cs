// Stand-in for the Unity engine: the live objects and the lifecycle messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), found by name on each script as Unity finds them, and
// the animators' clips played after Update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();
        internal static int frame;
        internal static float time, unscaledTime, deltaTime, unscaledDeltaTime, timeScale = 1f;

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        /// <summary>Sends a message; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static object Send(MonoBehaviour mb, string name)
        {
            var m = Message(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static bool NeedsRect(Type t) => typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) || t == typeof(Canvas) || t == typeof(CanvasGroup);

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Copier.FillPlaceholders(mb);
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enabledNow) return;
            mb.enabledNow = true;
            if (!mb.started && !PendingStart.Contains(mb)) PendingStart.Add(mb);
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledNow) return;
            mb.enabledNow = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Copier.FillPlaceholders(go);
                Activate(go);
            }
            else if (was && !now) Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (go.activeInHierarchy && !mb.destroyed) Wake(mb);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.enabled) Disable(mb);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in Coroutines)
                if (c.owner == mb) c.Finish();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) DestroyObject(go, true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Retire(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void DestroyObject(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (Transform child in go.transform) DestroyObject(child.gameObject, false);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Retire(mb);
            if (detach) go.transform.parentTransform?.children.Remove(go.transform);
            Objects.Remove(go);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }

        private static void Retire(MonoBehaviour mb)
        {
            if (mb.gameObject.activeInHierarchy && mb.enabled) Disable(mb);
            StopCoroutines(mb);
            if (mb.awoken) Send(mb, "OnDestroy");
            mb.destroyed = true;
            Behaviours.Remove(mb);
            PendingStart.Remove(mb);
        }

        internal static void RunStarts()
        {
            while (PendingStart.Count > 0)
            {
                var batch = PendingStart.ToArray();
                PendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    if (Send(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && Message(mb.GetType(), name) != null)
                    Send(mb, name);
        }

        internal static void RunAnimators()
        {
            foreach (var animator in Objects.ToArray().SelectMany(go => go.components.OfType<Animator>()).ToArray())
                animator.Advance(deltaTime);
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Finish(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void RunDestroys()
        {
            foreach (var item in PendingDestroy.ToArray())
            {
                if (item.time > unscaledTime) continue;
                PendingDestroy.Remove(item);
                DestroyNow(item.obj);
            }
        }

        internal static void Clear()
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToArray()) DestroyObject(go, true);
            Objects.Clear(); Behaviours.Clear(); PendingStart.Clear(); Coroutines.Clear(); PendingDestroy.Clear();
            frame = 0; time = unscaledTime = deltaTime = unscaledDeltaTime = 0; timeScale = 1f;
        }
    }
}
