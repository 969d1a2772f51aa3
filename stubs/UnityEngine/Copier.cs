// Stand-in for the Unity engine: its deserialiser. Instantiate copies an object with its children and
// components, carries the serialized fields over and points references inside the copy at the
// copy's own parts. A serialized engine-typed field that nothing set holds a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Copier
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) => t.Assembly == Engine;

        /// <summary>The fields Unity serializes: public ones and [SerializeField] ones, of types it can store.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !(IsEngineType(t) && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && CanSerialize(f.FieldType))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        private static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            if (IsEngineType(t)) return t.IsValueType || typeof(UnityEventBase).IsAssignableFrom(t);
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Object Copy(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? place)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            var t = root.transform;
            if (parent != null) t.SetParent(parent, false);
            if (place.HasValue) { t.position = place.Value.position; t.rotation = place.Value.rotation; }
            else if (parent == null || worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            FillPlaceholders(root);
            root.suspended = false;
            World.ActivityChanged(root, false);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.suspended = true;
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            var ts = source.transform;
            var tc = copy.transform;
            map[ts] = tc;
            tc.localPosition = ts.localPosition; tc.localRotation = ts.localRotation; tc.localScale = ts.localScale;
            if (ts is RectTransform rs && tc is RectTransform rc)
            {
                rc.sizeDelta = rs.sizeDelta; rc.pivot = rs.pivot; rc.anchorMin = rs.anchorMin; rc.anchorMax = rs.anchorMax;
            }
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour mb) World.Behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in ts)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.suspended = false;
                cc.transform.parentTransform = tc;
                tc.children.Add(cc.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).SetEnabledQuietly(b.enabled);
            IEnumerable<FieldInfo> fields = IsEngineType(from.GetType())
                ? AllFields(from.GetType())
                : SerializedFields(from.GetType());
            foreach (var f in fields)
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Declared)) yield return f;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case UnityEventBase e:
                    var ev = (UnityEventBase)Activator.CreateInstance(e.GetType());
                    foreach (var d in e.persistent)
                        ev.persistent.Add(d.Target is Object target && map.TryGetValue(target, out var t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
                    return ev;
                case Delegate _: return value;
                case IDictionary dict:
                    var dc = (IDictionary)Activator.CreateInstance(dict.GetType());
                    foreach (DictionaryEntry entry in dict) dc[entry.Key] = CopyValue(entry.Value, map);
                    return dc;
                case IList list:
                    var lc = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) lc.Add(CopyValue(item, map));
                    return lc;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }

        /// <summary>
        /// Gives a script what Unity's deserialiser gives an unset field: blank art for engine types,
        /// empty arrays, "" for strings. It happens once a prefab or copy stands, or when the object
        /// first becomes active with all that lies below it, whichever comes first.
        /// </summary>
        internal static void FillPlaceholders(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) FillPlaceholders(mb);
        }

        internal static void FillPlaceholders(MonoBehaviour mb)
        {
            if (mb.filled || IsEngineType(mb.GetType())) return;
            mb.filled = true;
            foreach (var f in SerializedFields(mb.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(mb);
                if (value is Object o && o) continue;
                if (value != null && !(value is Object)) continue;
                if (t == typeof(string)) f.SetValue(mb, "");
                else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(mb, Activator.CreateInstance(t));
                else if (IsEngineType(t) && typeof(Object).IsAssignableFrom(t)) f.SetValue(mb, Placeholder(mb, f.Name, t));
            }
        }

        private static Object Placeholder(MonoBehaviour owner, string name, Type t)
        {
            if (t == typeof(Sprite)) return new Sprite(name);
            if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(1, 1) { name = name };
            if (t == typeof(AudioClip)) return new AudioClip(name);
            if (t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))) return null;
            bool rect = owner.transform is RectTransform || t == typeof(RectTransform);
            var child = new GameObject(name, owner.gameObject.isAsset, rect);
            child.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject)) return child;
            return child.AddComponent(t);
        }
    }
}
