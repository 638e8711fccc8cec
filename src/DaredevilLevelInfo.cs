/*
 * Sets up a level. It checks that a bike and a driver are assigned and can place a collider wall
 * beside the spawn point. It spawns the bike at the tagged spawn point and lets the bike create
 * the driver. An optional material is applied to both the driver mesh and its ragdoll. Start
 * derives the star score thresholds from the active game mode.
 */
using UnityEngine;

public class DareDevilLevelInfo : LevelInfo 
{
	public DaredevilBike selectedBike;
	public DaredevilDriver selectedDriver;
	public bool autoWallEnable = true;
	public float endGameDelay;
	public float startGameDelay;
	public Material overrideDriverMaterial;
	public USSequencer finalCutscene;
	public string introLevel;
	
	public override void Awake()
	{
		base.Awake();
		
		//chequea que no hayan errores al spawnear el motor y el driver
		if (selectedBike == null)
		{
			Debug.LogError("All games modes need a bike");
		}
		if (selectedDriver == null)
		{
			Debug.LogError("All game modes need a driver");
		}
		
		GameObject playerSpawnPoint = GameObject.FindGameObjectWithTag("PlayerStartPoint");
		
		if (autoWallEnable)
		{
			var wall = new GameObject("StartWall", typeof(BoxCollider));
			// The wall is a 2 by 300 by 100 box, five units to the left of the spawn, on the
			// Ignore Raycast layer.
			wall.transform.position = playerSpawnPoint.transform.position + Vector3.left * 5;
			wall.transform.localScale = new Vector3(2, 300, 100);
			wall.layer = LayerMask.NameToLayer("Ignore Raycast");
		}
		
		//chequea si hay un GameObject con el Tag de spawn para saber donde nacer en el nivel
		if (playerSpawnPoint == null)
		{
			Debug.LogError("All leveles need a gameObject with the tag 'PlayerStartPoint' to know where to spawn the player");
		}
		
		//instancia la moto y luego el driver
		DaredevilBike playerBike = Instantiate(selectedBike, playerSpawnPoint.transform.position, playerSpawnPoint.transform.rotation) as DaredevilBike;
		// Initialize on the bike returns the driver it creates, which the material override below
		// needs.
		Driver driverInstantiated = playerBike.Initialize(selectedDriver);
		
		
		if (overrideDriverMaterial != null)
		{
			driverInstantiated.GetComponentInChildren<SkinnedMeshRenderer>().material = overrideDriverMaterial;
			// The ragdoll's first child holds its mesh, so the ragdoll gets the same material as
			// the driver.
			driverInstantiated.instantiatedRagdoll.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = overrideDriverMaterial;
		}
	}
	
	void Start()
	{
		AutoConfigureStarPoints();
	}
	
	void AutoConfigureStarPoints()
	{
		switch (GameMode.GetInstance().modeType)
		{
			case GameMode.ModeType.JUMP:
				var currentMode = GameMode.GetInstance() as JumpMode;
				// With 1000 perfect-landing points and a coin score of 500, three stars need 1000
				// + 400 + 2000 = 3400 and two stars need 500 + 200 = 700.
				star3Points = currentMode.perfectLandingPoints + Mathf.RoundToInt(currentMode.allCoinsScore * 0.8f) + 2000;
				star2Points = Mathf.RoundToInt(currentMode.perfectLandingPoints / 2.0f) + Mathf.RoundToInt(currentMode.allCoinsScore * 0.4f);
				star1Points = 0;
				break;
			case GameMode.ModeType.BAIL_OUT:
				//no points for bailout mode
				break;
			default:
				Debug.LogError("No points defined for the mode: " + GameMode.GetInstance().modeType);
				break;
		}
	}
}
