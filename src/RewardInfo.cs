/*
 * Shows one of three reward panels depending on whether the player owns a drift club, belongs to
 * one, or has none. For an owner it also animates a progress bar toward the club's points as a
 * share of 25000. It does this through progressToReach and a coroutine that raises the bar one
 * step every progressFillSpeed seconds.
 */
using UnityEngine;
using System.Collections;

public class RewardInfo : MonoBehaviour {
	
	public progressBarGUI progress;
	public GameObject ownerReward;
	public GameObject memberReward;
	public GameObject defaultReward;
	private int progressToReach;
	
	public float progressFillSpeed=0.01f;
	
	// Use this for initialization
	void Start () {
	
		if(progress==null)progress=GetComponentInChildren<progressBarGUI>();
		
		// With no manager instance, no panel is changed and the scene keeps its editor state.
		if(DriftClubManager.instance!=null){
		
			if(DriftClubManager.instance.joinedClub!=null)
			{
				if(DriftClubManager.instance.joinedClub.club_info.ownerId.Equals(ConfigFile.UserId)){
					
					showOwnerInfo();
				}
                else
				{
					showMemberInfo();
				}
				
			}else{
				showDefaultInfo();
			}
		}
	}
	
	void showOwnerInfo(){
		if(defaultReward!=null)
			defaultReward.SetActive(false);
		if(memberReward!=null)
			memberReward.SetActive(false);
		if(ownerReward!=null)
			ownerReward.SetActive(true);
		

		float dist= DriftClubManager.instance.joinedClub.club_info.point;
		// Example: 12500 points gives 0.5, then 50, so the bar fills to 50; points above 25000 are
		// clamped to 100.
		dist= dist/25000;

		dist *= 100.0f;
		
		
		if(progress!=null){
			
			progress.gameObject.SetActive(true);
			progress.progress=0;
			
			progressToReach = (int)Mathf.Clamp (dist, 0, 100);
			
			StopCoroutine (startFilling());
			StartCoroutine (startFilling());
			
		}
		
	}
	
	IEnumerator startFilling(){
		
		// The loop body runs before the check, so progress always advances at least one step.
		do{
			progress.progress++;
			yield return new WaitForSeconds(progressFillSpeed);
		}while(progress.progress<progressToReach);
		
	}
	
	
		
	void showMemberInfo(){
		if(defaultReward!=null)
			defaultReward.SetActive(false);
		
		if(ownerReward!=null)
			ownerReward.SetActive(false);
		if(memberReward!=null)
			memberReward.SetActive(true);
		
		
		if(progress!=null){
			
			progress.gameObject.SetActive(true);
			progress.progress=0;
				
		}
		
	}

	void showDefaultInfo(){
		
		if(ownerReward!=null)
			ownerReward.SetActive(false);
		if(memberReward!=null)
			memberReward.SetActive(false);
		
		if(progress!=null)
			progress.gameObject.SetActive(false);
		

		if(defaultReward!=null)
			defaultReward.SetActive(true);

	}
	
	
	/// <summary>
	/// Destroys the whole root hierarchy this object sits in, not just this component.
	/// </summary>
	void CloseInfo(){
		DestroyImmediate(this.transform.root.gameObject);
	}

}
