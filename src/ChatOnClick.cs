/*
 * Runs a per-frame state machine that lets the player click an object carrying a
 * DialogSystemComponent, then turns the player and that object to face each other. Idle raycasts
 * on click, StartAiming records the pick, and Aiming rotates both until the picked object nearly
 * faces the player, then moves to ShowDialogs.
 */
using UnityEngine;

public class ChatOnClick : MonoBehaviour {

	enum ChattingState
	{
		Idle,
		StartAiming,
		Aiming,
		ShowDialogs,
		MeStart,
		MeChatting,
		ChatWithStart,
		ChatWithChatting,
		ChatWithEnd
	}
	public enum DialogSelectingMode
	{
		FirstEnabled,
		Random
	}
	public float rayLength;
	public float AimSpeed;
	public DialogSelectingMode dialogSelecting;	

	GameObject oldPickedObject;
	GameObject currentPickedObject;

	ChattingState state;
	// Use this for initialization
	void Start () 
	{
		state = ChattingState.Idle;

		switch(dialogSelecting)
		{
			case DialogSelectingMode.FirstEnabled:
				break;
			case DialogSelectingMode.Random:
				break;

		}

		
	}
	// Update is called once per frame
	void Update () {

		switch(state)
		{
			case ChattingState.Idle:
				UpdateIdle();
				break;
			case ChattingState.StartAiming:
				UpdateStartAiming();
				break;
			case ChattingState.Aiming:
				UpdateAiming();
				break;
			case ChattingState.ShowDialogs:
				UpdateShowDialog();
				break;
		}
	}
	void UpdateIdle()
	{
	// Ray castor for testing the NPC picked by user.

		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			// Only hits within rayLength count, and the component must be on the hit collider's
			// own GameObject.
			if(Physics.Raycast(ray, out hitInfo,rayLength))
			{
				if(hitInfo.collider.gameObject.GetComponent("DialogSystemComponent"))
				{
					currentPickedObject = hitInfo.collider.gameObject;
					Debug.Log("currentPickedObject  : "+ currentPickedObject);
					state = ChattingState.StartAiming;
				}
			}
		}
	
	}

	void UpdateStartAiming()
	{
	// Update the state when user choose an NPC
		oldPickedObject = currentPickedObject;
		state = ChattingState.Aiming;
	}

	void UpdateAiming()
	{
	// Let the user and npc are facing each other
		Vector3 vecToTarget = currentPickedObject.transform.position - transform.position;
		// Skipped when both positions coincide, since LookRotation needs a non-zero direction.
		if(vecToTarget.sqrMagnitude > 0.0f)
		{
			Quaternion oldQuaternion = Quaternion.LookRotation(vecToTarget);
			Quaternion rotation = Quaternion.LookRotation(-vecToTarget);
			// Each frame both turn a fraction AimSpeed*deltaTime of the remaining angle; with
			// AimSpeed 2 at 0.02 s per frame that is 4%.
			transform.rotation = Quaternion.Slerp(transform.rotation, oldQuaternion,AimSpeed*Time.deltaTime);

			currentPickedObject.transform.rotation = Quaternion.Slerp (currentPickedObject.transform.rotation, rotation, AimSpeed * Time.deltaTime);

			// Only the picked object's alignment is tested: within 5 degrees of facing the player
			// ends aiming.
			float dot = Quaternion.Angle(currentPickedObject.transform.rotation,rotation);
			if(Mathf.Abs(dot) < 5)
			{
				state = ChattingState.ShowDialogs;
			}
		}
	}
	void UpdateShowDialog()
	{
	}

}
