/*
 * Shows one image from allImages at a time, wrapping to the first after the last. Because
 * imageIndex starts at -1, the NextImage call in Start shows image 0.
 */
using UnityEngine;

public class CycleImages : MonoBehaviour {
	public GameObject[] allImages;
	public int imageIndex = -1;
	public bool loopImages = false;
	
	public UIImageButton cycleButton;
	public string levelToLoad;
	public string eventName;
	// Use this for initialization
	void Start () {
	
		NextImage();
	}
	
	public void NextImage()
	{
		
		if(imageIndex < allImages.Length - 1)
			imageIndex++;
		else
		{
			imageIndex = 0;
			
		}
		enableImages(false);
		allImages[imageIndex].SetActiveRecursively(true);
		
		// Without looping, reaching the last image changes the button's child UILabel text to
		// "continue".
		if(!loopImages)
		{
			if(imageIndex == allImages.Length -1)
			{
				
				UILabel tempLabel = cycleButton.transform.GetComponentInChildren<UILabel>() as UILabel;
				if(tempLabel)
					tempLabel.text = "continue";
				
			}
		}
		
	}
	
	void enableImages(bool flag)
	{
		foreach(GameObject g in allImages)
			g.SetActiveRecursively(flag);
		
	}
	
}
