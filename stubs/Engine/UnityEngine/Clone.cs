// Stand-in for Unity's Instantiate: copies a whole GameObject tree into the scene with its components'
// serialized fields (public ones; all of the stand-ins' own), pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Clone
    {
        internal static Object Of(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Host.building;
            Host.building = false;
            var copy = Tree(source, map);
            Host.building = wasBuilding;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                Fields(pair.Key, pair.Value, map);
            if (copy.activeSelf) Host.Enable(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject Tree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active, tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children)
            {
                Tree(child.gameObject, map).transform.parent = go.transform;
            }
            return go;
        }

        static void Fields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || own) f.SetValue(to, Map(f.GetValue(from), map));
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case EventDelegate d: return new EventDelegate((MonoBehaviour)Map(d.target, map), d.methodName);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) nl.Add(Map(item, map));
                    return nl;
                // Entries are copied as they are. Unity does not serialize dictionaries, so its
                // copy keeps the field's initial value.
                case IDictionary d:
                    var nd = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = e.Value;
                    return nd;
                // Any other reference, such as a class instance, ends up shared by the original
                // and the copy. Unity copies a serializable class by value and leaves other types
                // at their initial value.
                default: return value;
            }
        }
    }
}
