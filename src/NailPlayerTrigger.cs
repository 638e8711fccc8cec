/*
 * Decides what happens when this trigger hits something. A dartboard nails the driver and parents
 * this object to the board, and water crashes the bike after one second. Anything else outside the
 * Ignore Raycast layer crashes it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NailPlayerTrigger : MonoBehaviour {
	
	public DaredevilDriver driver;

	// Use this for initialization
	void Awake () {
		driver = FindObjectOfType(typeof(DaredevilDriver)) as DaredevilDriver;

	}
	
	void OnTriggerEnter (Collider _collider) {
		if(_collider.CompareTag("Dartboard")) {
			driver.Nail();
			transform.parent = _collider.transform;

		}else if(_collider.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast") && _collider.gameObject.layer != LayerMask.NameToLayer("Water")) {
        
			GameMode.GetInstance().CrashBike();
		}else if(_collider.gameObject.layer == LayerMask.NameToLayer("Water")) {
		  StartCoroutine(CrashAfterSeconds());
		}
	}

    IEnumerator CrashAfterSeconds()
    {
        yield return new WaitForSeconds(1);

        GameMode.GetInstance().CrashBike();
    }
}
