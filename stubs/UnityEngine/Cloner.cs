// Stands in for the Unity engine: Object.Instantiate (a hierarchy copied with its components and inner references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = (Object)CopyObject(original, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.suspended++;
            try
            {
                clone = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                clone.sceneData = Engine.building ?? Engine.active;
                if (parent != null) clone.transform.SetParent(parent, placed);
                if (placed)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
            }
            finally { Engine.suspended--; }
            Engine.Refresh(clone);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = source.components[i];
                if (c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentRef = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        // Serialized fields as Unity copies them: public or [SerializeField] ones (all fields of the engine's own types).
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map, depth));
                }
        }

        static object MapValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone, whereas Unity's serializer gives a null field
            // of a custom [Serializable] class a new empty instance.
            if (value == null) return null;
            Object o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type type = value.GetType();
            // A listener on an object of the copied hierarchy calls the copy (as a persistent call does).
            Delegate d = value as Delegate;
            // Delegate fields are carried over here, and retargeted when their target is in the
            // copied hierarchy. Unity does not serialize plain C# delegate fields, so a Unity
            // clone keeps what its field initializers give.
            if (d != null && d.Target is Object && map.TryGetValue((Object)d.Target, out o)) return Delegate.CreateDelegate(type, o, d.Method);
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate || depth > 8) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(MapValue(item, map, depth + 1));
                return list;
            }
            if (value is Events.UnityEventBase || (type.IsSerializable && !type.IsValueType && type.Assembly != typeof(object).Assembly))
                return CopyObject(value, map, depth + 1);
            // Other values, such as a Dictionary or an instance of a class without [Serializable],
            // are shared with the original here. A Unity clone keeps its initializer value for
            // fields of types Unity does not serialize.
            return value;
        }

        static object CopyObject(object value, Dictionary<Object, Object> map, int depth)
        {
            object copy = Activator.CreateInstance(value.GetType(), true);
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly || t.Assembly == typeof(Object).Assembly) f.SetValue(copy, MapValue(f.GetValue(value), map, depth));
            if (copy is Object) ((Object)copy).destroyed = false;
            return copy;
        }
    }
}
