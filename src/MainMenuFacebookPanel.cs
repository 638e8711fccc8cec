/*
 * Menu panel shown while logged in to Facebook. It slides in 300 units from below on login, or at
 * Awake if already logged in, and slides down out of view on logout.
 */
using UnityEngine;

public class MainMenuFacebookPanel : MonoBehaviour {
    private Vector3 originalPosition;

    void Awake () {
        FacebookManager.loginSucceededEvent += Enter;

        FacebookManager.loggedOutEvent += Out;

        if (BravoFacebookManager.IsLogged) {

            Enter();
        }
	}

    private void Enter() {
        gameObject.SetActive(true);

        // A zero vector means no position has been recorded yet; later entries reset to the stored
        // position so each slide starts from the same place.
        if (originalPosition == Vector3.zero) {
            originalPosition = transform.localPosition;
        }
        else {
            transform.localPosition = originalPosition;
        }
        
        iTween.MoveFrom(gameObject, iTween.Hash("position", transform.localPosition + Vector3.down * 300f, "time", 1f,"islocal", true));


    }

    private void Out() {

        iTween.MoveTo(gameObject, transform.position + Vector3.down * 300f, 1f);
    }

    void OnDestroy() {
        FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -= Enter;
        FacebookManager.loggedOutEvent -= Out;

        FacebookManager.loginSucceededEvent -= Enter;
    }
}
