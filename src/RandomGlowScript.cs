/*
 * Every WaitTime seconds, picks a random whole number and writes it to the material's
 * _TimeOffDuration property. The material comes from the renderer or, failing that, from a
 * UITexture.
 */
using UnityEngine;
using System.Collections;

public class RandomGlowScript : MonoBehaviour {
	int Randomnumber;
	public int Random1 =1;
	public int Random2 = 7;
	public int WaitTime = 7;
	
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes the upper bound, so the defaults give 1 to 6.
		StartCoroutine("Wait");	
	}
	
	Material _material;

	Material material
	{
		get 
		{
			if ( _material == null )
			{
				if( renderer )
				{
					if( Application.isPlaying )
						_material = renderer.material;
					else
						_material = renderer.sharedMaterial;
				}
				else
				{
					UITexture	uiTexture	= GetComponent<UITexture>();
					if( uiTexture )
					{
						if( Application.isPlaying )
						{
							// The UITexture gets its own copy, so the change does not reach other
							// users of the material.
							_material = new Material( uiTexture.material );
							uiTexture.material = _material;
						}
						else
							_material = uiTexture.material;
					}
				}
			}
			return	_material;
		}
	}
		
	void Reset ()
	{
		// Clears the cache so the next access looks the material up again.
		_material	= null;
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	
	
	IEnumerator Wait()
	{
		while(true)
		{
		Randomnumber = Random.Range(Random1,Random2);
		
		material.SetFloat("_TimeOffDuration", Randomnumber);
    	yield return new WaitForSeconds(WaitTime);
    	}
	}
	


	
}
