/*
 * Handles one part of an on-screen message box: its text, a button, an icon or an input field.
 * Assigning Text pushes the string to the first UILabelDynamic found among the children. On a
 * press, a button sends command to sender and an input field sends command with text as its
 * argument. Every press or release closes the message through GuiManager.DestroyOkMessage.
 */
using UnityEngine;

public class message_button_element : MonoBehaviour 
{
	
	public enum ElementType
	{
		Message,
		Button1,
		Button2,
		Extra,
		Icon,
		InputField,
	}
	
	public ElementType type = ElementType.Message;
   
    private string text;
    [HideInInspector]
    public string Text
    {
        get
        {
            return text;
        }

        set
        {
            text = value;
            UILabelDynamic label = gameObject.GetComponentInChildren<UILabelDynamic>(); 
                if (label != null)
                {
                    label.TextKey = text;
                   
                }
        }
    }

    public void OnEnable()
    {
         Debug.Log("Enabled");
    }
	
	[HideInInspector]
	public GameObject sender = null;
	public string command = string.Empty;
	
	private void OnPress( bool isPressed )
	{
		if (isPressed)
		{
			if ((command != string.Empty)&&((type == ElementType.Button1)||(type == ElementType.Button2)))
			{
				if (sender != null)
				{
					sender.SendMessage(command);
				}
			}
			
			if ((command != string.Empty)&&(type == ElementType.InputField))
			{
				if (sender != null)	
				{
					sender.SendMessage(command,text);
				}
			}
			
		}
		// Runs on release as well as on press, so the message closes either way.
		GuiManager.DestroyOkMessage();
	}
}
