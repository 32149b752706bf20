/*
 * Sets the alpha of every UISprite and UILabel under a target when its grid item is selected or
 * unselected. Each colour keeps its RGB and takes selectedAlpha or unselectedAlpha.
 */
using UnityEngine;

public class UIGridChangeAlphaOnSelect : MonoBehaviour {
	public GameObject target;
	public float selectedAlpha;
	public float unselectedAlpha;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnSelectItem () {
		// The component's enabled state follows the selection: true here, false in OnUnSelectItem.
		enabled = true;
		// With no target set, the component's own object is used.
		GameObject go = !target ? gameObject : target;
				UISprite[] sprites = go.GetComponentsInChildren<UISprite> ();

				foreach (UISprite sprite in sprites) {
						Color temp;
						
						// Only alpha is replaced; red, green and blue are carried over.
						temp = new Color (sprite.color.r, sprite.color.g, sprite.color.b, selectedAlpha);
						sprite.color = temp;
				}
		{
						UILabel[] labels = go.GetComponentsInChildren<UILabel> ();
						
						foreach (UILabel label in labels) {
								Color temp;
				
								temp = new Color (label.color.r, label.color.g, label.color.b, selectedAlpha);
								label.color = temp;
				
				}
		}
	}
	
	void OnUnSelectItem () {
		enabled = false;
		GameObject go = !target ? gameObject : target;
				UISprite[] sprites = go.GetComponentsInChildren<UISprite> ();
				
				foreach (UISprite sprite in sprites) {
						Color temp;

						temp = new Color (sprite.color.r, sprite.color.g, sprite.color.b, unselectedAlpha);
						sprite.color = temp;
				}
		{
				UILabel[] labels = go.GetComponentsInChildren<UILabel> ();
				
				foreach (UILabel label in labels) {
						Color temp;
				
						temp = new Color (label.color.r, label.color.g, label.color.b, unselectedAlpha);
						label.color = temp;
				
				}
		}
	}
}
