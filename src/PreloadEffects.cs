/*
 * Warms up effects shortly after the scene starts. After 0.2 seconds it loads the CarFlames
 * resource, then spawns an active but muted copy of the child named by the session's effectToUse
 * and calls its ShatterScreen hit on this object.
 */
using UnityEngine;
using System.Collections;

public class PreloadEffects : MonoBehaviour 
{
	UnityEngine.Object flame_preload;
	GameSession session;
	
	IEnumerator Start () 
	{
		session = GameSession.instance;

		yield return new WaitForSeconds(0.2f);
		// preload flame effect
		
		flame_preload = Resources.Load("CarFlames");
		GameObject go = gameObject;
		GameObject tntExplosion = utiles.findChildByName(gameObject,session.effectToUse,false);
		if(tntExplosion==null){
			Debug.LogError(session.effectToUse+" not found !!"+session.effectToUse);
			yield break;
		}
		var t = tntExplosion.transform;
		var copy = (GameObject)Instantiate((t.gameObject), t.position, t.rotation);
		copy.SetActive( true );
		copy.audio.volume = 0;
		ShatterScreen shatter = copy.GetComponent<ShatterScreen>();
		shatter.OnCarHit(go,null);
	}	
}
