// Stand-in for Unity's asset loading and serialization: JSON assets (see README, Game data), ScriptableObject, TextAsset, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.New(type);
            Assets.Wake(so);
            return so;
        }
    }

    /// <summary>
    /// Here the text is reached only through ToString, while Unity's TextAsset also has a text
    /// property.
    /// </summary>
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public override string ToString() => content;
    }

    public static class Resources
    {
        /// <summary>
        /// Only .json and .txt files under AssetRoot/Resources are found here, whereas Unity loads
        /// any asset type from every folder named Resources.
        /// </summary>
        public static Object Load(string path) => Assets.Load("Resources/" + path, null, false) as Object;
        public static T[] LoadAll<T>(string path) where T : Object => Assets.LoadAll("Resources/" + path, typeof(T)).Cast<T>().ToArray();
    }

    internal static class Assets
    {
        static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            Converters = { new AssetRef(), new LayerMaskConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        internal static void Clear() => cache.Clear();

        static string File(string path, string ext) => Path.Combine(EngineLoop.AssetRoot, path + ext);

        // required: give a blank placeholder (named after the path) when no file exists, instead of null.
        internal static object Load(string path, Type type, bool required)
        {
            path = path.Replace('\\', '/');
            if (cache.TryGetValue(path, out var hit)) return hit;
            object result = null;
            if (System.IO.File.Exists(File(path, ".json")))
                result = FromToken(JToken.Parse(System.IO.File.ReadAllText(File(path, ".json"))), type, path);
            else if (System.IO.File.Exists(File(path, ".txt")) && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
                result = new TextAsset(System.IO.File.ReadAllText(File(path, ".txt")));
            else if (required && type != null && !type.IsAbstract && typeof(Object).IsAssignableFrom(type))
                result = Cloner.New(type);
            if (result is Object o) { o.name = Path.GetFileName(path); o.assetPath = path; }
            if (result == null) return null;
            return cache[path] = result;
        }

        // A folder of assets (natural order) or one file holding an array of assets/placeholder names.
        internal static List<object> LoadAll(string path, Type type)
        {
            var dir = Path.Combine(EngineLoop.AssetRoot, path);
            if (Directory.Exists(dir))
                return Directory.GetFiles(dir).Where(f => f.EndsWith(".json") || f.EndsWith(".txt"))
                    .Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                    .OrderBy(n => n.Length).ThenBy(n => n, StringComparer.Ordinal)
                    .Select(n => Load(path + "/" + n, type, false)).Where(type.IsInstanceOfType).ToList();
            if (!System.IO.File.Exists(File(path, ".json"))) return new List<object>();
            var token = JToken.Parse(System.IO.File.ReadAllText(File(path, ".json")));
            if (!(token is JArray items)) return new List<object> { Load(path, type, false) };
            return items.Select(i => i.Type == JTokenType.String
                ? Named((Object)Cloner.New(type), (string)i)
                : FromToken(i, type, path)).ToList();
        }

        static object Named(Object o, string n) { o.name = n; return o; }

        // Creates the object for a JSON value: "$class" picks the type, Objects are filled in place then woken.
        internal static object FromToken(JToken token, Type type, string path)
        {
            if (token is JObject jo && jo["$class"] != null)
                type = FindType((string)jo["$class"]) ?? type;
            if (type == null) { Debug.LogError("Asset " + path + " has no $class and no type was asked for."); return null; }
            if (!typeof(Object).IsAssignableFrom(type)) return token.ToObject(type, JsonSerializer.Create(Settings));
            var obj = (Object)Cloner.New(type);
            using (var reader = token.CreateReader()) JsonSerializer.Create(Settings).Populate(reader, obj);
            if (obj is ScriptableObject so) Wake(so);
            return obj;
        }

        internal static void Wake(ScriptableObject so)
        {
            foreach (var m in new[] { "Awake", "OnEnable" })
                if (EngineLoop.FindMethod(so.GetType(), m, 0) is MethodInfo mi) EngineLoop.Invoke(so, mi, null);
        }

        static Type FindType(string fullName) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);

        // Unity's rules: fields only (public or [SerializeField], not [NonSerialized]/readonly), whole class chain.
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Cloner.IsSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                return list;
            }
            // Unity makes serialized classes without calling a constructor when they have no parameterless one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract) c.DefaultCreator = () => Cloner.New(objectType);
                return c;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        // A field holding a UnityEngine.Object is the referenced asset's path (or an inline object).
        class AssetRef : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Null) return null;
                // A path with no file still gives a blank placeholder here (required is true),
                // where a missing reference in Unity compares equal to null.
                if (token.Type == JTokenType.String) return Load((string)token, t, true);
                return FromToken(token, t, "(inline)");
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                var o = value as Object;
                if (!o) writer.WriteNull(); else writer.WriteValue(o.assetPath ?? o.name);
            }
        }

        class LayerMaskConverter : JsonConverter<LayerMask>
        {
            public override LayerMask ReadJson(JsonReader reader, Type t, LayerMask existing, bool has, JsonSerializer s) => Convert.ToInt32(reader.Value);
            public override void WriteJson(JsonWriter writer, LayerMask value, JsonSerializer s) => writer.WriteValue(value.value);
        }
    }
}
