// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour, ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, DontSaveInBuild = 16, HideAndDontSave = 61, DontSave = 52 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId = 1;
		internal bool destroyed;
		internal readonly int id = nextId++;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public HideFlags hideFlags { get; set; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;
		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, false, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, (position, rotation));
		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, null, false, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Instantiate(original, parent, false, (position, rotation));
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)Engine.FindObjects(typeof(T), includeInactive).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal Engine.SceneData sceneData;
		internal bool isPrefab;
		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			bool rect = types.Contains(typeof(RectTransform));
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Created(this);
			foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public SceneManagement.Scene scene => new SceneManagement.Scene(sceneData);
		public void SetActive(bool value) => Engine.SetActive(this, value);
		public Component AddComponent(Type type) => Engine.AddComponent(this, type);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => !c.destroyed && c is T);
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Engine.Descendants(this, includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}
		/// <summary>
		/// The options argument is not passed on, so RequireReceiver and DontRequireReceiver behave
		/// alike here.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.SendMessage(this, methodName, value);
		public static GameObject Find(string name) => Engine.FindGameObject(name);
		/// <summary>
		/// A tag no object carries gives an empty array, where Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public override string name { get => gameObject != null ? gameObject.name : base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get => parentValue; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
		public Vector3 position
		{
			// Parent rotation is left out: world position is the parent's position plus the local
			// offset scaled axis by axis, whereas Unity also rotates it. Example: parent at
			// (1,0,0) with scale (2,2,2) and local (1,0,0) gives (3,0,0) at any parent rotation.
			get => parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition);
			set { if (parentValue == null) localPosition = value; else { Vector3 s = parentValue.lossyScale, d = value - parentValue.position; localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z)); } }
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Quaternion rotation { get => parentValue == null ? localRotation : parentValue.rotation * localRotation; set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) => Engine.SetParent(this, p, worldPositionStays);
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Same value as localPosition, so the anchor and pivot offsets that Unity counts in do not
		/// shift it.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// Size is sizeDelta alone; Unity adds the anchor span times the parent's size, so
		/// stretched anchors give a different rect there.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
		public void GetWorldCorners(Vector3[] corners)
		{
			Vector3 p = position, s = lossyScale; Rect r = rect;
			corners[0] = p + new Vector3(r.xMin * s.x, r.yMin * s.y); corners[1] = p + new Vector3(r.xMin * s.x, r.yMax * s.y);
			// Corners are scaled but not rotated, whereas Unity transforms them by the full world
			// matrix; the order is bottom-left, top-left, top-right, bottom-right.
			corners[2] = p + new Vector3(r.xMax * s.x, r.yMax * s.y); corners[3] = p + new Vector3(r.xMax * s.x, r.yMin * s.y);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled { get => enabledValue; set => Engine.SetEnabled(this, value); }
		public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waiting;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;
		internal int enabledFrame;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 1).Invoke(this, new[] { value }));
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = type.Name; return o; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal Action activate;
		internal bool doneValue;
		bool allow = true;
		public bool isDone => doneValue;
		/// <summary>
		/// Progress is a fixed 0.9 until Finish sets it to 1, with none of the intermediate values
		/// Unity reports while loading.
		/// </summary>
		public float progress => doneValue ? 1f : 0.9f;
		public bool allowSceneActivation { get => allow; set { allow = value; } }
		internal void Finish() { doneValue = true; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type t) { types = new[] { t }; }
		public RequireComponent(Type t, Type t2) { types = new[] { t, t2 }; }
		public RequireComponent(Type t, Type t2, Type t3) { types = new[] { t, t2, t3 }; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

