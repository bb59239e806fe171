// The host's part of Object.Instantiate: copies an object as the engine serializes it. Script fields are copied
// when public or [SerializeField] and of a serializable type ([NonSerialized] and the rest keep what the class
// initializes); references into the copied hierarchy point into the copy; the engine's own components copy all
// their state. A copy is a scene object and is woken as one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Only scriptable objects, game objects and components can be copied here, while Unity
            // also instantiates other objects such as materials.
            if (srcGo == null)
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            s_Suppress++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c)
                        CopyFields(c, (Component)pair.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                var t = root.m_Transform;
                var src = srcGo.m_Transform;
                if (pos.HasValue)
                {
                    t.m_LocalPosition = pos.Value;
                    t.m_LocalRotation = rot.Value;
                }
                else if (parent == null || worldStays)
                {
                    t.m_LocalPosition = src.position;
                    t.m_LocalRotation = src.rotation;
                }
                if (parent != null)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                    if (worldStays || pos.HasValue)
                    {
                        Vector3 p = t.m_LocalPosition;
                        Quaternion r = t.m_LocalRotation;
                        t.m_LocalPosition = parent.InverseTransformPoint(p);
                        t.m_LocalRotation = Quaternion.Inverse(parent.rotation) * r;
                    }
                    else
                    {
                        t.m_LocalPosition = src.m_LocalPosition;
                        t.m_LocalRotation = src.m_LocalRotation;
                    }
                }
            }
            finally
            {
                s_Suppress--;
            }
            RefreshActive(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.m_Tag = src.m_Tag;
            if (src.m_Transform is RectTransform)
                ReplaceTransform(go, new RectTransform());
            map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var type = src.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == s_Engine;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                        continue;
                    if (engine)
                        f.SetValue(dst, CopyEngineValue(f.GetValue(src), map));
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            return v != null && map.TryGetValue(v, out var m) ? m : v;
        }

        static object CopyEngineValue(object v, Dictionary<object, object> map)
        {
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list)
                    copy.Add(Remap(x, map));
                return copy;
            }
            if (v is IDictionary)
                return Activator.CreateInstance(v.GetType(), v);
            return Remap(v, map);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.Assembly == s_Engine)
                return t.IsValueType;
            if (t.IsArray || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return Remap(v, map);
            if (type == typeof(string))
                return v ?? "";
            if (type.IsArray)
            {
                var elem = type.GetElementType();
                var a = (Array)v;
                var copy = Array.CreateInstance(elem, a == null ? 0 : a.Length);
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(a.GetValue(i), elem, map, depth), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elem = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                if (v != null)
                    foreach (var x in (IList)v)
                        copy.Add(CopyValue(x, elem, map, depth));
                return copy;
            }
            if (type.IsPrimitive || type.IsEnum || type.Assembly == s_Engine)
                return v;
            // Nested serializable classes stop after seven levels here, while Unity's serializer
            // goes ten levels deep.
            if (depth >= 7)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            var result = Activator.CreateInstance(type, true);
            CopyFields(v ?? result, result, map, depth + 1);
            return result;
        }

        // What loading gives an object built in code: serialized strings, arrays, lists and serializable
        // classes are never null after the engine has deserialized them.
        internal static void FillNulls(object target)
        {
            for (var type = target.GetType(); type != null && type.Assembly != s_Engine; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && Serializable(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsValueType && f.GetValue(target) == null)
                        f.SetValue(target, CopyValue(null, f.FieldType, new Dictionary<object, object>(), 0));
        }
    }
}
