// Stand-in for Unity's Instantiate: deep clone of a GameObject tree (or any Object) with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            root.activeFlag = srcGo.isPrefab ? srcGo.templateActive : srcGo.activeFlag;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            if (pos.HasValue) root.tr.position = pos.Value;
            if (rot.HasValue) root.tr.rotation = rot.Value;
            EngineLoop.SyncTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = c is Transform ? g.AddRaw(c.GetType()) : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { copy.go = g; g.components.Add(copy); EngineLoop.comps.Add(copy); }
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            var t = g.tr;
            t.localPosition = src.tr.localPosition; t.localRotation = src.tr.localRotation; t.localScale = src.tr.localScale;
            if (src.tr is RectTransform sr && t is RectTransform r)
            {
                r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
            }
            foreach (var child in src.tr.children.ToList())
            {
                var cg = CloneTree(child.go, map);
                cg.tr.parentT = t;
                t.children.Add(cg.tr);
            }
            return g;
        }

        // Game scripts: Unity-serialized fields of serializable types. Stand-in types (this assembly): every instance field.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && !coreTypes.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool all = t.Assembly == stubs;
                    var v = f.GetValue(src);
                    if (all || IsSerialized(f) && (v == null || SerializableType(v.GetType())))
                        f.SetValue(dst, CopyValue(v, map, depth));
                }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static bool PlainClass(Type t) => !t.IsValueType && !typeof(Object).IsAssignableFrom(t)
            && (t.Assembly == stubs || t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"));

        static bool SerializableType(Type t) => t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || t.IsArray
            || typeof(Object).IsAssignableFrom(t) || PlainClass(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the clone, while Unity's serializer, outside
            // SerializeReference, fills a null field of a plain serializable class with a new
            // instance.
            if (v == null || v is string) return v;
            if (v is Delegate d)   // a listener on an object of the clone calls that object's clone, as Unity's persistent calls do
                return d.Target is Object target && map.TryGetValue(target, out var to) && d.GetInvocationList().Length == 1
                    ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : v;
            var type = v.GetType();
            // Past ten levels of nesting the clone shares the original value instead of copying
            // it, whereas Unity's serializer stops at its depth limit of ten and leaves deeper
            // fields unset.
            if (type.IsPrimitive || type.IsEnum || depth > 10) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == stubs) return v;
                var boxed = RuntimeHelpers.GetObjectValue(v);
                CopyFields(v, boxed, map, depth + 1);
                return boxed;
            }
            if (PlainClass(type))
            {
                var copy = New(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        internal static object New(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }
    }
}
