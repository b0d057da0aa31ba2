// Stand-in for the Unity engine, written for Play2StayRunner: the field copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Script fields are copied when Unity would serialize them (public or [SerializeField], not static/readonly/[NonSerialized]);
    // fields of the engine's own components are all copied. Object references are re-pointed through the map.
    internal static class Cloner
    {
        private static readonly object Skip = new object();
        private static readonly Assembly Engine = typeof(Object).Assembly;

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (t.Assembly != Engine && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    object v = Copy(f.GetValue(from), map, t.Assembly == Engine);
                    if (v != Skip) f.SetValue(to, v);
                }
        }

        internal static object Copy(object v, Dictionary<Object, Object> map, bool engine = true)
        {
            if (v == null || v is string || v is ValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            // Listeners set on a prefab (Unity's persistent ones) follow the copy when they aim inside it.
            if (v is Delegate d) return engine && d.Target is Object t0 && map.TryGetValue(t0, out Object m0) ? Delegate.CreateDelegate(d.GetType(), m0, d.Method) : engine ? v : Skip;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, engine); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, map, engine); if (c != Skip) copy.Add(c); }
                return copy;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                if (!engine) return Skip;
                try { return Activator.CreateInstance(t, v); } // collections: copy constructor
                catch (MissingMethodException) { return v; }
            }
            if (t.Assembly != Engine && !t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, clone, map);
            return clone;
        }
    }
}
