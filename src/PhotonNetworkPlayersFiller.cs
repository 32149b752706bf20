/*
 * Keeps one icon per Photon player below this object. DoFill clears the children once, then
 * repeats after each end of frame plus two seconds. Each pass takes the existing
 * PhotonUpdatePlayerIcon children in order, reuses them for the players, instantiates playerPref
 * when it runs out, and destroys the icons left over. Each icon is set from its player and then
 * fixed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhotonNetworkPlayersFiller : MonoBehaviour
{
	public GameObject playerPref;
	public float cellHeight;
	public RoomInfo room;

	void Start()
    {
	}

	void OnEnable()
	{
		Debug.Log("start NetworkPlayersFiller");
		StartCoroutine("DoFill");
	}

	void OnDisable()
	{
		Debug.Log("stop NetworkPlayersFiller");
		StopCoroutine("DoFill");
	}

	IEnumerator DoFill()
	{
		utiles.ClearChildren(this.transform);
		while(true)
		{
		List<PhotonUpdatePlayerIcon> icons = new List<PhotonUpdatePlayerIcon>();
		icons.AddRange(gameObject.GetComponentsInChildren<PhotonUpdatePlayerIcon>());
		
        if (PhotonNetwork.playerList == null)
        {
            yield return new WaitForEndOfFrame();
        }	

		bool masterChanged = false;
		
		if (!masterChanged)
        {
			// count numbers only non-null players, so null entries leave no gap in the rows.
			int count = 0;
			foreach(PhotonPlayer player in PhotonNetwork.playerList )
			{
                if (player == null)
                    continue;

				count ++;
				Vector3 targetPosition = this.transform.position;
				Vector3 targetScale = playerPref.transform.localScale;
				
				// Player n goes (n-1)*cellHeight below this object in world space; with cellHeight
				// 30 the third player is 60 lower.
				targetPosition.y -= (count - 1) * cellHeight;
				
				GameObject o = null;
				if(icons.Count > 0)
				{
					o = icons[0].gameObject;
					icons.RemoveAt(0);
					o.transform.position = targetPosition;
				}
				else
					o = Object.Instantiate(playerPref,targetPosition,Quaternion.identity) as GameObject;
				
				PhotonPlayerInformation  info		=	o.GetComponent<PhotonPlayerInformation>();
				PhotonUpdatePlayerIcon   icon        =	o.GetComponent<PhotonUpdatePlayerIcon>();
				
				info.Set(player);
				icon.Fix();
				
				// Only new instances have no parent. They are attached here, start flattened with
				// y scale zero and are placed at the local origin.
				if(o.transform.parent == null)
				{
					o.transform.parent = this.transform;
					targetScale.y  = 0;
					o.transform.localScale = targetScale;
					o.transform.localPosition = Vector3.zero;
				}
				
				// UIPanel and UIDragCamera are removed from every icon on every pass, including
				// instances made from playerPref.
				UIPanel panel = o.GetComponent<UIPanel>();
				if(panel)
				{
					Destroy(panel);
				}
				icon.targetScale = targetScale;
				
				UIDragCamera dragCamera = o.GetComponent<UIDragCamera>();
				if(dragCamera)
				{
					Destroy(dragCamera);
				}
				
				
			}

            while (icons.Count > 0)
			{
				// Icons left after the last player are destroyed at once, so the next pass does
				// not find them.
				DestroyImmediate(icons[0].gameObject,true);
				icons.RemoveAt(0);
			}
		}
		else
			GuiManager.ShowServerStarted();

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2);
		}
	}
	
	void OnDestroy()
    {
	}
}
