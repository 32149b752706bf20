/*
 * Fills an unset Animation reference from the same object during Awake.
 */
using UnityEngine;

public class BallAnimation : MonoBehaviour 
{
	public Animation ballAnimation;
	void Awake()
	{
		if(ballAnimation == null){
			ballAnimation = GetComponent<Animation>();
		}
	}
}
