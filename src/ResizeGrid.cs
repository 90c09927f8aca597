using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[ExecuteInEditMode]
public class ResizeGrid : MonoBehaviour {

	void Update() {
		GridLayoutGroup glg = GetComponent<GridLayoutGroup>();

		// Columns come from the current width; a width smaller than one cell still gives 1 column.
		int columns = Mathf.Max(1, Mathf.FloorToInt(GetComponent<RectTransform>().sizeDelta.x / (glg.cellSize.x + glg.spacing.x)));
		// Rows are rounded up, so 7 children in 3 columns give 3 rows.
		int rows = Mathf.CeilToInt(transform.childCount / (float)columns);
		GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, rows*(glg.cellSize.y+glg.spacing.y));
	}
}
