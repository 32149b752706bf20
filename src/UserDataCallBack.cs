/*
 * Forwards UserDataIsChanged as an OnUserDataChanged message to every component on this
 * GameObject; the empty handler here makes sure at least one receiver exists.
 */
using UnityEngine;

public class UserDataCallBack : MonoBehaviour {

    // Use this for initialization
	void Start () {
	
	}

    public void UserDataIsChanged()
    {
        gameObject.SendMessage("OnUserDataChanged");
    }

    void OnUserDataChanged()
    {

    }

}
