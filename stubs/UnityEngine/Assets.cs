// Stands in for the Unity engine: assets and data (ScriptableObject, Resources, PlayerPrefs, JsonUtility, Texture2D, Sprite, AudioClip ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var m in new[] { "Awake", "OnEnable" })
                try { type.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            var reg = Engine.RegisteredResource(path);
            if (reg != null) return type.IsInstanceOfType(reg) ? reg : null;
            if (cache.TryGetValue((path, type), out var hit) && hit != null) return hit;
            var file = Path.Combine(Engine.ResourcesPath, path + ".json");
            Object result = null;
            // Only ScriptableObject types are read, from a .json file under Engine.ResourcesPath;
            // Unity's Resources.Load also loads prefabs, textures, audio and other assets, which
            // give null here.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                result = so;
            }
            if (result != null) { result.name = Path.GetFileName(path); cache[(path, type)] = result; }
            return result;
        }
        /// <summary>
        /// Loads at once and is already done; Unity's Resources.LoadAsync loads in the background
        /// and reports isDone false until it finishes.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { _asset = Load(path, typeof(Object)), isDone = true };
        /// <summary>Inactive objects included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.AllObjects(typeof(T), true).Cast<T>().ToArray();
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json");
        static Store S
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(loadedFrom)) ?? new Store() : new Store();
                }
                return store;
            }
        }
        static void Put<T>(Dictionary<string, T> d, string key, T v)
        {
            S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key);
            d[key] = v;
            Save();
        }

        public static void SetInt(string key, int value) { lock (gate) Put(S.ints, key, value); }
        public static void SetFloat(string key, float value) { lock (gate) Put(S.floats, key, value); }
        public static void SetString(string key, string value) { lock (gate) Put(S.strings, key, value ?? ""); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (gate) return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (gate) return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (gate) return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (gate) return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); Save(); } }
        public static void DeleteAll() { lock (gate) { store = new Store(); loadedFrom = FilePath; Save(); } }
        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
            }
        }
    }

    /// <summary>Unity's rules: public and [SerializeField] fields (no properties), [Serializable] nested types, lists and arrays.</summary>
    public static class JsonUtility
    {
        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType, true)));
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
            static bool Supported(Type t, bool allowCollection)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                // Fields holding a UnityEngine.Object are left out here, while Unity's JsonUtility
                // writes them as an instance ID.
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (allowCollection && t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType(), false);
                if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0], false);
                if (t.IsGenericType || t.IsInterface || t.IsAbstract || t.IsArray) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
            Error = (s, e) => { if (e.CurrentObject != null && e.ErrorContext.Member != null) e.ErrorContext.Handled = true; },
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray || obj is IList) return "{}";
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            if (typeof(Object).IsAssignableFrom(typeof(T))) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            try { return JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
        /// <summary>
        /// Internal in this stub, so only code in this assembly can call it; Unity's
        /// JsonUtility.FromJsonOverwrite is public.
        /// </summary>
        internal static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }

    // ---- art: blank assets ----

    public class Texture : Object
    {
        public int width { get; set; } = 2;
        public int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG header; the pixels are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read here, and JPG data fails with an 8x8 size, though Unity's LoadImage
            // decodes both PNG and JPG.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P') { width = height = 8; return false; }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>A valid PNG of a blank (transparent) image of this size (at most 256x256).</summary>
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, Math.Min(width, 256)), h = Math.Max(1, Math.Min(height, 256));
            var raw = new byte[(w * 4 + 1) * h];
            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", idat); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; BE(c, 0, ~crc); s.Write(c, 0, 4);
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored in this stub; Unity stores them on the
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Material : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        bool playing, paused;
        double endsAt;
        /// <summary>A clip here lasts no time: only a looping source keeps playing.</summary>
        public bool isPlaying => playing && !paused && (loop || Engine.time < endsAt);
        public void Play() { playing = true; paused = false; endsAt = Engine.time; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        /// <summary>
        /// Plays nothing in this stub; Unity plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Keeps parameters; fires the host's clip-event table (AddClipEvent) after the clip's time.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;

        internal class ClipEvent { public string parameter, method; public float seconds; public object argument; }
        static readonly List<ClipEvent> table = new List<ClipEvent>();
        internal static readonly List<(Animator animator, ClipEvent ev, double at)> pending = new List<(Animator, ClipEvent, double)>();

        /// <summary>Host table: setting `parameter` (SetBool true, SetTrigger, SetInteger, SetFloat, or Play of that state) makes the
        /// animator's object get SendMessage(method[, argument]) after `seconds` of frame time (divided by speed).</summary>
        public static void AddClipEvent(string parameter, string method, float seconds = 0.5f, object argument = null)
            => table.Add(new ClipEvent { parameter = parameter, method = method, seconds = seconds, argument = argument });

        void Fire(string name)
        {
            foreach (var e in table)
                if (e.parameter == name) pending.Add((this, e, Engine.time + e.seconds / (speed > 0 ? speed : 1f)));
        }
        internal static void Tick()
        {
            foreach (var p in pending.ToArray())
            {
                if (Engine.time + 1e-5 < p.at) continue;
                pending.RemoveAll(x => ReferenceEquals(x.ev, p.ev) && ReferenceEquals(x.animator, p.animator) && x.at == p.at);
                if (IsNull(p.animator) || !p.animator.enabled || !p.animator.gameObject.activeInHierarchy) continue;
                if (p.ev.argument == null) p.animator.gameObject.SendMessage(p.ev.method);
                else p.animator.gameObject.SendMessage(p.ev.method, p.ev.argument);
            }
        }

        public void SetBool(string name, bool value) { parameters[name] = value; if (value) Fire(name); }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetTrigger(string name) { parameters[name] = true; Fire(name); }
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetInteger(string name, int value) { parameters[name] = value; Fire(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; Fire(name); }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) => Fire(stateName);
    }

    // ---- 2D rendering and physics ----

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing in this stub; Unity starts and stops emitting particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        /// <summary>
        /// Unity's MainModule exposes settings such as duration and startSpeed; this one has none.
        /// </summary>
        public MainModule main => new MainModule();
        public struct MainModule { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found by FindObjectOfType is returned, with no tag check; Unity returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>Screen and world coordinates are the same here.</summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => !Object.IsNull(hit.collider);
    }

    /// <summary>A ray hits the first active, enabled Collider2D whose object sits within one unit of the origin;
    /// the host can also aim the next ray with Physics2D.NextHit.</summary>
    public static class Physics2D
    {
        public static Collider2D NextHit;
        /// <summary>
        /// The direction is not used in this stub; Unity casts along it and can hit colliders far
        /// from the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            if (!Object.IsNull(NextHit)) { var h = new RaycastHit2D { collider = NextHit }; NextHit = null; return h; }
            foreach (var c in Engine.AllObjects(typeof(Collider2D), false).Cast<Collider2D>())
                if (c.enabled && Vector2.Distance(c.transform.position, origin) < 1f) return new RaycastHit2D { collider = c };
            return default;
        }
    }
}
