/*
 * Moves this object around its starting local position along a random spline, repeating every
 * shakeTime seconds. Start builds the spline before recording the position. Update samples the
 * spline at elapsed/shakeTime, scales each axis by shakeAmount and adds the result to that
 * position.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	
	private CatmullRomSplines shakeSpline;
	
	public float shakeTime = 1.0f;
	
	private Vector3 orginalPosition;
	
	public Vector3 shakeAmount;
	
	private float elapsedShakeTime = 0;
	
	public iTween.LoopType shakeLoopType;
	
	public Space shakeSpace;
	
	private Vector3 shakeVec;
	
	
	private void createShakeSpline(){
		shakeSpline = new CatmullRomSplines();
		
		Vector3 tempVec = Vector3.zero;
		for(int i=0; i<20; i++){
			
			float cx = Random.Range(-1f,1f);
			float cy = Random.Range(-1f, 1f);
			float cz = Random.Range(-1f, 1f);
			
			Vector3 posVec = new Vector3(cx, cy, cz);
			
			tempVec+=posVec;
			
			shakeSpline.AddPoint(posVec); 
		}
		
		// The last point is minus the sum of the 20 random ones, so all the points sum to zero.
		// That point can lie far outside the unit cube, e.g. as far as 20 on one axis.
		shakeSpline.AddPoint(-tempVec);
    }
	
	// Use this for initialization
	void Start () {
		
		createShakeSpline();
		
		orginalPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Clamping to 0.1 keeps the division below from using zero or a negative time.
		shakeTime = Mathf.Max(shakeTime, 0.1f);
		
		elapsedShakeTime += Time.deltaTime;
		
		if(elapsedShakeTime > shakeTime)
		{
			elapsedShakeTime = 0;
		}
		
		// linear
		float t = elapsedShakeTime/shakeTime;
		
		// set the shakeVec to point
		shakeSpline.GetInterpolatedPoint(t, out shakeVec);
		
		shakeVec.x *= shakeAmount.x;
		shakeVec.y *= shakeAmount.y;
		shakeVec.z *= shakeAmount.z;
		transform.localPosition = orginalPosition + shakeVec;
		
	}
}
