/*
 * Shows a number of up to four digits by copying sprite names. Each child named digit1 to digit4
 * takes the sprite of the sourceObject child whose index equals that digit, with digit1 as units
 * and digit4 as thousands. Values outside 0..9999 are clamped.
 */
using UnityEngine;

/*
 * Class for saving the number of the RPM in an array and controlling it
*/
public class rpmNumber : MonoBehaviour {
	string[] temp;
    
    /// <summary>
    /// id 4 picks the thousands digit, 3 the hundreds, 2 the tens, and any other id the units. For
    /// 4572 the digits are 4, 5, 7 and 2. sourceObject needs children ordered as digits 0 to 9.
    /// </summary>
    GameObject getObject(GameObject sourceObject, int speedVal,int id)
    {
        if (speedVal < 0)
            speedVal = 0; else if (speedVal > 9999)
            speedVal = 9999;
			int digit4=speedVal / 1000;
        if (id == 4)
        {
            return sourceObject.transform.GetChild(digit4).gameObject;
        }
			int digit3=(speedVal - digit4 * 1000) / 100;
        if (id == 3)
        {
            return sourceObject.transform.GetChild(digit3).gameObject;
        }
			int digit2=(speedVal - digit4 * 1000 - digit3 * 100 ) / 10;
        if (id == 2)
        {
            return sourceObject.transform.GetChild(digit2).gameObject;
        }
			int digit1=(speedVal - digit4 * 1000 - digit3 * 100 - digit2 * 10 ) / 1;
            return sourceObject.transform.GetChild(digit1).gameObject;


    }
	// set the speedo values
	public void setNumberSpeed (int speedVal ,GameObject sourceObject) {

        temp = new string[5];

        for (int a = 1; a < 5; a++)
        {
            temp[a-1]= "digit" + a;
        }

        for (int i = 1; i <= 4 ; i++)
        {
            // A missing digit child, or one without a UISprite, is logged and left unchanged.
            Transform currentObject = transform.FindChild(temp[i - 1]);
            if (currentObject == null)
            {
                Debug.Log("digit not exist type : " + temp[i-1]);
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
            currentSprite.spriteName = currentGameObjectSprite.spriteName;
        }
        
	}
}
