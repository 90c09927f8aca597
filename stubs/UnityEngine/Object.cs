// A plain stand-in for the Unity engine: objects, components and the hierarchy, as far as
// the game's scripts call them. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Object has no equality override here, so a destroyed object never compares equal to null,
	/// unlike in Unity, where it does.
	/// </summary>
	public class Object {
		public string name;

		// Copies the whole hierarchy and what a prefab keeps of each component.
		public static GameObject Instantiate(GameObject original) {
			GameObject clone = Clone(original);
			clone.name = original.name + "(Clone)";
			// Only OnEnable runs on the clone here; Unity also calls Awake on each script before
			// it.
			if(clone.activeSelf) clone.Enabled();
			return clone;
		}

		static GameObject Clone(GameObject original) {
			GameObject clone = new GameObject(original.name);
			clone.activeSelf = original.activeSelf;
			RectTransform from = (RectTransform)original.transform, to = (RectTransform)clone.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.anchoredPosition = from.anchoredPosition;
			to.sizeDelta = from.sizeDelta;
			foreach(Component c in original.components.Where(c => !(c is Transform))) {
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					// Only public fields are copied, and List fields are left out, unlike Unity,
					// which also copies serialized private fields and lists; references into the
					// copied hierarchy still point at the original, where Unity redirects them to
					// the clone.
					if(f.IsNotSerialized || !Kept(f.FieldType)) continue;
					object v = f.GetValue(c);
					f.SetValue(copy, v is Array a ? a.Clone() : v);
				}
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			foreach(Transform child in original.transform.children.ToList()) {
				Clone(child.gameObject).transform.SetParent(clone.transform);
			}
			return clone;
		}

		static bool Kept(Type t) {
			return t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			if(obj != null) Engine.destroyed.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return Engine.roots.ToList().SelectMany(r => r.Tree(true)).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			// Deactivating calls nothing here, whereas Unity runs OnDisable.
			if(!was && activeInHierarchy) Enabled();
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if(activeInHierarchy && c is MonoBehaviour b) b.Call("OnEnable");
			return c;
		}

		// Objects active in the hierarchy only.
		public static GameObject Find(string name) {
			return Engine.roots.ToList().SelectMany(r => r.Tree(true)).FirstOrDefault(g => g.name == name);
		}

		// This object and its descendants, depth first; activeOnly skips inactive branches.
		internal IEnumerable<GameObject> Tree(bool activeOnly) {
			if(activeOnly && !activeSelf) yield break;
			yield return this;
			foreach(Transform child in transform.children.ToList())
				foreach(GameObject g in child.gameObject.Tree(activeOnly)) yield return g;
		}

		// Runs OnEnable on what has just become active in the hierarchy.
		internal void Enabled() {
			foreach(GameObject g in Tree(true).ToList())
				foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) b.Call("OnEnable");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// Itself first, then active descendants.
		public T GetComponentInChildren<T>() {
			T own = gameObject.GetComponent<T>();
			if(own != null) return own;
			foreach(Transform child in transform.children) {
				if(!child.gameObject.activeSelf) continue;
				T found = child.GetComponentInChildren<T>();
				if(found != null) return found;
			}
			return default(T);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Script messages are found by name, as Unity does.
		internal object Call(string method) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(this, null);
		}

		// Runs at once up to the first yield, then one step a frame.
		public void StartCoroutine(string methodName) {
			IEnumerator routine = (IEnumerator)Call(methodName);
			if(routine.MoveNext()) Engine.coroutines.Add(routine);
		}
	}

	public class Transform : Component {
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int i) {
			return children[i];
		}

		public void SetParent(Transform p) {
			bool was = gameObject.activeInHierarchy;
			if(parent != null) parent.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parent = p;
			if(p != null) p.children.Add(this);
			else Engine.roots.Add(gameObject);
			if(!was && gameObject.activeInHierarchy) gameObject.Enabled();
		}

		public void SetSiblingIndex(int i) {
			parent.children.Remove(this);
			parent.children.Insert(i, this);
		}

		// Children by name, inactive ones too; "a/b" walks down.
		public Transform Find(string path) {
			Transform t = this;
			foreach(string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if(t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}
