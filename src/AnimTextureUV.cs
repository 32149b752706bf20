using UnityEngine;

public class AnimTextureUV : MonoBehaviour 
{
	private float lastTime;

	public int uvAnimationTileX = 24; 		//Here you can place the number of columns of your sheet.
	public int uvAnimationTileY = 1; 		//Here you can place the number of rows of your sheet.
		
	public float framesPerSecond = 10.0f; 		//Here you can adjust the speed of the animation
	
	public int index = -1;
	
	public int totalFrames = 0;
	
	void Start() 
	{
		totalFrames = uvAnimationTileX * uvAnimationTileY;
		
		lastTime = Time.time;
	}
	
	void  Update()
	{
		float curTime = Time.time;
		
		float dTime = curTime - lastTime;
		
		// Advances at most one frame per 1/framesPerSecond seconds. At 10 fps that is one frame
		// every 0.1 s.
		if (dTime < (1.0f / framesPerSecond))
			return;
		
		lastTime = curTime;

		if(index < totalFrames)
			index++;
		else 
			index = 0;
		
		// One tile as a fraction of the texture. With 24x1 tiles that is (1/24, 1).
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
			

		var uIndex = index % uvAnimationTileX;
		var vIndex = index / uvAnimationTileX;   
		
		// Rows count down from the top of the texture. With 24x1 tiles, frame 3 gives offset
		// (0.125, 0).
		Vector2 offset = new Vector2(uIndex * size.x, (1.0f - size.y) - vIndex * size.y);             
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);	
		
	}

	void reset()
	{
		index = 0;
		lastTime = Time.time;
		Debug.Log("reset tex");
	}

	/// <summary>
	/// Animation runs only while some camera sees the renderer.
	/// </summary>
	void OnBecameVisible() 
	{
		enabled = true;
	}
	//Script is disabled when object becomes invisible.
	void OnBecameInvisible() 
	{
		enabled = false;
	}
}
