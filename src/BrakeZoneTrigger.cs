using UnityEngine;

/// <summary>
/// Marks a braking area in jump mode. When the player enters while riding, the state changes to
/// BRAKING and the zone registers itself with JumpMode; leaving clears that reference. The editor
/// shows the box in translucent yellow, and PlayWinParticles activates and starts every win effect.
/// </summary>
public class BrakeZoneTrigger : MonoBehaviour
{
		private BoxCollider boxCollider;
		public PerfectZoneTrigger perfectZoneTrigger;
		public ParticleSystem[] winParticles;

    
    void OnTriggerEnter(Collider _collider)
    {
			if(_collider.gameObject.CompareTag("Player") && GameMode.GetInstance().modeType == GameMode.ModeType.JUMP)
			{

					// Only RIDDING changes to BRAKING, so entering in any other state changes
					// nothing.
					if(GameMode.GetInstance().GetState() == GameMode.GameState.RIDDING) {
			            GameMode.GetInstance().SetState(GameMode.GameState.BRAKING);
			            
									JumpMode jumpMode = GameMode.GetInstance() as JumpMode;
									jumpMode.brakingArea = this;

					}
			}
    }

    void OnTriggerExit(Collider _collider)
    {
			if(_collider.gameObject.CompareTag("Player") && GameMode.GetInstance().modeType == GameMode.ModeType.JUMP) {
					JumpMode jumpMode = GameMode.GetInstance() as JumpMode;
					// Exit clears the reference in any state, so JumpMode holds a braking area
					// only while the player is inside it.
					jumpMode.brakingArea = null;
		}
    }


    void OnDrawGizmos()
    {
        if (boxCollider == null)
        {
            boxCollider = gameObject.GetComponent<BoxCollider>();
        }

        Gizmos.color = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, 0.3f);
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(boxCollider.center, boxCollider.size);
    }

	public void PlayWinParticles() {
		foreach (ParticleSystem particle in winParticles)
		{
			particle.gameObject.SetActive(true);
			particle.Play();
		}
	}
}
