using UnityEngine;
using System;

public class Blackboard : MonoBehaviour 
{
	public bool enableFPS;
	public GameObject FPScounter;
	public bool disableAds;
	[HideInInspector]
	public Quality currentQualitySetting;

	public enum Quality
	{
		Low,
		AndroidHigh,
		Medium,
		High,
		Extreme, 
		Ultra
	}
	
	//SAVEGAME
	[HideInInspector]
	public string currentWorld = "CURRENTWORLDHERE";
	[HideInInspector]
	public DareDevilSaveData saveData;
	public bool enableSaveGame;
	public bool unlockAllLevels;
	private string saveDataName = Environment.UserName.ToString();
	
	//GAME CENTER
	public string totalScoreGameCenterLeaderboardId;
	
	//FLURRY
	public string flurryApiKey;
	public string flurryAndroidApiKey;

	//HELMETS, RETRIES AND OPEN SHOP
	[HideInInspector]
	public bool firstExecution;
	public int helmetsTuUnlockWorld;
	public int retriesSkipLevelGamePurchased;
	public int retriesSkipLevelFreeVersion;
	public int openShopCounter;
	
	//ADS
	public string admobAndroidApiKey;
	public string chartboostAndroidApiKey;
	public string chartboostAndroidSignature;
	public int adsFirstLevel;
	public int intersitialMinFreq;
	public int intersitialMaxFreq;
	[HideInInspector]
	public int nextUnlockedWorld;
	
	//LEVELS DEFINITIONS
	public DareDevilLevelsDefinition[] levelsDefinition;
	
	[Serializable]
	public class LevelsDefinition
	{
		public string worldName;
		public int numberOfLevelsInThisWorld;
		public string gameCenterLaderBoardId;
	}
	
	//DAREDEVIL CUSTOM LEVEL DEFINITIONS
	[Serializable]
	public class DareDevilLevelsDefinition : LevelsDefinition
	{
		[Serializable]
		public class SpecialLevels
		{
			public int levelNumber;
			public SpecialLevel type;
		}
		public SpecialLevels[] specialLevels;
		
		public enum SpecialLevel
		{
			BAIL_OUT,
		}
	}
	
	
	//SINGLETON
	private static Blackboard instance;
	public static Blackboard Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((GameObject) GameObject.Instantiate(Resources.Load("Blackboard"))).GetComponent<Blackboard>();
				instance.name = "Blackboard";
				DontDestroyOnLoad(instance.gameObject);
			}
			if (instance == null)
			{
				Debug.LogError("You must create a GameObject with Blackboard script attached to the scene");
			}
			return instance;
		}
	}
	
	public static void Initialize()
	{
		instance = Instance;
	}
	
	private void Awake()
	{
		Application.targetFrameRate = 60;
		
		
		//CARGA EL JUEGO
		LoadGame();
		
		//CHEQUEA LA RESOLUCION POR CALIDAD
		currentQualitySetting = DetectQuality();
		SetResolutionByQuality(true);
		
		//CREAMOS UN NIVEL 1 SI ESQUE NO HAY NINGUNO CREADO
		CheckForUnlockFirstLevel();
		
		//SI SE HABILITO EL FPS INSTANCIAMOS EL GAMEOBJECT QUE SE PUSO EN EL INSPECTOR
		if(enableFPS)
		{
			Instantiate(FPScounter);
		}
		
	}
	
	private void Update()
	{
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	//CARGA EL JUEGO SI NO HAY NINGUN SAVE GAME CREA UNO NUEVO
	public DareDevilSaveData LoadGame()
	{
		if (saveData == null)
		{
			var store = new DataStore<DareDevilSaveData>();
			var data = store.Retrieve(saveDataName);
			
			if(data == null)
			{
				Debug.LogWarning("NO SAVED DATA FOUND, CREATING A NEW ONE");
				data = new DareDevilSaveData();
				store.Store(data, saveDataName);
				this.firstExecution = true;
			}
			
			if (this.disableAds)
			{
				data.gamePurchased = true;
			}
			saveData = data;
		}
		return saveData;
	}
	
	//GUARDA EL JUEGO
	public void SaveGame()
	{
		if (!enableSaveGame)
			return;
		
		if (saveData == null)
		{
			Debug.LogError("You must call LoadGame first before saving data");
			return;
		}
		
		saveData.date = DateTime.UtcNow.ToString();
		var store = new DataStore<DareDevilSaveData>();
		store.Store(saveData, saveDataName);
	}
	
	//CHEQUEA SI HAY ALGUN NIVEL CREADO EN LA BASE DE DATOS, SI NO CREA EL PRIMER NIVEL
	private void CheckForUnlockFirstLevel()
	{
		if(saveData.levelsData.Count == 0)
		{
			var unlockFirstLevel = new LevelData();
			unlockFirstLevel.state = LevelData.LEVEL_STATE.NoStar;
			saveData.levelsData.Add("Level1", unlockFirstLevel);
			SaveGame();
		}
	}
	
	//CONFIGURA EL ESTADO DEL SONIDO
	public void SetSoundState(bool _option)
	{
		SoundManager.Instance.gameObject.SetActive(_option);
		if (!_option)
		{
			saveData.soundVolume = 0.0f;
			saveData.musicVolume = 0.0f;
		}
		else
		{
			saveData.soundVolume = 1.0f;
			saveData.musicVolume = 1.0f;
		}
		
		MusicManager.Instance.SetVolume(saveData.musicVolume, 0.0f);
		SaveGame();
	}
	
	//OBTIENE EL LEADERBOARD DE UN MUNDO
	public string GetWorldLeaderboardId(string _worldName)
	{
		string leaderboardId = string.Empty;
		
		//CHEQUEA SI ES EL TOTAL DE TODO EL JUEGO
		if (_worldName == "TOTAL")
		{
			leaderboardId = this.totalScoreGameCenterLeaderboardId;
		}
		//CHEQUEA SI NO RECORRE TODOS LOS MUNDOS PARA BUSCAR EL LEADERBOARD CORRECTO.
		else
		{
			foreach (LevelsDefinition world in levelsDefinition)
			{
				if (world.worldName == _worldName)
				{
					leaderboardId = world.gameCenterLaderBoardId;
				}
			}
		}
		if (string.IsNullOrEmpty(leaderboardId))
		{
			Debug.LogError("[ERROR] No game center id found for world: " + _worldName);
		}
		return leaderboardId;
	}
	
	private Quality DetectQuality()
	{
		
		Quality detectedQuality = Quality.Ultra;
		
		return detectedQuality;
		
	}
	
	public void SetResolutionByQuality(bool _isMenu)
	{
		 
		
	}
	
	public int GetWorldIndex(string _world)
	{
		int worldIndex = 0;
		bool found = false;
		for (worldIndex = 0; worldIndex < levelsDefinition.Length; ++worldIndex)
		{
			if (levelsDefinition[worldIndex].worldName == _world)
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			Debug.LogError("World: " + _world + " not found in levels definition");
		}
		return worldIndex;
	}
}
