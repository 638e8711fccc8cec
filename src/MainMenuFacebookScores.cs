/*
 * Scores panel tied to Facebook login. It is shown and slid in 700 units from the left on login,
 * or at Awake if already logged in, hidden at Awake otherwise, and slid back to the left on
 * logout.
 */
using UnityEngine;

public class MainMenuFacebookScores : MonoBehaviour {
    private Vector3 originalPosition;

    void Awake() {

        FacebookManager.loginSucceededEvent += Enter;

        FacebookManager.loggedOutEvent += Out;

        if (BravoFacebookManager.IsLogged) {

            Enter();

        } else {

            gameObject.SetActive(false);
        }

    }

    private void Enter() {
        gameObject.SetActive(true);

        // A zero vector marks the rest position as not yet stored; later entries snap back to it
        // before sliding.
        if (originalPosition == Vector3.zero) {
            originalPosition = transform.localPosition;
        } else {
            transform.localPosition = originalPosition;
        }

        iTween.MoveFrom(gameObject, iTween.Hash("position", transform.localPosition + Vector3.left * 700f, "time", 1f, "islocal", true));


    }

    private void Out() {

        iTween.MoveTo(gameObject, transform.position + Vector3.left * 700f, 1f);
    }

    void OnDestroy() {
        FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -= Enter;
        FacebookManager.loggedOutEvent -= Out;

        FacebookManager.loginSucceededEvent -= Enter;
    }
}
