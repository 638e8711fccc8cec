/*
 * Pause panel that stops time, mutes audio and hides the HUD controls on Open, and reverses all of
 * that on Close. Handlers are bound in OnEnable and unbound in OnDisable. The control and
 * difficulty toggles flip a saved setting, apply it to the HUD or the bike, log an analytics event
 * and save. Open and Close both slide the panel with iTween and ignore calls while a tween is
 * running, and Close relies on the genericHud that Open found.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pause : MonoBehaviour
{
    #region Public

    public SpriteButton selectLevelButton;
    public SpriteButton retryButton;
    public SpriteButton continueButton;
    public BravoText worldName;
    public BravoText levelName;
    public ToggleSpriteButton control;
    public ToggleSpriteButton difficulty;

    #endregion

    #region Private

    private GenericHud genericHud;
    private Vector3 originalPosition;

    #endregion

    #region Unity Methods

    void Awake()
    {
        // Remembered so that each Open puts the panel back here after Close has slid it 2000 units
        // left.
        this.originalPosition = this.transform.position;
    }

    void OnEnable()
    {
        this.selectLevelButton.onTouchUp += HandleSelectLevelButtononTouchUp;
        this.retryButton.onTouchUp += HandleRetryButtononTouchUp;
        this.continueButton.onTouchUp += HandleContinueButtononTouchUp;
        this.control.onTouch += HandleControlonTouch;
        this.difficulty.onTouch += HandleDifficultyonTouch;

        // The toggles show state 1 when the saved setting is on; otherwise their state is left as
        // it is.
        if (Blackboard.Instance.saveData.controlWithAccelerometer)
        {
            this.control.SetState(1);
        }

        if (Blackboard.Instance.saveData.looserModeActivated)
        {
            this.difficulty.SetState(1);
        }
    }

    void OnDisable()
    {
        this.selectLevelButton.onTouchUp -= HandleSelectLevelButtononTouchUp;
        this.retryButton.onTouchUp -= HandleRetryButtononTouchUp;
        this.continueButton.onTouchUp -= HandleContinueButtononTouchUp;
        this.control.onTouch -= HandleControlonTouch;
        this.difficulty.onTouch -= HandleDifficultyonTouch;
    }

    #endregion

    #region Private

    #region Input Methods

    /// <summary>
    /// Close runs first so that time scale, audio and HUD are restored before leaving.
    /// </summary>
    void HandleSelectLevelButtononTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        this.Close();
        GameMode.GetInstance().ReturnToSelectLevel();
    }

    void HandleControlonTouch(SpriteInfo _spriteInfo, int _spriteIdx)
    {
        // Flips accelerometer steering and shows the lean buttons only when it is now off. The
        // change is saved immediately.
        Blackboard.Instance.saveData.controlWithAccelerometer = !Blackboard.Instance.saveData.controlWithAccelerometer;
        GameMode.GetInstance().hud.EnableLeans(!Blackboard.Instance.saveData.controlWithAccelerometer);
        Dictionary<string,string> eventParams = new Dictionary<string, string>() { 
            { "Mode", Blackboard.Instance.saveData.controlWithAccelerometer.ToString() } 
        };
        BravoFlurry.LogEventWithParameters("ControlAccelerometer", eventParams, false);
        Blackboard.Instance.SaveGame();
    }

    void HandleDifficultyonTouch(SpriteInfo _spriteInfo, int _spriteIdx)
    {
        // Flips looserModeActivated and passes the new value to the DaredevilBike on GameMode's
        // bike rigidbody before saving.
        Blackboard.Instance.saveData.looserModeActivated = !Blackboard.Instance.saveData.looserModeActivated;
        Dictionary<string,string> eventParams = new Dictionary<string, string>() { 
            { "Mode", Blackboard.Instance.saveData.looserModeActivated.ToString() } 
        };
        BravoFlurry.LogEventWithParameters("ControlDifficulty", eventParams, false);
        GameMode.GetInstance().bikeRigidBody.GetComponent<DaredevilBike>().ToggleLooserMode(Blackboard.Instance.saveData.looserModeActivated);
        Blackboard.Instance.SaveGame();
    }

    void HandleRetryButtononTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        this.Close();
        GameMode.GetInstance().RetryGame();
    }

    void HandleContinueButtononTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        this.Close();
    }

    #endregion

    #region Action Methods

    public void Open()
    {
        // iTween keeps a component on the object while a tween runs, so an Open during a slide is
        // ignored.
        if (this.gameObject.GetComponent<iTween>() == null)
        {
            GameMode.GetInstance().hud.EnableHudInput(false, false);

            this.genericHud = FindObjectOfType(typeof(GenericHud)) as GenericHud;
            this.genericHud.pauseButton.gameObject.SetActive(false);
            this.genericHud.retryButton.gameObject.SetActive(false);

            this.gameObject.SetActive(true);
            this.transform.position = this.originalPosition;

            // ignoretimescale keeps the slide moving after time is stopped a few lines later.
            iTween.MoveFrom(this.gameObject, iTween.Hash("position", this.transform.position + Vector3.right * 1300f, "time", 0.5f, "ignoretimescale", true));

            this.worldName.SetKey(Blackboard.Instance.currentWorld);

            string relativeNumber = SaveData.GetRelativeLevelNumber(Blackboard.Instance.currentWorld, Application.loadedLevelName).ToString();
            this.levelName.SetText(relativeNumber);

            // Flips the time scale between 1 and 0: here 1 becomes 0, and Close turns 0 back into
            // 1.
            Time.timeScale = 1 - Time.timeScale;
            // Sound and music drop to 0; Close restores the saved volumes.
            SoundManager.Instance.SetVolume(0, 1);
            MusicManager.Instance.SetVolume(0, 1);
            
            GameMode.GetInstance().isPaused = true;
        }
    }

    public void Close()
    {
        if (this.gameObject.GetComponent<iTween>() == null)
        {
            // Before the run starts (MOVE_CAMERA or NONE) only accelerate comes back, since its
            // touch is what starts the game. Otherwise all HUD input returns without animation.
            if (GameMode.GetInstance().GetState() != GameMode.GameState.MOVE_CAMERA &&
                GameMode.GetInstance().GetState() != GameMode.GameState.NONE)
            {
                GameMode.GetInstance().hud.EnableHudInput(true, false);
            }
            else
            {
                GameMode.GetInstance().hud.accelerateButton.gameObject.SetActive(true);
            }

            // "oncomplete" calls CloseAnimationCompleted by name on this object, which deactivates
            // the panel once the 0.5 s slide ends.
            iTween.MoveTo(this.gameObject, iTween.Hash("position", this.transform.position + Vector3.left * 2000f, "time", 0.5f, "ignoretimescale", true, "oncomplete", "CloseAnimationCompleted"));

            SoundManager.Instance.SetVolume(Blackboard.Instance.saveData.soundVolume, 1);
            MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume, 1);
            Time.timeScale = 1 - Time.timeScale;

            // Uses the GenericHud found in Open, so Close needs an earlier Open.
            this.genericHud.pauseButton.gameObject.SetActive(true);
            this.genericHud.retryButton.gameObject.SetActive(true);
            GameMode.GetInstance().isPaused = false;
        }
    }

    private void CloseAnimationCompleted()
    {
        this.gameObject.SetActive(false);
    }

    public void ChangeVolume(float _newVolume)
    {
        SoundManager.Instance.SetVolume(_newVolume);
    }
    
    #endregion

    #endregion
}
