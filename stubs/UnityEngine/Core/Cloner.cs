// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree and its components, references inside the tree pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                Object asset = (Object)memberwiseClone.Invoke(original, null);
                asset._name = original._name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(source, map, pairs);
            root._name = source._name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
            Transform t = root._transform;
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            if (placed) { t.position = position; t.rotation = rotation; }
            else if (parent == null) { t._localPosition = source._transform.position; t._localRotation = source._transform.rotation; }
            Engine.RefreshTree(root);
            return map[original];
        }

        // New objects and components of the same types; their fields are filled in afterwards, once every counterpart exists.
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform from = source._transform, to = (Transform)Activator.CreateInstance(from.GetType(), true);
            GameObject copy = new GameObject(source._name, to) { tag = source.tag, layer = source.layer, _active = source._active };
            to._localPosition = from._localPosition; to._localRotation = from._localRotation; to._localScale = from._localScale;
            map[source] = copy;
            map[from] = to;
            pairs.Add((from, to));
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in from._children)
            {
                Transform ct = CopyTree(child._gameObject, map, pairs)._transform;
                ct._parent = to;
                to._children.Add(ct);
            }
            return copy;
        }

        // Instance fields of a type and its bases, down to (not including) Component / Transform, whose state the engine keeps itself.
        static List<FieldInfo> Fields(Type type)
        {
            if (fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields[type] = list;
        }

        // A field's value in the copy: objects of the tree become their copies; arrays, lists, collections and
        // UnityEvent/[Serializable] class values (one level deep) become new copies; anything else is shared.
        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Delegate d:
                    Delegate result = null;
                    foreach (Delegate part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target is Object target && map.TryGetValue(target, out Object to)
                            ? Delegate.CreateDelegate(part.GetType(), to, part.Method) : part);
                    return result;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Remap(array.GetValue(i), map, depth), i);
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value, listCopy = (IList)Activator.CreateInstance(type, list.Count);
                foreach (object e in list) listCopy.Add(Remap(e, map, depth));
                return listCopy;
            }
            if (type.Namespace == "System.Collections.Generic")
            {
                try { return Activator.CreateInstance(type, value); } catch (Exception) { return value; }
            }
            if (depth == 0 && CopiedWhole(type))
            {
                object copy = memberwiseClone.Invoke(value, null);
                foreach (FieldInfo f in Fields(type)) f.SetValue(copy, Remap(f.GetValue(value), map, 1));
                return copy;
            }
            return value;
        }

        static bool CopiedWhole(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events") return true;
            return type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
        }
    }
}
