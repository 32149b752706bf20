/*
 * Copies a UIInput's text into a PhotonNetworkHostsFiller's Filter, finding either component on
 * first use if it is not assigned; with no filler it only logs an error.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class HostsFilter : MonoBehaviour {
	public PhotonNetworkHostsFiller HostsFiller;
	
	public UIInput inputField;
	
	public void DoFilter() {
	
		if (inputField == null) {
			inputField = GetComponent<UIInput>();
		}
	
		if (HostsFiller == null) {
			HostsFiller = FindObjectOfType<PhotonNetworkHostsFiller>();
		}

		if (HostsFiller == null) {
			Debug.LogError("Hosts Filler not found!");
			return;
		}
		
		HostsFiller.Filter = inputField.text;
	}
}
