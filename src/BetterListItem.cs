/*
 * A base for list rows: Awake records the authored scale, back image scale and position once, then
 * flattens the row to zero height until a subclass restores targetScale.
 */
using UnityEngine;

public class BetterListItem : MonoBehaviour {
    public GameObject backImage;
    public float backborder = 0.01f;
    public int imgsize = 100;

    protected Vector3 targetScale;
    private Vector3 imageScale;
    private Vector3 targetPosition;
    protected bool inited;
    
    /// <summary>
    /// The inited guard lets subclasses call Awake early without capturing the already flattened
    /// scale.
    /// </summary>
    protected void Awake() {
        if (inited) return;
        inited = true;
        targetScale = transform.localScale;
        imageScale = backImage.transform.localScale;
        targetPosition = transform.localPosition;
        transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
    }

    void Start() {
        
    }
	void Update () {
	
	}
}
