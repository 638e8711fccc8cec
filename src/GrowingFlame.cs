/*
 * Runs a flame on a repeating cycle. After an initial delay it grows along its up axis to distance
 * over growTime and holds for enabledTime. It then shrinks back and stays off for disabledTime
 * before starting again. The box collider is resized each frame to match the visible flame.
 * Touching it crashes the player, sets the ragdoll on fire and attaches a particle to the ragdoll
 * root.
 */
using UnityEngine;

public class GrowingFlame : MonoBehaviour {

	public float distance;
	public float growTime;

	public float enabledTime;

	public float disabledTime;

	public float delay;

	public ParticleSystem flameParticles;

	public AudioClip starFlameClip;
	public AudioClip loopClip;
	public AudioClip endFlameClip;

	public GameObject particleOnTouch;

    private float currentDistance;
    private float currentEnabledTime;
    private float currentDisabledTime;
    private float currentDelay;

    private BoxCollider boxCollider;

    private bool shrinkState;


		/// <summary>
		/// Set on the first burn and never cleared, so each flame burns the player at most once.
		/// </summary>
		bool alreadyOnFire = false;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        flameParticles.Stop();
			audio.playOnAwake = false;
			audio.Stop();
    }

    void OnTriggerEnter(Collider _collider)
    {
        if (_collider.gameObject.CompareTag("Player") && !alreadyOnFire)
        {
					// A player who is already falling or in a driver jump is not crashed again.
					if(GameMode.GetInstance().GetState() != GameMode.GameState.FALLING && GameMode.GetInstance().GetState() != GameMode.GameState.DRIVER_JUMP) {
							
							GameMode.GetInstance().CrashBike();

						// Relies on an object named Ragdoll whose first child is treated as the
						// root that carries the fire particle.
						Transform ragdollRoot = GameObject.Find("Ragdoll").transform.GetChild(0);
						GameObject particle = Instantiate(particleOnTouch,ragdollRoot.position,Quaternion.identity) as GameObject;
						particle.transform.parent = ragdollRoot;
						ragdollRoot.parent.GetComponent<RagdollController>().SetOnFire();
						alreadyOnFire = true;
						}
			}
    }

    #region Monobehaviour

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position,transform.position + transform.up*distance);
        Gizmos.DrawSphere(transform.position,0.5f);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position + transform.up * currentDistance, 0.5f);
    }

    void Update()
    {
        //delay inicial
        if (currentDelay < delay)
        {
            currentDelay += Time.deltaTime;
        }
        else
        {
            if (shrinkState == false)
            {
                //subindo labareda e dando a animação de fogo
                if (currentDistance < distance)
                {
                    // Checking whether the particles are playing makes the start sounds and
                    // collider enabling happen once per growth phase rather than every frame.
                    if (flameParticles.isPlaying == false)
                    {
                        flameParticles.Play();
								audio.loop = true;
							SoundManager.Instance.Play3DSound(starFlameClip,audio);
							boxCollider.enabled = true;
						
							if(loopClip != null) {
							SoundManager.Instance.Play3DSound(loopClip,loopClip.length,audio);
							}
							
                    }
				
                    ChangeSize(1);
                }
				else if(currentDistance >= distance) {
                    //delay em cima da labareda
                    if (currentEnabledTime <=   enabledTime)
                    {
                        currentEnabledTime += Time.deltaTime;

                    }
                    else
                    {
                        currentEnabledTime = 0;
                        shrinkState = true;
                    }
                }
            }
            else
            {
                //encolhendo a labareda e dando a animação de fogo
                if (currentDistance > 0)
                {
							
							audio.loop= false;

							flameParticles.Stop();
							if( audio.clip != endFlameClip) {
								SoundManager.Instance.Play3DSound(endFlameClip,audio);
							}
							ChangeSize(-1);
                }
                else if (currentDistance <= 0)
                {
                    if (currentDisabledTime <= disabledTime)
                    {
                        currentDisabledTime += Time.deltaTime;

                        // The collider turns off only once the flame has fully shrunk, so it still
                        // kills during the shrink.
                        if (boxCollider.enabled)
                        {
                            boxCollider.enabled = false;
                        }
                    }
                    else
                    {
                        currentDisabledTime = 0;
                        shrinkState = false;
                    }
                }
            }
        }
    }

		#endregion

    void ChangeSize(float sign)
    {

			// Each frame moves currentDistance by distance*deltaTime/growTime; with distance 4 and
			// growTime 2 the flame changes 2 units per second and grows fully in 2 seconds.
			float distanceStep = Time.deltaTime*distance/growTime;
        currentDistance += sign * distanceStep;

        if (sign > 0)
        {
            // While growing, the box spans from the base up to currentDistance, centred at half
            // that height.
            boxCollider.size = new Vector3(boxCollider.size.x, currentDistance, boxCollider.size.z);
            boxCollider.center = new Vector3(boxCollider.center.x, currentDistance * 0.5f, boxCollider.center.z);
        }
        else
        {
            boxCollider.size = new Vector3(boxCollider.size.x, currentDistance, boxCollider.size.z);
            // While shrinking, the centre is distance minus half the size, so the box keeps its
            // far end at distance: with distance 4 and currentDistance 1 it spans 3 to 4.
            boxCollider.center = new Vector3(boxCollider.center.x, distance - currentDistance * 0.5f, boxCollider.center.z);
        }

    }
}
