/*
 * A pickup, item 0 or 1, that reports its spawn to GameData. On contact with any CarControl it
 * either hides itself during replays, or records the pickup for the session's player car and
 * removes itself from play. During replays, Update drives its animation from the elapsed field.
 */
using UnityEngine;

public class SupplySupportItem : MonoBehaviour {
	
	private PhotonView photon;
	private GameSession session;
	public int item = 0; //0:nos, 1:Missile

	Animation anim;
	internal float elapsed;

	void Start()
	{
		session = GameSession.instance;
		if (photon == null) {
			photon = gameObject.GetComponent<PhotonView>();
		}

		GameData.ItemSpawnedAt(transform.position, item);

		anim = GetComponent<Animation>();
	}

	void Update()
	{
		if (!session.IsReplay) return;
		if (anim == null) return;

		if (!anim.isPlaying) anim.Play();
		// Seeking to elapsed each frame keeps the animation in step with replay time rather than
		// letting it run freely.
		anim[anim.clip.name].time = elapsed;
	}

	void OnDisable()
	{
		Debug.Log("OnDisable " + gameObject.name);
	}

	void OnDestroy()
	{
		Debug.Log("OnDestroy " + gameObject.name);
	}

	void OnCollisionEnter(Collision collision) {
		    print("OnCollisionEnter  " + collision.ToString());

		CarControl cc = collision.gameObject.GetComponent("CarControl")as CarControl;
		if(cc!=null){
			if (session.IsReplay) {
				this.gameObject.SetActive(false);
				return;
			}
			if(RelayGUIInput.instance!=null && session.PlayerCar==cc.gameObject){
				
				GameData.ItemCollectedAt(transform.position, item);
				if(item==0)	{
					RelayGUIInput.instance.ShowAdd10NosEffect();
				}
			}

			if(photon == null){
				photon = gameObject.GetComponent<PhotonView>();	
			}
			
			photon.transform.parent = null;
			
			// The client that owns the PhotonView destroys it over the network; other clients move
			// it far away.
			if(photon.isMine){
				
				PhotonNetwork.Destroy(photon);
			}else{
				transform.position = new Vector3(9999, 99999, 99999);
			}
		}
	}
}
