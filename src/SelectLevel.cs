/*
 * Builds the level selection grid for one world. Awake creates one level tile per level inside a
 * container, lays them out in pages, makes page markers, and fills in the title and star total.
 * Unlocked tiles call RegisterButton, so levelButtons holds only those, in creation order. The
 * arrow buttons change currentPage, set the container's target one page width away and enable only
 * the buttons whose index falls in that page; Update eases the container toward the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLevel : MonoBehaviour
{
	public int worldNumber;
	public GameObject levelInfoObject;
	
	public Transform firstElementPosition;
	public Transform pageMarkersPosition;
	
	public int numberOfElementsPerRow;
	public int numberOfColumns;
	public float horizontalDistanceBetweenElements;
	public float verticalDistanceBetweenElements;
	public GameObject pageMarker;
	public float distanceBetweenPageMarkers;
	
	public SpriteButton buttonBack;
	public SpriteButton buttonArrowLeft;
	public SpriteButton buttonArrowRight;
	
	public exSpriteFont totalStars;
	public exSpriteFont worldTitle;
	
	public exClipping clipping;
	
	public AudioClip song;
	
	[ReadOnlyField(true)]private int maxPageNumber;
	[ReadOnlyField(true)]private float distanceBetweenPages;
	[ReadOnlyField(true)]private GameObject levelContainer;
	[ReadOnlyField(true)]private int currentPage;
	[ReadOnlyField(true)]private Vector3 targetPosition;
	[ReadOnlyField(true)]private List<MeshButton> levelButtons;
	[ReadOnlyField(true)]private List<ToggleSpriteButton> pageMarkerButtons;
	[ReadOnlyField(true)]private string consoleText;
	
	public float scrollSpeed = 5;
	// Use this for initialization
	void Awake ()
	{
		MusicManager.Instance.Play(song);
		
		// Every log message from here on is appended to consoleText together with its stack trace.
		Application.RegisterLogCallback(HandleLogCallback);
		
		levelButtons = new List<MeshButton>();
		if (worldNumber == 0)
			Debug.LogError("You have forgotten to add the corret world number. Remember 0 IS NOT A WORLD NUMBER");
		
		// worldNumber starts at 1, so levelsDefinition is indexed with worldNumber - 1.
		Blackboard.Instance.currentWorld = Blackboard.Instance.levelsDefinition[worldNumber - 1].worldName;
		FlurryBinding.logEvent("LevelSelection: " + Blackboard.Instance.levelsDefinition[worldNumber - 1].worldName, false);
		if (buttonBack == null)
			buttonBack = GameObject.Find(gameObject.name + "/HudButtons/ButtonBack").GetComponent<SpriteButton>();
		
		if (buttonArrowLeft == null)
			buttonArrowLeft = GameObject.Find(gameObject.name + "/HudButtons/ButtonArrowLeft").GetComponent<SpriteButton>();
		
		if (buttonArrowRight == null)
			buttonArrowRight = GameObject.Find(gameObject.name + "/HudButtons/ButtonArrowRight").GetComponent<SpriteButton>();
		
		levelContainer = new GameObject();
		levelContainer.name = "Level Container";
		levelContainer.transform.position = firstElementPosition.position;
		
		// One page is a full row width: spacing 120 with 4 per row gives 480.
		distanceBetweenPages = horizontalDistanceBetweenElements * numberOfElementsPerRow;
		targetPosition = new Vector3(firstElementPosition.position.x, firstElementPosition.position.y, firstElementPosition.position.z);
		
		// levelNumber becomes the overall number of this world's first level: with 10 levels in
		// world 1 and 12 in world 2, world 3 starts at 23.
		int levelNumber = 1;
		
		if (worldNumber != 1)
		{
			for (int i = 0; i < worldNumber-1; i++)
			{
				levelNumber += Blackboard.Instance.levelsDefinition[i].numberOfLevelsInThisWorld;
			}
		}
		else
		{
			levelNumber = 1;
		}
		
		float countRow = 0;
		int countColumn = 0;
		int page = 0;
		int numberOfLevelsInThisWorld = Blackboard.Instance.levelsDefinition[worldNumber - 1].numberOfLevelsInThisWorld;
		// countRow moves across a row and countColumn down the page. With 4 per row and 3 columns,
		// 12 tiles fill a page, then page increments and placement restarts one page width to the
		// right.
		for (int i = 0; i < numberOfLevelsInThisWorld; i++)
		{
			Vector3 position = new Vector3(firstElementPosition.transform.position.x + horizontalDistanceBetweenElements * countRow + distanceBetweenPages * page, firstElementPosition.transform.position.y - verticalDistanceBetweenElements * countColumn, 0);
			GameObject levelInfo = Instantiate(levelInfoObject, position, Quaternion.identity) as GameObject;
			// SetConfiguration can call RegisterButton during this loop, before OnEnable runs.
			levelInfo.GetComponent<SelectLevelInfo>().SetConfiguration(levelNumber + i, worldNumber, this);
			levelInfo.transform.parent = levelContainer.transform;
			countRow++;
			if (countRow >= numberOfElementsPerRow)
			{
				countColumn++;
				countRow = 0;
			}
			if (countColumn >= numberOfColumns)
			{
				countColumn = 0;
				page++;
			}
			
			// Tiles past the first page start disabled; with 12 per page, that is index 12 and up.
			if (i >= numberOfElementsPerRow * numberOfColumns)
			{
				levelInfo.GetComponent<MeshButton>().Enable = false;
			}
		}
		
		// The float division rounds a partial page up: 20 levels at 12 per page gives 2.
		maxPageNumber = Mathf.CeilToInt(numberOfLevelsInThisWorld/((float)numberOfElementsPerRow * numberOfColumns));
		
		pageMarkerButtons = new List<ToggleSpriteButton>();
		
		// The first marker sits at x minus the spacing times the page count, and each next one two
		// spacings further right: 3 pages, spacing 10 and x 0 give -30, -10 and 10.
		float center = pageMarkersPosition.position.x - distanceBetweenPageMarkers * maxPageNumber;
		for (int i =0; i < maxPageNumber; i++)
		{
			Vector3 position = new Vector3(center + (2 * distanceBetweenPageMarkers) * i, pageMarkersPosition.position.y, pageMarkersPosition.position.z);
			
			GameObject newPageMarker = Instantiate(pageMarker, position, Quaternion.identity) as GameObject;
			newPageMarker.name = "PageMarker" + (i + 1);
			newPageMarker.transform.parent = transform;
			pageMarkerButtons.Add(newPageMarker.GetComponent<ToggleSpriteButton>());
		}
		
		CheckPageNumber();
		
		worldTitle.GetComponent<BravoTextEx2D>().SetKey(Blackboard.Instance.levelsDefinition[worldNumber - 1].worldName);
		worldTitle.ForceUpdateMesh(worldTitle.meshFilter.mesh);
		
		int stars = Blackboard.Instance.saveData.GetCurrentStarsInWorld(worldNumber);
		// Each level allows at most three stars, so 20 levels show "n/60".
		totalStars.text = stars.ToString() + "/" + (numberOfLevelsInThisWorld*3).ToString();
		totalStars.ForceUpdateMesh(totalStars.meshFilter.mesh);
		Blackboard.Instance.SetResolutionByQuality(true);
	}
	
	void HandleLogCallback (string condition, string stackTrace, LogType type)
	{
		consoleText += condition + "   " + stackTrace + "\n";
	}
	
	void OnEnable ()
	{
		buttonBack.onTouchUp += ButtonBackTouch;
		buttonArrowLeft.onTouchUp += PageBackWard;
		buttonArrowRight.onTouchUp += PageForward;
		
		// RegisterButton already subscribed these buttons, so removing the handler before adding
		// it leaves exactly one subscription after each enable.
		foreach (MeshButton button in levelButtons)
		{
			button.onTouch -= LevelClicked;
			button.onTouch += LevelClicked;
		}
	}
	
	void OnDisable ()
	{
		buttonBack.onTouchUp -= ButtonBackTouch;
		buttonArrowLeft.onTouchUp -= PageBackWard;
		buttonArrowRight.onTouchUp -= PageForward;
		
		if (levelButtons.Count > 0)
			foreach (MeshButton button in levelButtons)
			{
				button.onTouch -= LevelClicked;
			}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame closes a fraction of the remaining distance, so the motion starts fast and
		// slows down; scrollSpeed 5 at 60 fps covers about 8% per frame.
		levelContainer.transform.position = Vector3.Lerp(levelContainer.transform.position, targetPosition, Time.deltaTime * scrollSpeed);
	}
	
	private void CheckPageNumber ()
	{
		// One page hides both arrows, the last page hides the right one, the first page hides the
		// left one, and any other page shows both. Then the marker at index currentPage gets state
		// 1 and all others get 0.
		if (maxPageNumber == 1)
		{
			buttonArrowRight.gameObject.SetActive(false);
			buttonArrowLeft.gameObject.SetActive(false);
		}
		else if (currentPage >= maxPageNumber - 1)
		{
			buttonArrowRight.gameObject.SetActive(false);
			buttonArrowLeft.gameObject.SetActive(true);
		}
		else if (currentPage == 0)
		{
			buttonArrowRight.gameObject.SetActive(true);
			buttonArrowLeft.gameObject.SetActive(false);
		}
		else
		{
			buttonArrowRight.gameObject.SetActive(true);
			buttonArrowLeft.gameObject.SetActive(true);
		}
			
		int count = 0;
		foreach (ToggleSpriteButton pageMarker in pageMarkerButtons)
		{
			if (count == currentPage)
			{
				pageMarker.SetState(1);
			}
			else
			{
				pageMarker.SetState(0);
			}
			count++;
		}
	}
	
	/// <summary>
	/// Subscribes the new button right away; only tiles whose level can be played call this.
	/// </summary>
	public void RegisterButton (MeshButton _buttonToRegister)
	{
		levelButtons.Add(_buttonToRegister);
		levelButtons[levelButtons.Count - 1].onTouch += LevelClicked;
	}
	
	void PageForward (InputManager.TouchCollision _collisionInfo)
	{
		currentPage++;
		// Page p sits p page widths left of firstElementPosition, which brings its tiles under the
		// first slot.
		targetPosition = new Vector3(firstElementPosition.position.x - distanceBetweenPages * currentPage, firstElementPosition.position.y, firstElementPosition.position.z);
		CheckPageNumber();
		
		int startIndexToActivate = (numberOfColumns * numberOfElementsPerRow) * currentPage;
		int endIndexToActivate = ((numberOfColumns * numberOfElementsPerRow) * (currentPage + 1));
		// With the minimum equal to the value itself, this clamp returns the smaller of the page
		// end and levelButtons.Count, so a last, partial page stops at the end of the list.
		endIndexToActivate = Mathf.Clamp(endIndexToActivate, endIndexToActivate, levelButtons.Count);
		
		for(int i = 0; i < levelButtons.Count; i++)
		{
			// Every button is disabled first, then only the slice for the current page is enabled
			// again.
			levelButtons[i].Enable = false;
		}
		
		for(int i = startIndexToActivate; i < endIndexToActivate; i++)
		{
			levelButtons[i].Enable = true;
		}
	}
	
	void PageBackWard (InputManager.TouchCollision _collisionInfo)
	{
		currentPage--;
		// Same as PageForward with the page decremented; CheckPageNumber hides the left arrow
		// again on page 0.
		targetPosition = new Vector3(firstElementPosition.position.x - distanceBetweenPages * currentPage, firstElementPosition.position.y, firstElementPosition.position.z);
		CheckPageNumber();

		int startIndexToActivate = (numberOfColumns * numberOfElementsPerRow) * currentPage;
		int endIndexToActivate = ((numberOfColumns * numberOfElementsPerRow) * (currentPage + 1));
		endIndexToActivate = Mathf.Clamp(endIndexToActivate, endIndexToActivate, levelButtons.Count);
		
		for(int i = 0; i < levelButtons.Count; i++)
		{
			levelButtons[i].Enable = false;
		}
		
		for(int i = startIndexToActivate; i < endIndexToActivate; i++)
		{
			levelButtons[i].Enable = true;
		}
	}
	
	void ButtonBackTouch (InputManager.TouchCollision _collisionInfo)
	{
		SceneLoader.LoadScene("MainMenu", false);
	}
	
	void LevelClicked (InputManager.TouchCollision _collisionInfo)
	{
		DareDevilAds.CacheIntersitial(false);
		// The scene to load is the name of the touched control; SelectLevelInfo names each tile
		// "Level" plus its overall number.
		SceneLoader.LoadScene(_collisionInfo.touchInfo.uicontrol.name, false);
	}
}
