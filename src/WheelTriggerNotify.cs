/*
 * Crashes the bike and disables this object when it collides with something, but only while
 * GameMode reports CAN_DIE.
 */
using UnityEngine;

public class WheelTriggerNotify : MonoBehaviour {

    void OnCollisionEnter(Collision _other)
    {
        if (GameMode.GetInstance() != null && GameMode.GetInstance().GetState() == GameMode.GameState.CAN_DIE)
        {

            // Hits on Ignore Raycast, Wheels or SafeFround objects never crash.
            if (_other.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast") && _other.gameObject.layer != LayerMask.NameToLayer("Wheels") &&
                !_other.gameObject.CompareTag("SafeFround"))
            {
                // When  bike falls, crash it
                GameMode.GetInstance().CrashBike();
                gameObject.SetActive(false);
            }
        }
    }
}
