// A plain stand-in for the Unity engine's player loop. Not Unity API: the example and the
// tests drive frames and clicks through it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();
		internal static List<Object> destroyed = new List<Object>();
		static GameObject clickNext;
		internal static GameObject clicked;

		// The Starts due, every Update in hierarchy order, the coroutine steps, then the Destroys.
		public static void RunFrame() {
			clicked = clickNext;
			clickNext = null;
			List<MonoBehaviour> active = roots.ToList().SelectMany(r => r.Tree(true))
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach(MonoBehaviour b in active.Where(b => !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach(MonoBehaviour b in active.Where(b => b.gameObject.activeInHierarchy)) b.Call("Update");
			foreach(IEnumerator routine in coroutines.ToList()) {
				if(!routine.MoveNext()) coroutines.Remove(routine);
			}
			foreach(Object o in destroyed) {
				if(o is Component c) c.gameObject.components.Remove(c);
				else if(o is GameObject g) {
					g.transform.SetParent(null);
					roots.Remove(g);
				}
			}
			destroyed.Clear();
			clicked = null;
		}

		// A left click on this object, seen by the next frame.
		public static void Click(GameObject target) {
			clickNext = target;
		}

		// An empty scene.
		public static void Reset() {
			roots.Clear();
			coroutines.Clear();
			destroyed.Clear();
			clickNext = clicked = null;
		}
	}
}
