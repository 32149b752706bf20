/*
 * Measures movement for debugging: holding R resets and starts recording, T stops it, and P logs
 * the totals.
 */
using UnityEngine;

public class TravelRecord : MonoBehaviour {
	bool record_ = false;
	Vector3 startpos_;
	Vector3 lastpos_;
	float distance_ = .0f;
	float velocityMax_ = .0f;
	float velocity_ = .0f;
	float duration_ = 0.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.R))
		{
			velocity_ = velocityMax_ = duration_ = distance_ = .0f;
			lastpos_ = startpos_ = transform.position;
			record_ = true;
		}

		if(Input.GetKey(KeyCode.T))
		{
			record_ = false;
		}

		if(record_)
		{
			var delta = transform.position - lastpos_;
			float dt = delta.magnitude;
			distance_ += dt;
			// Speed is this frame's displacement over frame time. For example, 0.5 units in 0.02 s
			// gives 25.
			velocity_ = dt/Time.deltaTime;
			velocityMax_ = Mathf.Max(velocityMax_, velocity_);
			lastpos_ = transform.position;
			duration_ += Time.deltaTime;
		}

		if(Input.GetKey(KeyCode.P))
		{
			Debug.Log(string.Format("distance_ {0}, velocity_ {1}, velocityMax_ {2}, duration_ {3}", distance_, velocity_, velocityMax_, duration_));
		}
	}
}
