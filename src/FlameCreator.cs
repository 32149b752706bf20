/*
 * Keeps a car on fire for a limited time. Start adds an ObjectFlameCreator to the CarControl's two
 * rear wheels, and the onFire setter pushes the new state and creationDist to every such child
 * component. Update switches the fire off once fireTime seconds have passed since the last
 * FireToggle.
 */
using UnityEngine;

public class FlameCreator : MonoBehaviour
{
	public float          creationDist = 1;
	private bool          _onFire = false;
	public  bool          onFire
	{
		get { return _onFire; }
		set {
			// Setting the current value again returns here, so children are touched only on a real
			// change.
			if(value == _onFire)
			{
				return;
			}
			ObjectFlameCreator[] ofcs = GetComponentsInChildren<ObjectFlameCreator>();
			foreach(ObjectFlameCreator ofc in ofcs)
			{
				ofc.onFire = value;
				ofc.creationDist = creationDist;
			}
			_onFire = value;
		}
	}
	public bool          fireItUp   = false;
	public float          fireTime  = 10;
	private CarControl carControl;
	private GameObject roundParticlePrefab;
	// Use this for initialization
	void Start()
	{
		carControl = GetComponent<CarControl>();
		
		ObjectFlameCreator ofc = carControl.WheelRL.gameObject.AddComponent<ObjectFlameCreator>();
		ofc.carWheel = carControl.WheelRL;
		ofc = carControl.WheelRR.gameObject.AddComponent<ObjectFlameCreator>();
		ofc.carWheel = carControl.WheelRR;
	}
	private float elapsedTime = 0;
	// Update is called once per frame
	void Update()
	{
		if(!onFire)
		{
			return;
		}
		elapsedTime += Time.deltaTime;
		if(elapsedTime >= fireTime)
		{
			onFire = false;
			return;
		}
	}
	public void FireToggle()
	{		
		if(!onFire)
		{
			onFire = true;
		}
		// While already burning this only restarts the timer, giving another full fireTime from
		// now.
		elapsedTime = 0;
	}
}
