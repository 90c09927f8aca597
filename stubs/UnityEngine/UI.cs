// A plain stand-in for Unity's UI and event system components that the scripts use.
using System.Collections.Generic;

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Color color;
	}

	public class Button : Component {}

	public class GridLayoutGroup : Component {
		public Vector2 cellSize;
		public Vector2 spacing;
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : MonoBehaviour {
		public static EventSystem current;

		void OnEnable() {
			current = this;
		}

		// The clicked object, then each of its ancestors.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			for(Transform t = Engine.clicked.transform; t != null; t = t.parent) {
				raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
			}
		}
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) {}
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}
