// Stand-in for Unity's player loop: scenes, object lifecycle by reflection, Instantiate, coroutines, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class SceneData { public string name; public int handle, buildIndex; public bool loaded = true; public readonly List<GameObject> roots = new List<GameObject>(); }
		class InvokeEntry { public MonoBehaviour mb; public string method; public float at, repeat; }

		public static event Action onFrame;
		public static Action earlyUpdate;
		public static Action<string> output = s => Console.WriteLine(s);
		public static readonly List<string> log = new List<string>();
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool quitRequested;
		public static bool debugBuild;

		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static SceneData active = new SceneData { name = "", handle = 1, buildIndex = -1 };
		internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad", handle = -1, buildIndex = -1 };
		static readonly SceneData prefabs = new SceneData { name = "", handle = 0, buildIndex = -1 };
		static int building, buildingPrefab, nextHandle = 2;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

		public static void Print(string line) { log.Add(line); output?.Invoke(line); }
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; if (!sceneNames.Contains(name)) sceneNames.Add(name); }
		public static void RegisterPrefab(string name, Func<GameObject> build) => prefabBuilders[name] = build;
		public static string activeSceneName => active.name;

		// Builds a prefab asset: its objects stay outside every scene and get no messages until instantiated.
		public static GameObject BuildPrefab(string name) => prefabBuilders.TryGetValue(name, out var build) ? BuildPrefab(name, build) : null;
		public static GameObject BuildPrefab(string name, Func<GameObject> build)
		{
			buildingPrefab++;
			try { GameObject g = build(); g.name = name; return g; }
			finally { buildingPrefab--; }
		}

		internal static void Created(GameObject g)
		{
			g.isPrefab = buildingPrefab > 0;
			g.sceneData = g.isPrefab ? prefabs : active;
			g.sceneData.roots.Add(g);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			string where = string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.") && !l.Contains("InvokeStub_")));
			// The same fault every frame is printed once.
			if (!exceptions.Any(x => x.GetType() == e.GetType() && x.Message == e.Message && x.StackTrace == e.StackTrace)) Print(e.GetType().Name + ": " + e.Message + "\n" + where.TrimEnd());
			exceptions.Add(e);
			Application.RaiseLog(e.Message, LogType.Exception);
		}

		// ---------- messages ----------
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out var m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[key] = m;
		}

		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && !mb.gameObject.isPrefab && mb.isActiveAndEnabled) Call(mb, message, args);
		}

		internal static void SendMessage(GameObject g, string name, object value)
		{
			// A component with neither a one-argument method nor a parameterless method of this
			// name is skipped silently. Unity's SendMessage, with its default RequireReceiver
			// option, logs an error when nothing receives the message.
			foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
				if (!Call(mb, name, value)) Call(mb, name);
		}

		// ---------- lifecycle ----------
		static bool Live(GameObject g) => !g.isPrefab && building == 0;

		static IEnumerable<GameObject> ActiveTree(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.children.ToArray())
				if (c.gameObject.activeSelfValue && !c.destroyed) foreach (GameObject d in ActiveTree(c.gameObject)) yield return d;
		}

		static void ActivateTree(GameObject g)
		{
			foreach (GameObject o in ActiveTree(g).ToList())
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed || !o.activeInHierarchy) continue;
					if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
					if (mb.enabledValue && !mb.enabledCalled && !mb.destroyed && o.activeInHierarchy) Enable(mb);
				}
		}

		// A behaviour enabled during the update phase (click handling included) gets its first Update in the next frame.
		static bool updating;
		static void Enable(MonoBehaviour mb)
		{
			mb.enabledCalled = true;
			if (updating) mb.enabledFrame = Time.frameCount;
			Call(mb, "OnEnable");
		}

		static void DeactivateTree(GameObject g)
		{
			foreach (GameObject o in ActiveTree(g).ToList())
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToArray())
				{
					coroutines.RemoveAll(c => c.owner == mb);
					if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
				}
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.activeSelfValue == value) return;
			bool was = g.activeInHierarchy;
			g.activeSelfValue = value;
			if (!Live(g)) return;
			bool now = g.activeInHierarchy;
			if (!was && now) ActivateTree(g);
			else if (was && !now) DeactivateTree(g);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledValue == value) return;
			b.enabledValue = value;
			if (!(b is MonoBehaviour mb) || b.gameObject == null || !Live(b.gameObject) || !mb.awoken || !b.gameObject.activeInHierarchy) return;
			if (value && !mb.enabledCalled) Enable(mb);
			else if (!value && mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(RectTransform) && !(g.transform is RectTransform)) { ReplaceTransform(g); return g.transform; }
			if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types) if (g.GetComponent(t) == null) AddComponent(g, t);
			var c = (Component)Activator.CreateInstance(type, true);
			FillSerialized(c, 0);
			c.gameObject = g;
			g.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (Live(g) && g.activeInHierarchy)
				{
					mb.awoken = true; Call(mb, "Awake");
					if (mb.enabledValue && !mb.destroyed && g.activeInHierarchy) Enable(mb);
				}
			}
			return c;
		}

		static void ReplaceTransform(GameObject g)
		{
			Transform old = g.transform;
			var rt = new RectTransform { gameObject = g, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.parentValue = old.parentValue;
			rt.children.AddRange(old.children);
			foreach (Transform c in rt.children) c.parentValue = rt;
			if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
			g.components[g.components.IndexOf(old)] = rt;
			g.transform = rt;
		}

		// ---------- hierarchy ----------
		static List<Transform> Siblings(Transform t) => t.parentValue != null ? t.parentValue.children : null;
		internal static int RootIndex(Transform t) => t.gameObject.sceneData.roots.IndexOf(t.gameObject);

		internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
		{
			if (t.parentValue == p) return;
			GameObject g = t.gameObject;
			bool was = g.activeInHierarchy;
			Vector3 world = t.position; Quaternion rot = t.rotation;
			if (t.parentValue != null) t.parentValue.children.Remove(t); else g.sceneData.roots.Remove(g);
			t.parentValue = p;
			if (p != null) { p.children.Add(t); SetScene(g, p.gameObject.sceneData); }
			else { SetScene(g, g.isPrefab ? prefabs : active); g.sceneData.roots.Add(g); }
			if (p != null && g.isPrefab != p.gameObject.isPrefab) foreach (GameObject d in Descendants(g, true)) d.isPrefab = p.gameObject.isPrefab;
			if (worldPositionStays) { t.position = world; t.rotation = rot; }
			if (!Live(g)) return;
			bool now = g.activeInHierarchy;
			if (!was && now) ActivateTree(g);
			else if (was && !now) DeactivateTree(g);
		}

		static void SetScene(GameObject g, SceneData s) { foreach (GameObject d in Descendants(g, true)) d.sceneData = s; }

		internal static IEnumerable<GameObject> Descendants(GameObject g, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) yield break;
			yield return g;
			foreach (Transform c in g.transform.children.ToArray())
				foreach (GameObject d in Descendants(c.gameObject, includeInactive)) yield return d;
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (SceneData s in new[] { active, ddol })
				foreach (GameObject r in s.roots.ToArray())
					foreach (GameObject d in Descendants(r, true)) if (!d.destroyed) yield return d;
		}

		public static IEnumerable<GameObject> Roots() => active.roots.Concat(ddol.roots).Where(g => !g.destroyed).ToArray();

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive) =>
			AllObjects().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type));

		internal static GameObject FindGameObject(string path) => FindAll(path).FirstOrDefault();

		// Every active object at a '/'-path, in hierarchy order: GameObject.Find gives the first.
		public static IEnumerable<GameObject> FindAll(string path)
		{
			bool rootOnly = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in AllObjects())
			{
				if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform; bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentValue; ok = t != null && t.gameObject.name == parts[i]; }
				if (ok && (!rootOnly || t.parentValue == null)) yield return g;
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g == null || g.isPrefab || g.transform.parentValue != null || g.sceneData == ddol) return;
			g.sceneData.roots.Remove(g);
			SetScene(g, ddol);
			ddol.roots.Add(g);
		}

		// ---------- destroy ----------
		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			// ScriptableObjects and prefab assets are never queued, so Destroy leaves them intact
			// and prints nothing. Unity destroys a ScriptableObject instance, and it refuses to
			// destroy an asset with an error.
			if (obj is ScriptableObject || (obj is GameObject g0 && g0.isPrefab)) return;
			destroyQueue.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy && Live(g)) DeactivateTree(g);
				foreach (GameObject d in Descendants(g, true).Reverse().ToList())
				{
					foreach (Component c in d.components.ToArray()) DestroyComponent(c, false);
					d.destroyed = true;
				}
				if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform); else g.sceneData.roots.Remove(g);
			}
			else if (obj is Component c) { if (!(c is Transform)) { DestroyComponent(c, true); c.gameObject.components.Remove(c); } }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool disable)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (disable && mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
				coroutines.RemoveAll(x => x.owner == mb);
				invokes.RemoveAll(x => x.mb == mb);
				if (mb.awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		static void ProcessDestroys()
		{
			var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
			destroyQueue.RemoveAll(d => due.Contains(d));
			foreach (var d in due) DestroyNow(d.obj);
		}

		// ---------- instantiate ----------
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? at)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				var m = new Dictionary<object, object>();
				// Every writable instance field below ScriptableObject is copied, serialized or
				// not. Unity's Instantiate copies only serialized fields, so a non-serialized
				// field there keeps the value its constructor gives.
				foreach (FieldInfo f in Fields(so.GetType(), typeof(ScriptableObject))) f.SetValue(copy, CloneValue(f.GetValue(so), m));
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			building++;
			GameObject clone;
			try
			{
				clone = CloneObject(src, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component oc && !(pair.Key is Transform)) CopyFields(oc, (Component)pair.Value, map);
			}
			finally { building--; }
			clone.name = src.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null) SetParentQuiet(t, parent, worldPositionStays);
			if (at.HasValue) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
			if (Live(clone) && clone.activeInHierarchy) ActivateTree(clone);
			return original is GameObject ? clone : (Object)map[original];
		}

		static void SetParentQuiet(Transform t, Transform p, bool worldPositionStays)
		{
			building++;
			try { SetParent(t, p, worldPositionStays); } finally { building--; }
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeSelfValue = src.activeSelfValue;
			if (src.transform is RectTransform) ReplaceTransform(g);
			Transform st = src.transform, t = g.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform sr && t is RectTransform r) { r.sizeDelta = sr.sizeDelta; r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; }
			map[src] = g; map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g; g.components.Add(n);
				if (n is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform ct in st.children)
			{
				GameObject child = CloneObject(ct.gameObject, map);
				active.roots.Remove(child);
				child.transform.parentValue = t; t.children.Add(child.transform);
			}
			return g;
		}

		static bool IsStub(Type t) => t.Assembly == typeof(Engine).Assembly;

		static IEnumerable<FieldInfo> Fields(Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral) yield return f;
		}

		static bool Serialized(FieldInfo f)
		{
			if (IsStub(f.DeclaringType)) return true;
			if (f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return IsStub(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// As Unity's serializer does for a new component: no serialized field of the game's stays null but references to objects.
		static void FillSerialized(object o, int depth)
		{
			if (depth > 6 || IsStub(o.GetType())) return;
			foreach (FieldInfo f in Fields(o.GetType(), typeof(Component)))
			{
				if (IsStub(f.DeclaringType) || !Serialized(f) || f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract) continue;
				else if (t.IsClass) { object v = Activator.CreateInstance(t, true); f.SetValue(o, v); FillSerialized(v, depth + 1); }
			}
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType(), typeof(Component)))
			{
				if (f.DeclaringType == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(f.DeclaringType) || !Serialized(f)) continue;
				f.SetValue(to, CloneValue(f.GetValue(from), map));
			}
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate one in d.GetInvocationList())
					result = Delegate.Combine(result, one.Target is Object target && map.TryGetValue(target, out var nt) ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
				return result;
			}
			if (v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var seen)) return seen;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			Type type = v.GetType();
			if (v is IList list && type.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (object e in list) nl.Add(CloneValue(e, map));
				return nl;
			}
			if (!IsStub(type) && !type.IsDefined(typeof(SerializableAttribute), false)) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			map[v] = copy;
			foreach (FieldInfo f in Fields(type, null)) f.SetValue(copy, CloneValue(f.GetValue(v), map));
			return copy;
		}

		// ---------- coroutines and Invoke ----------
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = mb };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.waiting = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			object y = co.routine.Current;
			co.resumeAt = Time.frameCount + 1;
			if (y is WaitForSeconds w) { co.waiting = w; co.resumeAt = Time.time + w.seconds; }
			else if (y is IEnumerator nested) co.waiting = StartCoroutine(co.owner, nested);
			else co.waiting = y;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			switch (co.waiting)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return !endOfFrame && Time.frameCount >= co.resumeAt;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && coroutines.Contains(co) && !co.owner.destroyed && Ready(co, endOfFrame)) Step(co);
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + time, repeat = repeat });

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.OrderBy(x => x.at).ToList())
			{
				if (!invokes.Contains(i) || i.at > Time.time) continue;
				if (i.mb.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Call(i.mb, i.method);
			}
		}

		// ---------- scenes and frames ----------
		internal static int SceneIndex(string name) => sceneNames.IndexOf(name);
		internal static string SceneName(int index) => index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;

		internal static AsyncOperation QueueLoad(string name)
		{
			if (!sceneBuilders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return null; }
			var op = new AsyncOperation();
			op.activate = () => LoadNow(name);
			pendingLoads.Add(op);
			return op;
		}

		public static void LoadNow(string name)
		{
			foreach (GameObject r in active.roots.ToArray()) DestroyNow(r);
			active.loaded = false;
			active = new SceneData { name = name, handle = nextHandle++, buildIndex = SceneIndex(name) };
			building++;
			try { sceneBuilders[name](); }
			catch (Exception e) { LogException(e); }
			finally { building--; }
			foreach (GameObject r in active.roots.ToArray()) if (!r.destroyed && r.activeSelfValue) ActivateTree(r);
		}

		static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled && !mb.gameObject.isPrefab) { mb.started = true; Call(mb, "Start"); }
			}
		}

		// One frame of the player loop: scene activation, Start, Update, coroutines, tweens, LateUpdate, end of frame.
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			foreach (AsyncOperation op in pendingLoads.ToList())
				if (op.allowSceneActivation) { pendingLoads.Remove(op); op.activate(); op.Finish(); }
			RunStarts();
			Action early = earlyUpdate; earlyUpdate = null;
			updating = true;
			try { early?.Invoke(); } catch (Exception e) { LogException(e); }
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && mb.enabledFrame != Time.frameCount) Call(mb, "Update");
			updating = false;
			RunInvokes();
			RunCoroutines(false);
			try { onFrame?.Invoke(); } catch (Exception e) { LogException(e); }
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			RunCoroutines(true);
			ProcessDestroys();
		}

		// Drops every object, timer and scene: a fresh player, for tests.
		public static void Reset()
		{
			foreach (GameObject r in active.roots.Concat(ddol.roots).ToArray()) DestroyNow(r);
			active = new SceneData { name = "", handle = nextHandle++, buildIndex = -1 };
			behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingLoads.Clear();
			log.Clear(); exceptions.Clear(); quitRequested = false;
			Resources.ClearCache();
			DG.Tweening.DOTween.Clear();
			PlayerPrefs.Reload();
			Time.Reset();
			Input.Reset();
		}
	}
}
