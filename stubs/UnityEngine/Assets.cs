// Plain stand-in of the Unity engine: assets (blank placeholders), Resources, WWW (real HTTP), AssetBundle, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Reads the size of a PNG or JPEG; there are no pixels (nothing is drawn).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') { width = BE(data, 16); height = BE(data, 20); return true; }
			if (data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
					i += 2 + len;
				}
			return false;
		}
		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
	}
	public class RenderTexture : Texture
	{
		public int depth, antiAliasing = 1;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		/// <summary>
		/// Does nothing in this stub. Unity's Release frees the texture's hardware resources, and
		/// this stub allocates none.
		/// </summary>
		public void Release() { }
	}
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_dic = new Dictionary<string, Shader>();
		/// <summary>
		/// Unity's Shader.Find returns null for a name it cannot find. This stub instead makes and
		/// caches a new Shader for any non-null name, so the result is never null and the same name
		/// always gives the same instance.
		/// </summary>
		public static Shader Find(string name) { Shader s; if (!s_dic.TryGetValue(name, out s)) s_dic[name] = s = new Shader { name = name }; return s; }
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> m_dicProps = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; name = source.name; foreach (var kv in source.m_dicProps) m_dicProps[kv.Key] = kv.Value; }
		T Get<T>(string n, T def) { object v; return m_dicProps.TryGetValue(n, out v) && v is T ? (T)v : def; }
		/// <summary>
		/// Unity answers from the material's shader. This stub has no shader properties, so only
		/// names already set on this material count as present, plus _Color and _MainTex.
		/// </summary>
		public bool HasProperty(string n) { return m_dicProps.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
		public void SetFloat(string n, float v) { m_dicProps[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetColor(string n, Color v) { m_dicProps[n] = v; }
		public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : Color.clear); }
		public void SetTexture(string n, Texture v) { m_dicProps[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		internal override Object CloneObject() { return new Material(this); }
	}
	public class Font : Object { }
	public class TextAsset : Object
	{
		readonly byte[] m_aBytes = new byte[0];
		internal TextAsset(byte[] bytes) { m_aBytes = bytes; }
		public byte[] bytes { get { return m_aBytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_aBytes); } }
	}
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_bDone;
		internal float m_fProgress;
		internal string m_strScene;
		internal bool m_bAdditive;
		public bool isDone { get { return m_bDone; } }
		public float progress { get { return m_fProgress; } }
		public bool allowSceneActivation { get; set; } = true;
		internal static AsyncOperation Done() { return new AsyncOperation { m_bDone = true, m_fProgress = 1f }; }
	}

	// The game's own resources in their plain form come from Resources.Folder (text: .txt/.bytes/.json/.xml; an animator
	// controller: .controller, one state a line: name, clip length, loop 1/0, then events time:function:argument).
	// A missing asset is a blank placeholder (see the start's notes): a prefab carries the project's class named like the
	// asset (or the class Resources.AliasMap names), its serialized object references filled with blank children, and its
	// Animator plays the controller named like that class when the folder has one.
	public static class Resources
	{
		public static readonly Dictionary<string, string> AliasMap = new Dictionary<string, string>();
		public static string Folder;
		static readonly Dictionary<string, Object> s_dicCache = new Dictionary<string, Object>();
		internal static void ClearCache() { s_dicCache.Clear(); }
		static readonly Dictionary<string, Type> s_dicTypes = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			// Unity's Resources.Load returns null when no asset exists at the path. This stub
			// instead returns a file from Resources.Folder or a blank placeholder, so a path the
			// project does not hold can still give an object.
			return path == null ? null : Placeholder(path, type);
		}
		// What a folder holds is only known from the alias map: each aliased asset under the folder.
		public static Object[] LoadAll(string path, Type type)
		{
			string prefix = path.TrimEnd('/') + "/";
			var lt = new List<Object>();
			foreach (string p in AliasMap.Keys) if (p.StartsWith(prefix) || path.Length == 0) { Object o = Load(p, type); if (o != null && type.IsInstanceOfType(o)) lt.Add(o); }
			return lt.ToArray();
		}
		/// <summary>
		/// Unity's UnloadUnusedAssets runs in the background and frees unreferenced assets. Here
		/// nothing is freed, and the returned operation is already done with progress 1.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

		internal static Type FindType(string name)
		{
			Type t;
			if (string.IsNullOrEmpty(name)) return null;
			if (s_dicTypes.TryGetValue(name, out t)) return t;
			Type best = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
				foreach (Type x in ts)
					if (x != null && x.Name == name && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
						if (best == null || best.Assembly == typeof(Object).Assembly) best = x;
			}
			return s_dicTypes[name] = best;
		}

		internal static Object Placeholder(string path, Type type)
		{
			string last = path.Replace('\\', '/').Replace('$', '/').TrimEnd('/');
			last = last.Substring(last.LastIndexOf('/') + 1);
			string ext = Path.GetExtension(last).ToLowerInvariant();
			if (Array.IndexOf(new[] { ".prefab", ".asset", ".png", ".jpg", ".mat", ".controller", ".overridecontroller", ".anim", ".txt", ".bytes", ".ogg", ".wav", ".mp3", ".shader", ".ttf" }, ext) >= 0) last = last.Substring(0, last.Length - ext.Length);
			string alias, rel = path.StartsWith("Resources/") ? path.Substring(10) : path;
			Object o;
			string file = FindFile(rel), fext = file == null ? null : Path.GetExtension(file).ToLowerInvariant();
			Type tFile = fext == ".controller" ? typeof(RuntimeAnimatorController) : Array.IndexOf(new[] { ".txt", ".bytes", ".json", ".xml" }, fext) >= 0 ? typeof(TextAsset) : null;
			if (tFile != null && type.IsAssignableFrom(tFile))
			{
				if (!s_dicCache.TryGetValue(path + "|file", out o) || !o)
				{
					s_dicCache[path + "|file"] = o = tFile == typeof(TextAsset) ? (Object)new TextAsset(System.IO.File.ReadAllBytes(file)) : Controller(System.IO.File.ReadAllLines(file));
					o.name = last;
				}
				return o;
			}
			Type cls = FindType(AliasMap.TryGetValue(path, out alias) || AliasMap.TryGetValue(rel, out alias) ? alias : last);
			if (cls != null && !typeof(Component).IsAssignableFrom(cls) && type.IsAssignableFrom(cls)) type = cls;
			bool bPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string key = path + "|" + (bPrefab ? "prefab|" + cls : type.FullName);	// a prefab loaded again once the alias map names its class carries it
			if (!s_dicCache.TryGetValue(key, out o) || !o)
				s_dicCache[key] = o = bPrefab ? Prefab(last, cls != null && typeof(Component).IsAssignableFrom(cls) ? cls : null) : Art(type, last);
			if (!bPrefab || !typeof(Component).IsAssignableFrom(type)) return o;
			GameObject go = (GameObject)o;
			Engine.s_iAssetMode++;
			try { return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type)); }
			finally { Engine.s_iAssetMode--; }
		}
		static string FindFile(string path)
		{
			if (Folder == null) return null;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string[] a = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			return a.Length > 0 ? a[0] : null;
		}
		static RuntimeAnimatorController Controller(string[] lines)
		{
			var ltClips = new List<AnimationClip>();
			var ci = System.Globalization.CultureInfo.InvariantCulture;
			foreach (string line in lines)
			{
				string[] a = line.Split('\t');
				if (line.StartsWith("#") || a.Length < 3) continue;
				var clip = new AnimationClip { name = a[0], length = float.Parse(a[1], ci), wrapMode = a[2] == "1" ? WrapMode.Loop : WrapMode.Once };
				for (int i = 3; i < a.Length; i++)
				{
					string[] e = a[i].Split(':');
					var ev = new AnimationEvent { time = float.Parse(e[0], ci), functionName = e[1], stringParameter = e.Length > 2 ? e[2] : "" };
					int.TryParse(ev.stringParameter, out ev.intParameter);
					float.TryParse(ev.stringParameter, System.Globalization.NumberStyles.Float, ci, out ev.floatParameter);
					clip.AddEvent(ev);
				}
				ltClips.Add(clip);
			}
			return new RuntimeAnimatorController { clips = ltClips.ToArray() };
		}
		internal static Object Art(Type type, string name)
		{
			Object o;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(RenderTexture)) o = new RenderTexture(2, 2, 0);
			else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		static GameObject Prefab(string name, Type cls)
		{
			Engine.s_iAssetMode++;
			try
			{
				GameObject go = new GameObject(name);
				if (cls == null) return go;
				Fill(go.AddComponent(cls), new List<Type>());
				Animator an = go.GetComponent<Animator>();
				if (an != null && an.runtimeAnimatorController == null && FindFile(cls.Name) != null) an.runtimeAnimatorController = Load(cls.Name, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
				return go;
			}
			finally { Engine.s_iAssetMode--; }
		}
		// A GameObject field named like a MonoBehaviour class of its own assembly (case and underscores aside, less a trailing
		// Obj/Object/Prefab/Prf/Go: commonSkillInGameObj -> Common_SkillInGame) holds an object carrying that class.
		static readonly Dictionary<Assembly, Dictionary<string, Type>> s_dicNamed = new Dictionary<Assembly, Dictionary<string, Type>>();
		static Type ClassNamedLike(string field, Assembly asm)
		{
			Dictionary<string, Type> dic;
			if (!s_dicNamed.TryGetValue(asm, out dic))
			{
				s_dicNamed[asm] = dic = new Dictionary<string, Type>();
				foreach (Type t in asm.GetTypes()) if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) dic[t.Name.Replace("_", "").ToLowerInvariant()] = t;
			}
			Type r;
			foreach (string suffix in new[] { "Object", "Obj", "Prefab", "Prf", "Go" })
				if (field.Length > suffix.Length && field.EndsWith(suffix) && dic.TryGetValue(field.Substring(0, field.Length - suffix.Length).Replace("_", "").ToLowerInvariant(), out r)) return r;
			return null;
		}
		// As a prefab gives them: null strings become "", null arrays and lists empty, null [Serializable] objects new; each
		// reference field the inspector shows (GameObject, Transform, a component; arrays and lists of them) gets a blank child.
		internal static void Fill(Component c, List<Type> ltChain, bool bAssetRefs = false)
		{
			if (c == null) return;
			// Past the depth (or a class already on the chain) no child objects are made; lists and arrays are empty, as Unity
			// deserializes them.
			bool bDeep = ltChain.Count > 2 || ltChain.Contains(c.GetType());
			ltChain = new List<Type>(ltChain) { c.GetType() };
			foreach (FieldInfo f in Engine.SerializedFields(c.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(c) != null) continue;
				Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : ft;
				bool bRef = (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) && !et.IsAbstract && !f.IsDefined(typeof(HideInInspector), true);
				if (ft == typeof(string)) { f.SetValue(c, ""); continue; }
				if (bDeep && bRef && ft != et) f.SetValue(c, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
				if (bDeep && bRef) continue;
				// A field typed like a class on the way down refers to that parent (a panel's part pointing back at the panel).
				if (bRef && ft == et && ltChain.Contains(et) && c.transform.parent != null) { f.SetValue(c, c.transform.parent.gameObject.GetComponentInParent(et)); continue; }
				if (!bRef)
				{
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(et, 0));
					else if (ft != et || (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)) f.SetValue(c, Activator.CreateInstance(ft));
					continue;
				}
				GameObject child = new GameObject(f.Name);
				if (!bAssetRefs || !Array.Exists(new[] { "Prefab", "Pref", "Prf" }, f.Name.EndsWith)) child.transform.SetParent(c.transform, false);
				Object v = child;
				if (et != typeof(GameObject)) { v = child.AddComponent(et); if (et.Assembly != typeof(Object).Assembly) Fill((Component)v, ltChain); }
				else if (ClassNamedLike(f.Name, c.GetType().Assembly) != null) Fill(child.AddComponent(ClassNamedLike(f.Name, c.GetType().Assembly)), ltChain);
				if (v is Renderer) ((Renderer)v).sharedMaterial = new Material((Shader)null) { name = f.Name };	// a prefab's renderer has its material
				if (ft.IsArray) { Array a = Array.CreateInstance(et, 1); a.SetValue(v, 0); f.SetValue(c, a); }
				else if (ft != et) { IList l = (IList)Activator.CreateInstance(ft); l.Add(v); f.SetValue(c, l); }
				else f.SetValue(c, v);
			}
		}
	}

	// A bundle file of the stand-in: the bundle's name, then the bundle paths ("A$B$name.ext") of the assets it holds,
	// one a line. An asset it holds is its blank placeholder (Resources' one when the path runs through a Resources
	// folder); a scene it holds can be loaded by name once the bundle is loaded (an empty scene: engine scenes are
	// not written).
	public class AssetBundle : Object
	{
		readonly List<string> m_ltAssets = new List<string>();
		/// <summary>
		/// Always null, whereas Unity's mainAsset gives the bundle's main asset.
		/// </summary>
		public Object mainAsset { get { return null; } }
		internal static AssetBundle FromBytes(byte[] binary)
		{
			string[] lines = Encoding.UTF8.GetString(binary).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			var b = new AssetBundle { name = lines[0] };
			for (int i = 1; i < lines.Length; i++)
			{
				b.m_ltAssets.Add(lines[i]);
				string scene = Path.GetFileNameWithoutExtension(lines[i].Replace('$', '/'));
				if (lines[i].EndsWith(".unity") && !Engine.HasScene(scene)) Engine.RegisterScene(scene, () => { });
			}
			return b;
		}
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			string held = m_ltAssets.Find(a => string.Equals(Bare(a), name, StringComparison.OrdinalIgnoreCase));
			if (held == null) return null;
			string path = Bare(held).Replace('$', '/');
			int i = path.IndexOf("Resources/");
			return Resources.Load(i >= 0 ? path.Substring(i + 10) : path, type);
		}
		public Object[] LoadAll() { return m_ltAssets.ConvertAll(a => Load(Bare(a))).ToArray(); }
		static string Bare(string a) { return a.Substring(0, a.Length - Path.GetExtension(a).Length); }
		/// <summary>
		/// Only marks the bundle destroyed. Unity's Unload with true also destroys the objects
		/// loaded from the bundle, but here those objects stay alive.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_bDestroyed = true; }
	}

	public static class Caching
	{
		/// <summary>
		/// Always true. Unity's Caching.ready reports whether the cache system is ready to use.
		/// </summary>
		public static bool ready { get { return true; } }
	}


	// Real HTTP GET (no post data) or POST, on a worker thread; file:// URLs read the file. Coroutines yield on it.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_strUrl;
		volatile bool m_bDone;
		volatile float m_fProgress;
		byte[] m_aBytes = new byte[0];
		string m_strError;
		Dictionary<string, string> m_dicHeaders = new Dictionary<string, string>();
		HttpWebRequest m_kRequest;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_strUrl = url;
			new Thread(() => Run(postData, headers ?? new Dictionary<string, string>())) { IsBackground = true }.Start();
		}

		void Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (m_strUrl.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string p = Uri.UnescapeDataString(m_strUrl.Substring(5)).TrimStart('/');
					if (!(p.Length > 1 && p[1] == ':')) p = "/" + p;
					if (File.Exists(p)) m_aBytes = File.ReadAllBytes(p);
					else m_strError = "Couldn't open file " + p;
					return;
				}
				Uri uri = new Uri(m_strUrl);
				m_kRequest = (HttpWebRequest)WebRequest.Create(uri);
				m_kRequest.Method = postData != null ? "POST" : "GET";
				m_kRequest.Timeout = 100000;
				m_kRequest.ServicePoint.Expect100Continue = false;
				foreach (var kv in headers)
				{
					if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) m_kRequest.ContentType = kv.Value;
					else if (string.Equals(kv.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) m_kRequest.UserAgent = kv.Value;
					else if (string.Equals(kv.Key, "Accept", StringComparison.OrdinalIgnoreCase)) m_kRequest.Accept = kv.Value;
					else m_kRequest.Headers[kv.Key] = kv.Value;
				}
				if (postData != null)
				{
					if (m_kRequest.ContentType == null) m_kRequest.ContentType = "application/x-www-form-urlencoded";
					m_kRequest.ContentLength = postData.Length;
					using (Stream s = m_kRequest.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				HttpWebResponse resp;
				try { resp = (HttpWebResponse)m_kRequest.GetResponse(); }
				catch (WebException e) when (e.Response is HttpWebResponse)
				{
					resp = (HttpWebResponse)e.Response;
					m_strError = (int)resp.StatusCode + " " + resp.StatusDescription;
				}
				using (resp)
				{
					var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					d["STATUS"] = "HTTP/" + resp.ProtocolVersion + " " + (int)resp.StatusCode + " " + resp.StatusDescription;
					foreach (string k in resp.Headers.AllKeys) d[k] = resp.Headers[k];
					m_dicHeaders = d;
					long len = resp.ContentLength;
					using (Stream s = resp.GetResponseStream())
					using (var ms = new MemoryStream())
					{
						byte[] buf = new byte[16384]; int n;
						while ((n = s.Read(buf, 0, buf.Length)) > 0) { ms.Write(buf, 0, n); if (len > 0) m_fProgress = Math.Min(0.99f, (float)ms.Length / len); }
						m_aBytes = ms.ToArray();
					}
				}
			}
			catch (Exception e) { m_strError = e is WebException ? e.Message : e.GetType().Name + ": " + e.Message; }
			finally { m_fProgress = 1f; m_bDone = true; }
		}

		public bool isDone { get { return m_bDone; } }
		public float progress { get { return m_fProgress; } }
		public string error { get { return m_bDone ? m_strError : null; } }
		public byte[] bytes { get { return m_bDone ? m_aBytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_bDone) return "";
				string s = Encoding.UTF8.GetString(m_aBytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_bDone ? m_dicHeaders : new Dictionary<string, string>(); } }
		public AssetBundle assetBundle { get { return m_bDone && m_strError == null && m_aBytes.Length > 0 ? AssetBundle.FromBytes(m_aBytes) : null; } }
		/// <summary>
		/// Unity decodes the downloaded image's pixels, but LoadImage here only reads a PNG or JPEG
		/// size. For other data, or before the download is done, the texture stays 2 by 2.
		/// </summary>
		public Texture2D texture { get { var t = new Texture2D(2, 2); if (m_bDone) t.LoadImage(m_aBytes); return t; } }
		public override bool keepWaiting { get { return !m_bDone; } }
		public void Dispose() { HttpWebRequest r = m_kRequest; if (r != null && !m_bDone) r.Abort(); }
	}
}
