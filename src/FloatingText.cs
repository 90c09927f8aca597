/*
 * Moves a UI label up at 80 units per second for 1.5 seconds. Over the last second its alpha fades
 * to zero, and then it destroys itself.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
	private Vector2 velocity = new Vector2(0,80);
	private float lifeSpan = 1.5f;
	private float fadeStart = 1f;
	
	void Start () {
	}

	void Update () {
		lifeSpan -= Time.deltaTime;
		this.GetComponent<RectTransform>().anchoredPosition += velocity * Time.deltaTime;
		if(lifeSpan < fadeStart) {
			// For example, at lifeSpan 0.5 with fadeStart 1 the alpha is 0.5.
			this.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, lifeSpan / fadeStart);
		}
		if(lifeSpan <= 0) {
			Destroy (this.gameObject);
		}
	}
}
