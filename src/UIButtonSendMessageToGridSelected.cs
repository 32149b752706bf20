/*
 * Acts on the object selected in a UIGridSelected. A click sends the method name in function to
 * that object. When a car is selected, the button is shown and its SprayCan animation restarts
 * only if the car has body textures; otherwise the button is hidden.
 */
using UnityEngine;

public class UIButtonSendMessageToGridSelected : MonoBehaviour
{
	public UIGridSelected grid;
	public string function;

	// Use this for initialization
	void Start ()
	{
	
	}
	
void OnClick ()
	{
				// Nothing is sent when no grid is set or nothing is selected.
				if (grid != null && grid.Selected != null) {
						grid.Selected.SendMessage (function);
				}
		}

		public void OnSelectItem (GameObject car)
		{
				CarInformations component = car.GetComponent<CarInformations> ();

				if (component != null) {
						// Any body texture name enables the texture and collider; with none, both
						// are turned off.
						if (component.allBodyTexturesNames.Length > 0) {
								UITextureDynamic cTexture = gameObject.GetComponentInChildren<UITextureDynamic> ();
								if (cTexture != null) {
										cTexture.enabled = true;
								}
								collider.enabled = true;
								Animator t = gameObject.GetComponent<Animator> ();
								t.Play ("SprayCan", -1, 0f);
						} else {
								UITextureDynamic obtt = gameObject.GetComponentInChildren<UITextureDynamic> ();
								if (obtt != null) {
										obtt.enabled = false;
								}
								collider.enabled = false;
						}
				}
		}
}
