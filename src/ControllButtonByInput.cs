/*
 * Each frame, the button and its children are active only while the input holds at least one
 * character.
 */
using UnityEngine; 

public class ControllButtonByInput: MonoBehaviour
{
	public UIButton button;
	public UIInput input;
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
      if (button != null && input != null)
      {
          button.gameObject.SetActiveRecursively(input.text.Length > 0);
      }
	}
}
