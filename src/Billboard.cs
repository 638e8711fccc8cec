using UnityEngine;

public class Billboard : MonoBehaviour {

	private Transform cameraTransform;
	private Transform myTransform;
	
	// Use this for initialization
	void Start () {
		cameraTransform = Camera.mainCamera.transform;
		myTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(cameraTransform != null) {
			myTransform.LookAt(cameraTransform.position, -Vector3.up);
		}
	}
}
