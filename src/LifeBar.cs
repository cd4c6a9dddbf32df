using UnityEngine;

public class LifeBar : MonoBehaviour {

	
	Transform target;
	// Use this for initialization
	void Start () {
		
		target = FindObjectOfType<CameraControl>().transform;
		
	}
 
	// Update is called once per frame
	void Update () {
		 // Matches the camera's rotation plus a 90° roll. The camera is found once in Start.
		 transform.rotation = target.rotation * Quaternion.Euler(0,0,90);
	}
}
