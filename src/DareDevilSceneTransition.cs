/*
 * Scene transition that slides its first child in from 2300 units to the right and, on exit, out
 * 2800 units to the left, each over 0.6 s. It invokes the given callback after a wait that matches
 * the tween.
 */
using UnityEngine;
using System.Collections;

public class DareDevilSceneTransition : SceneTransition {

    public override IEnumerator Enter(TransitionEventHandler _enterFinishedCallback) {

        iTween.MoveFrom(transform.GetChild(0).gameObject, transform.GetChild(0).position + Vector3.right * 2300f, 0.6f);

        yield return new WaitForSeconds(0.6f);

        _enterFinishedCallback.Invoke();
    }

    public override IEnumerator Exit(TransitionEventHandler _exitFinishedCallback) {

        iTween.MoveTo(transform.GetChild(0).gameObject, transform.GetChild(0).position + Vector3.left * 2800f, 0.6f);

        yield return new WaitForSeconds(0.6f);

        _exitFinishedCallback.Invoke();
    }

}
