/*
 * Runs a UFO laser. Awake builds a two-point LineRenderer, a hit particle and looping sounds, then
 * a coroutine keeps the ray off for startDelay before switching it on and optionally starting an
 * iTween rotation of the weapon. Each LateUpdate aims and raycasts, moves the hit particle to the
 * impact point, and crashes the bike the first time the ray touches the player unless a shield
 * faces the UFO. The ray then switches on for timeOn and off for timeOff in turn. With noRay set,
 * LateUpdate does nothing and the ray effect object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class OvniBehaviour : MonoBehaviour
{
#region Variables
    public Transform weapon;
    public Vector3 targetRotation;
    public bool noRay;
    public iTween.LoopType loopType;
    public float time;
    public Material rayMaterial;

    public GameObject particleOnHit;
    public GameObject particleHitDeath;
    public GameObject onRayEffect;
    public float startDelay;

    public AudioClip soundOnPlayerHit;
    public AudioClip loopRaySound;
    public AudioClip loopFlying;
    public bool enableRotation = true;

    public Transform rayTarget;
    public float rayLenght = 40;
    public float timeOn = 5;
    public float timeOff = 5;

    private Ray ray;
    private RaycastHit hit;
    private LineRenderer lineRenderer;
    private Material rayMaterialInstance;
    private Transform particleInstantiatedTransform;

    private bool rayEnabled;
    private float lastTime;

    /// <summary>
    /// Set on the first kill and never cleared, so each UFO crashes the bike at most once.
    /// </summary>
    private bool playerAlreadyKilled = false;
	private AudioSource myAudioSource;

    #endregion

    #region Monobehaviour
    void Awake()
    {
			
        if (!noRay)
        {
            lineRenderer = gameObject.AddComponent<LineRenderer>();

            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPosition(0, weapon.position);
            lineRenderer.SetWidth(1f, .2f);
            lineRenderer.material = rayMaterial;
            // Reading the material back from the renderer gives its own instance, so scrolling the
            // texture offset leaves the shared rayMaterial asset alone.
            rayMaterialInstance = lineRenderer.material;

            GameObject myParticleInstance = Instantiate(particleOnHit, transform.position, Quaternion.identity) as GameObject;
            particleInstantiatedTransform = myParticleInstance.transform;
			cacheParticleInstantiatedParticleSystem = particleInstantiatedTransform.particleSystem;

			myAudioSource = GetComponent<AudioSource>();
			
			SoundManager.Instance.Play3DSound(loopRaySound,myAudioSource);
			
			// A second AudioSource lets the flying loop play alongside the ray sound on the first,
			// with the same minimum distance.
			AudioSource loopSource = gameObject.AddComponent<AudioSource>();
			loopSource.minDistance = myAudioSource.minDistance;
			loopSource.loop = true;
			
			SoundManager.Instance.Play3DSound(loopFlying,loopSource);


            StartCoroutine(WaitForStart());
        }	
        else
        {
            Destroy(onRayEffect);
        }
    }
	
	DaredevilBike cachedBike;
	void Start() {
		cachedBike = GameObject.FindGameObjectWithTag("Player").GetComponent<DaredevilBike>();
	}
	ParticleSystem cacheParticleInstantiatedParticleSystem;

	  void LateUpdate()
	{

			if(!noRay)
			{
	        if(rayTarget != null)
	        {
	            // With a ray target the weapon tracks it every frame, and WaitForStart then skips
	            // the procedural rotation.
	            weapon.LookAt(rayTarget);
	        }
	
	        lineRenderer.SetPosition(0, weapon.position);
		
	        //raycast disparado pelo laser bazr do ovni
	        if (rayEnabled)
	        {
	            // The ray stops at the first collider within rayLenght and the line ends there; on
	            // a miss it is drawn at full length.
	            if (Physics.Raycast(weapon.position, weapon.forward, out hit, rayLenght))
	            {
	                lineRenderer.SetPosition(1, hit.point);

	                //ativa as particulas de impacto do ovni
	                if (cacheParticleInstantiatedParticleSystem.particleSystem.isPlaying == false)
	                {
	                    cacheParticleInstantiatedParticleSystem.particleSystem.Play();
	                }
	                    particleInstantiatedTransform.position = hit.point;
	                    particleInstantiatedTransform.up = hit.normal * 2;

					
	                //verifica se algum player foi tocado pelo raio
	                if (hit.transform.CompareTag("Player") || hit.transform.CompareTag("Driver") || hit.transform.CompareTag("Ragdoll")) {
						
						if(!playerAlreadyKilled) {
							//don't kill player if protected by shield
							bool instaKill = true;
							// The shield check compares the vector from the hit object to the
							// weapon with the bike's up axis.
							if(cachedBike.ShieldEnabled) {
								
								Vector3 vectorBikeToOvni =  weapon.position - hit.transform.position;
								Vector3 bikeForwardVector =  cachedBike.transform.up;
								
								float angleBikeToOvni = BravoMaths.ContAngle(vectorBikeToOvni, bikeForwardVector, Vector3.back);

								// Angles from BravoMaths.ContAngle between 0 and 70 or between 290
								// and 360, which is within 70 degrees either side of that axis,
								// count as blocked, so the shield saves the player.
								if( ((angleBikeToOvni >= 0) && (angleBikeToOvni <= 70)) || ((angleBikeToOvni >= 290) && (angleBikeToOvni <= 360)) ){
									instaKill = false;
								}
							}
							
							if(instaKill) {
								
								playerAlreadyKilled = true;
		                        GameObject particleInstance = Instantiate(particleHitDeath, hit.point, particleHitDeath.transform.rotation) as GameObject;
		
		                        // The death particle is parented to the hit object so it moves
		                        // with the falling body.
		                        particleInstance.transform.parent = hit.transform;
		                        SoundManager.Instance.Play2DSound(soundOnPlayerHit);
		
		                        GameMode.GetInstance().CrashBike();
							}
						}
	                }
	            }
	            else
	            {
	                lineRenderer.SetPosition(1, weapon.position + weapon.forward * rayLenght);
	
	                if (particleInstantiatedTransform.gameObject.activeSelf)
	                {
	                    	cacheParticleInstantiatedParticleSystem.Stop();
	                }
	            }
	
	            rayMaterialInstance.SetTextureOffset("_NoiseTex", new Vector2(-Time.time,0));
	
	            //desligar raio se o raio estiver ligado, deu o tempo e o timeOn no sei zero
	            if (Time.timeSinceLevelLoad - lastTime > timeOn && timeOff != 0)
	            {
	                ToggleRay(false);
	
	                lastTime = Time.timeSinceLevelLoad;
	            }
				//ligar raio se o raio estiver desligado, deu o tempo e o timeOn no sei zero
	        }
	        else if (Time.timeSinceLevelLoad - lastTime > timeOff)
	        {
	            // While off, it comes back after timeOff seconds; both phases measure from the
	            // shared lastTime.
	            ToggleRay(true); 
	            
	            lastTime = Time.timeSinceLevelLoad;
	        }
		}
	}

    #endregion
	
	private void ToggleRay(bool _option)
	{
		rayEnabled = _option;
		// The end point is pulled back to the weapon so the line has zero length until the next
		// raycast in LateUpdate places it.
		lineRenderer.SetPosition(1, weapon.position);
		lineRenderer.renderer.enabled = _option;
		
		//if starting the laser properly
		if(_option) {
			audio.Play();
			cacheParticleInstantiatedParticleSystem.Play();
			onRayEffect.GetComponent<ParticleSystem>().Play();
			onRayEffect.SetActive(_option);
		}else {
			audio.Stop();
			onRayEffect.GetComponent<ParticleSystem>().Stop();
			cacheParticleInstantiatedParticleSystem.Stop();
		}
	}

	IEnumerator WaitForStart()
	{
	    // The ray starts off and is forced on only after startDelay has passed; the off phase
	    // in LateUpdate counts from that moment.
	    ToggleRay(false);
		lastTime = Time.timeSinceLevelLoad + startDelay;
	
		yield return new WaitForSeconds(startDelay);

		ToggleRay(true);
	
		//Se nao tiver sendo usado o aiming target, o loop de rotaçao em procedural do ovni fica ativado
	    if(enableRotation && rayTarget == null)
		{
		    // Tweens the weapon's local rotation to targetRotation over time seconds, repeating
		    // according to loopType.
		    iTween.RotateTo(weapon.gameObject, iTween.Hash("rotation", targetRotation, "easetype", iTween.EaseType.linear, "looptype", loopType, "time", time, "islocal", true));
		}
	}
}
