/*
 * Idle animation started once: the object bobs one unit up and back over 2 s and sways its Y
 * rotation by 5 degrees over 1.5 s, both ping-ponging forever.
 */
using UnityEngine;

public class FacebookInGameIdleAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {

        iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + Vector3.up, "time", 2, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", transform.eulerAngles + Vector3.up * -5, "time", 1.5f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
