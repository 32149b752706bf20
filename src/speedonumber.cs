/*
 * Shows a number of up to three digits by copying sprite names. Each child named digit1 to digit3
 * takes the sprite of the sourceObject child whose index equals that digit, with digit1 as units.
 * Values outside 0..999 are clamped, and sourceObject's children must be ordered as digits 0 to 9.
 */
using UnityEngine;

/*
 * Class for saving the 3 numbers of the speed meter in an 
 * array to display them
 */
public class speedoNumber : MonoBehaviour {
    
    string[] temp;
    GameObject getObject(GameObject sourceObject, int speedVal,int id)
    {
        if (speedVal < 0)
            speedVal = 0; else if (speedVal > 999)
            speedVal = 999;
			// For 507 the digits are 5 for hundreds, 0 for tens and 7 for units. id 3 returns the
			// hundreds child, 2 the tens, and any other id the units.
			int digit3=speedVal / 100;
        if (id == 3)
        {
            return sourceObject.transform.GetChild(digit3).gameObject;
        }
			int digit2=(speedVal - digit3 * 100) / 10;
        if (id == 2)
        {
            return sourceObject.transform.GetChild(digit2).gameObject;
        }
			int digit1=(speedVal - digit3 * 100 - digit2 * 10) / 1;
            return sourceObject.transform.GetChild(digit1).gameObject;


    }
	// set the speedo values
	public void setNumberSpeed (int speedVal ,GameObject sourceObject) {
        // The name table is built once and reused. Its fourth slot stays null because only three
        // digits are looked up.
        if (temp == null || temp.Length<4)
        {
            temp = new string[4];
            for (int a = 1; a < 4; a++)
            {
                temp[a - 1] = "digit" + a;
            }
        }

        for (int i = 1; i <= 3; i++)
        {
            Transform currentObject = transform.FindChild(temp[i - 1]);
            if (currentObject == null)
            {
                Debug.Log("digit not exist type : " + temp[i - 1]);
                continue;
            }
            UISprite currentSprite = currentObject.GetComponent<UISprite>();
            if (currentSprite == null)
            {
                Debug.Log("wrong digit type : " + currentObject);
                continue;
            }
            GameObject currentGameObject = getObject(sourceObject, speedVal, i);
            UISprite currentGameObjectSprite = currentGameObject.GetComponent<UISprite>();
            // A source child without a UISprite leaves that display digit showing its old sprite.
            if (currentGameObjectSprite != null) {
                currentSprite.spriteName = currentGameObjectSprite.spriteName;
            }
        }
        
	}
}
