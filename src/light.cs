using UnityEngine;

public class light : MonoBehaviour {
	public float startY = 191.0f;
	public float range = 300.0f;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
			// Swings between startY - range and startY + range, one full cycle every 6π seconds.
			transform.position = new Vector3(transform.position.x, startY + range * Mathf.Cos(Time.time / 3.0f), transform.position.z);
	}
}
