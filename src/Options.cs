/*
 * Drives an options panel that opens and closes. Touching openOptions switches between open and
 * closed targets, and Update moves the background, its size and the three option buttons toward
 * those targets each frame. The sound toggle is matched to the saved volume at Start and flips the
 * shared sound state when touched. Once the panel is closed and the background has arrived, the
 * option buttons are deactivated.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
	public SpriteButton openOptions;
	public SpriteButton moreGamesButton;
	public SpriteButton creditsButton;
	public ToggleSpriteButton toggleSoundButton;
	
	public Transform extendToPosition;
	
	public float extendSpeed = 400;
	public float distanceBetweenElements = 100;
	public Credits creditsScreen;
	
	private exSpriteBorder background;
	private bool expanded = false;
	private Vector2 backGroundOriginalSize;
	private Vector3 backgroundOriginalPosition;
	private Vector3 backgroundMoveTo;
	private Transform backgroundTransform;
	private Vector2 backgroundSizeChangeTo;
	private Vector3 buttonsMoveTo;
	/// <summary>
	/// Buttons aim for openOptions' z plus zOffset while the panel is open, and its z minus zOffset
	/// while it closes.
	/// </summary>
	private float zOffset = 10;
	
	
	// Use this for initialization
	void Start ()
	{
		// Finds the background by scene path under this object's name, so the child must be named
		// OptionsBackground.
		background = GameObject.Find(gameObject.name + "/OptionsBackground").GetComponent<exSpriteBorder>();
		backGroundOriginalSize = new Vector2(background.width, background.height);
		backgroundTransform = background.transform;
		backgroundOriginalPosition = backgroundTransform.localPosition;
		backgroundMoveTo = backgroundOriginalPosition;
		backgroundSizeChangeTo = backGroundOriginalSize;
		buttonsMoveTo = Vector3.zero;
		
		// Only a volume of exactly 1 counts as sound on; any other value sets both the toggle and
		// the sound state to off.
		if (Blackboard.Instance.saveData.soundVolume == 1)
		{
			toggleSoundButton.SetState(1);
			Blackboard.Instance.SetSoundState(true);
		}
		else
		{
			toggleSoundButton.SetState(0);
			Blackboard.Instance.SetSoundState(false);
		}
	}
	
	void OnEnable ()
	{
		openOptions.onTouchDown += OpenOptionsTouch;
		moreGamesButton.onTouchDown += MoreGamesTouch;
		creditsButton.onTouchDown += CreditsTouch;
		toggleSoundButton.onTouch += ToggleSoundTouch;
 	}
	
	void OnDisable ()
	{
		openOptions.onTouchDown -= OpenOptionsTouch;
		moreGamesButton.onTouchDown -= MoreGamesTouch;
		creditsButton.onTouchDown -= CreditsTouch;
		toggleSoundButton.onTouch -= ToggleSoundTouch;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The animation runs only while the background is more than 0.1 units from its target
		// (squared distance 0.01), and the buttons move only inside this window too.
		if ((backgroundTransform.localPosition - backgroundMoveTo).sqrMagnitude > 0.01f)
		{
			backgroundTransform.localPosition = Vector3.MoveTowards(backgroundTransform.localPosition, backgroundMoveTo, Time.deltaTime * extendSpeed);
			// Size changes at twice the speed of position: extendSpeed 400 resizes at 800 units
			// per second.
			background.width = Mathf.MoveTowards(background.width, backgroundSizeChangeTo.x , Time.deltaTime * extendSpeed * 2);
			background.height = Mathf.MoveTowards(background.height, backgroundSizeChangeTo.y , Time.deltaTime * extendSpeed * 2);
			background.UpdateMesh(background.meshFilter.mesh);
			// Open buttons stack below buttonsMoveTo: sound one spacing down, more games two,
			// credits three; a spacing of 100 gives 100, 200 and 300 units.
			if (expanded)
			{
				moreGamesButton.transform.localPosition = Vector3.MoveTowards(moreGamesButton.transform.localPosition,new Vector3(buttonsMoveTo.x, buttonsMoveTo.y - distanceBetweenElements*2, openOptions.transform.localPosition.z + zOffset), Time.deltaTime * extendSpeed * 2);
				creditsButton.transform.localPosition = Vector3.MoveTowards(creditsButton.transform.localPosition,new Vector3(buttonsMoveTo.x, buttonsMoveTo.y - distanceBetweenElements*3 , openOptions.transform.localPosition.z + zOffset), Time.deltaTime * extendSpeed * 2);
				toggleSoundButton.transform.localPosition = Vector3.MoveTowards(toggleSoundButton.transform.localPosition,new Vector3(buttonsMoveTo.x, buttonsMoveTo.y - distanceBetweenElements*1 , openOptions.transform.localPosition.z + zOffset), Time.deltaTime * extendSpeed * 2);
			}
			else
			{
				moreGamesButton.transform.localPosition = Vector3.MoveTowards(moreGamesButton.transform.localPosition,buttonsMoveTo, Time.deltaTime * extendSpeed * 2);
				creditsButton.transform.localPosition = Vector3.MoveTowards(creditsButton.transform.localPosition,buttonsMoveTo, Time.deltaTime * extendSpeed * 2);
				toggleSoundButton.transform.localPosition = Vector3.MoveTowards(toggleSoundButton.transform.localPosition,buttonsMoveTo, Time.deltaTime * extendSpeed * 2);
			}
		}
		else if (!expanded)
			ToggleButtons(false);
	}
	
	private void ToggleButtons (bool _option)
	{
		moreGamesButton.gameObject.SetActive(_option);
		toggleSoundButton.gameObject.SetActive(_option);
		creditsButton.gameObject.SetActive(_option);
	}
	
	void OpenOptionsTouch (InputManager.TouchCollision _collisionInfo)
	{
		if (!expanded)
		{
			// The background centre goes halfway toward extendToPosition and down a quarter of its
			// original height. Original (0,0), target (200,0) and size 100x80 give centre
			// (100,-20), and the next line gives size 250x40.
			backgroundMoveTo = (extendToPosition.localPosition - backgroundOriginalPosition) * 0.5f + backgroundOriginalPosition - new Vector3(0,backGroundOriginalSize.y *0.25f, 0);
			backgroundSizeChangeTo = (extendToPosition.localPosition - backgroundOriginalPosition) + new Vector3((backGroundOriginalSize.x *0.5f), (backGroundOriginalSize.y *0.5f), 0 );
			buttonsMoveTo = new Vector3(extendToPosition.localPosition.x, extendToPosition.localPosition.y, extendToPosition.localPosition.z);
			expanded = true;
			// Buttons are activated as soon as the panel opens, but Update hides them only after
			// the closing animation ends.
			ToggleButtons(true);
		}
		else
		{
			backgroundMoveTo = backgroundOriginalPosition;
			backgroundSizeChangeTo = backGroundOriginalSize;
			expanded = false;
			// When closing, the buttons head to x and y zero in local space.
			buttonsMoveTo = new Vector3(0, 0, openOptions.transform.localPosition.z - zOffset);
		}
	}
	
	void MoreGamesTouch (InputManager.TouchCollision _collisionInfo)
	{
		Application.OpenURL("http://games.example/blog/");
		BravoFlurry.LogEvent("MoreGames", false);
	}
	
	void CreditsTouch (InputManager.TouchCollision _collisionInfo)
	{
		creditsScreen.Open(openOptions);
		BravoFlurry.LogEvent("Credits", false);
	}
	
	/// <summary>
	/// The saved volume decides which way to flip; turning sound on also restarts the music if
	/// MusicManager's audio source is not playing.
	/// </summary>
	void ToggleSoundTouch (SpriteInfo _spriteInfo, int _spriteIdx)
	{
		BravoFlurry.LogEvent("Sound", false);
		if (Blackboard.Instance.saveData.soundVolume == 1)
		{
			Blackboard.Instance.SetSoundState(false);
		}
		else
		{
			Blackboard.Instance.SetSoundState(true);
			
			if (!MusicManager.Instance.audio.isPlaying)
				MusicManager.Instance.Play();
		}
	}
}
