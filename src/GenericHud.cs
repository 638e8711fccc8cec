/*
 * Bridges on-screen sprite buttons and keyboard keys to the bike's input flags and the driver's
 * acrobatic flags, and shows or hides the HUD controls, the pause screen and the game over screen.
 * Button events are subscribed in OnEnable and removed in OnDisable. Each handler writes a boolean
 * on bikeInput or dareDevilDriver, and an accelerate touch or movement key starts the game while
 * the state is still MOVE_CAMERA. Update also feeds the speedometer from the bike's speed every
 * frame. Floating score labels come from a fixed pool of slots, and overlapping
 * AddVisualPointsCoroutine runs share the points queue, visualPointIndex and pointsCoroutineEnded.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericHud : MonoBehaviour
{
    #region Public

    public SpriteButton accelerateButton;
    public SpriteButton brakeButton;
    public SpriteButton leanFowardButton;
    public SpriteButton leanBackwardButton;
    public SpriteButton acrobatic1;
    public SpriteButton acrobatic2;
    public SpriteButton acrobatic3;
    /// <summary>
    /// Looked up in the scene by Awake when left unassigned; every driving handler writes its flags
    /// directly.
    /// </summary>
    public BikeInput bikeInput;
    public SpriteButton retryButton;
    public SpriteButton pauseButton;
    /// <summary>
    /// Bike and driver are looked up in Start when unassigned; Update reads the bike's speed and
    /// the driver's acrobatic flags every frame.
    /// </summary>
    public DaredevilBike dareDevilBike;
    public DaredevilDriver dareDevilDriver;
    public Speedometer speedOmeter;
    public GameOver gameOverScreen;
    public Pause pauseScreen;
    public GameObject editModeIcon;
    public SpriteButton bailOutButton;
    public SpriteButton removeJetpackButton;
    /// <summary>
    /// Fixed pool of score labels. Start records where each one sits, so that slots can be restored
    /// after animations move them.
    /// </summary>
    public VisualPoint[] visualPoints;
    public EntryLevel entryLevel;
    public SkipLevelPopUp nextLevelPopUp;
    public GameObject vignetting;

    #endregion

    #region Private

    /// <summary>
    /// Labels in the order they were launched. The front is the oldest and is the one reused when
    /// every slot is taken, so it never holds more than visualPoints.Length entries.
    /// </summary>
    private Queue<VisualPoint> points;

    /// <summary>
    /// Layout positions of visualPoints, by index, captured once in Start. They serve as move
    /// targets and as the off-screen anchor in RetreatAnimation.
    /// </summary>
    private Vector3[] visualPointsPositions;

    /// <summary>
    /// Next free slot while the pool is still filling. It counts down from 2, so the first label
    /// takes slot 2, then 1, then 0, and it is reset to 2 once the pool is full.
    /// </summary>
    private int visualPointIndex = 2;

    /// <summary>
    /// False while one AddVisualPointsCoroutine run is claiming or reshuffling slots; other runs
    /// wait and retry instead of touching the queue at the same time.
    /// </summary>
    private bool pointsCoroutineEnded = true;

    #endregion

    #region Unity Methods

    void Awake()
    {
        if (bikeInput == null)
        {
            bikeInput = FindObjectOfType(typeof(BikeInput)) as BikeInput;
        }

        points = new Queue<VisualPoint>(this.visualPoints.Length);
    }

    void Start()
    {
        if (dareDevilBike == null)
        {
            dareDevilBike = FindObjectOfType(typeof(DaredevilBike)) as DaredevilBike;
        }

        if (dareDevilDriver == null)
        {
            dareDevilDriver = FindObjectOfType(typeof(DaredevilDriver)) as DaredevilDriver;
        }

        // Snapshot taken before any label has been animated, so the stored entries are the layout
        // positions.
        this.visualPointsPositions = new Vector3[this.visualPoints.Length];
        for (int cont = 0; cont < this.visualPoints.Length; cont++)
        {
            this.visualPointsPositions[cont] = this.visualPoints[cont].transform.position;
        }

        // With accelerometer steering the lean buttons are hidden from the start; Pause shows or
        // hides them later through EnableLeans.
        if (Blackboard.Instance.saveData.controlWithAccelerometer)
        {
            EnableLeans(false);
        }

        // Points HUDIndicator at the main camera for the world and at this object's camera for the
        // HUD. The target lookup needs an object tagged HUDIndicatorTarget in the scene, or the
        // .transform access throws.
        HUDIndicator hudIndi = this.GetComponent<HUDIndicator>();
        hudIndi.MainCamera = Camera.mainCamera;
        hudIndi.HUDCamera = this.GetComponent<Camera>();
        hudIndi.target = GameObject.FindGameObjectWithTag("HUDIndicatorTarget").transform;
    }

    /// <summary>
    /// Every handler added here has a matching removal in OnDisable. Only the four driving buttons
    /// also release on touch cancel; the acrobatic buttons release on touch up alone.
    /// </summary>
    void OnEnable()
    {
        this.accelerateButton.onTouchUp += AccelerateOff;
        this.accelerateButton.onTouchDown += AccelerateOn;
        this.accelerateButton.onTouchCancelled += AccelerateOff;

        this.brakeButton.onTouchUp += BrakeOff;
        this.brakeButton.onTouchDown += BrakeOn;
        this.brakeButton.onTouchCancelled += BrakeOff;

        this.leanFowardButton.onTouchUp += WeightFrontOff;
        this.leanFowardButton.onTouchDown += WeightFrontOn;
        this.leanFowardButton.onTouchCancelled += WeightFrontOff;

        this.leanBackwardButton.onTouchUp += WeightBackOff;
        this.leanBackwardButton.onTouchDown += WeightBackOn;
        this.leanBackwardButton.onTouchCancelled += WeightBackOff;

        this.acrobatic1.onTouchUp += Acrobatic1Off;
        this.acrobatic1.onTouchDown += Acrobatic1On;

        this.acrobatic2.onTouchUp += Acrobatic2Off;
        this.acrobatic2.onTouchDown += Acrobatic2On;

        this.acrobatic3.onTouchUp += Acrobatic3Off;
        this.acrobatic3.onTouchDown += Acrobatic3On;

        this.retryButton.onTouchUp += HandleRetryonTouchUp;
        this.pauseButton.onTouchUp += HandlePauseButtononTouchUp;
    }

    void OnDisable()
    {
        this.accelerateButton.onTouchUp -= AccelerateOff;
        this.accelerateButton.onTouchDown -= AccelerateOn;
        this.accelerateButton.onTouchCancelled -= AccelerateOff;

        this.brakeButton.onTouchUp -= BrakeOff;
        this.brakeButton.onTouchDown -= BrakeOn;
        this.brakeButton.onTouchCancelled -= BrakeOff;

        this.leanFowardButton.onTouchUp -= WeightFrontOff;
        this.leanFowardButton.onTouchDown -= WeightFrontOn;
        this.leanFowardButton.onTouchCancelled -= WeightFrontOff;

        this.leanBackwardButton.onTouchUp -= WeightBackOff;
        this.leanBackwardButton.onTouchDown -= WeightBackOn;
        this.leanBackwardButton.onTouchCancelled -= WeightBackOff;

        this.acrobatic1.onTouchUp -= Acrobatic1Off;
        this.acrobatic1.onTouchDown -= Acrobatic1On;

        this.acrobatic2.onTouchUp -= Acrobatic2Off;
        this.acrobatic2.onTouchDown -= Acrobatic2On;

        this.acrobatic3.onTouchUp -= Acrobatic3Off;
        this.acrobatic3.onTouchDown -= Acrobatic3On;

        this.retryButton.onTouchUp -= HandleRetryonTouchUp;
        this.pauseButton.onTouchUp -= HandlePauseButtononTouchUp;
    }

    void Update()
    {
        if (this.dareDevilBike != null)
        {
            // Ratio of speed magnitude to maximum speed. It is not clamped, so a bike above its
            // maximum pushes the needle past maxZ.
            this.speedOmeter.percentage = this.dareDevilBike.GetCurrentSpeed().magnitude / this.dareDevilBike.GetMaxSpeed();
        }

        // INPUT CONTROLLERS:
        if (Input.GetKey(KeyCode.W) == true || Input.GetKey(KeyCode.UpArrow) == true || Input.GetKey(KeyCode.DownArrow) == true || Input.GetKey(KeyCode.LeftArrow) == true || Input.GetKey(KeyCode.RightArrow) == true || Input.GetKey(KeyCode.A) == true || Input.GetKey(KeyCode.S) == true || Input.GetKey(KeyCode.D) == true)
        {
            // Any movement key, like an accelerate touch, leaves the MOVE_CAMERA preview and
            // starts the run.
            if (GameMode.GetInstance().GetState() == GameMode.GameState.MOVE_CAMERA)
            {
                GameMode.GetInstance().StartGame();
            }
        }

        //acrobatics check
        if (Input.GetKey(KeyCode.Alpha1) == true && this.dareDevilDriver.acrobatic2 == false && this.dareDevilDriver.acrobatic3 == false)
        {
            // Key 1 turns trick 1 on only while tricks 2 and 3 are off, so the keyboard cannot
            // combine tricks.
            Acrobatic1On(null);
        }
        else if (!Input.GetKey(KeyCode.Alpha1) && this.acrobatic1.getState() != SpriteButton.ButtonState.Click)
        {
            // A released key turns the trick off unless the on-screen button is still in Click
            // state, so the keyboard does not cancel a held touch. If the key is held while
            // another trick is active, neither branch runs and the flag keeps its value.
            Acrobatic1Off(null);
        }

        if (Input.GetKey(KeyCode.Alpha2) == true && this.dareDevilDriver.acrobatic1 == false && this.dareDevilDriver.acrobatic3 == false)
        {
            Acrobatic2On(null);
        }
        else if (!Input.GetKey(KeyCode.Alpha2) && this.acrobatic2.getState() != SpriteButton.ButtonState.Click)
        {
            Acrobatic2Off(null);
        }

        if (Input.GetKey(KeyCode.Alpha3) == true && this.dareDevilDriver.acrobatic1 == false && this.dareDevilDriver.acrobatic2 == false)
        {
            Acrobatic3On(null);
        }
        else if (!Input.GetKey(KeyCode.Alpha3) && this.acrobatic3.getState() != SpriteButton.ButtonState.Click)
        {
            Acrobatic3Off(null);
        }
        // Keys 5 to 9 each add one point of a fixed score type straight to GameMode, without any
        // trick being performed.
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.ACROBATICS , 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.BACKFLIP , 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.PERFECT_ZONE_BRAKING , 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.NORMAL_BRAKING , 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.STOPPIE , 1);
        }
    }

    #endregion

    #region Private

    #region Input Methods

    /// <summary>
    /// During the camera preview this touch both starts the game and sets the accelerate flag in
    /// the same call.
    /// </summary>
    void AccelerateOn(InputManager.TouchCollision _collisionInfo)
    {
        if (GameMode.GetInstance().GetState() == GameMode.GameState.MOVE_CAMERA)
        {
            GameMode.GetInstance().StartGame();
        }

        this.bikeInput.accelerate = true;
    }

    void AccelerateOff(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.accelerate = false;
    }

    /// <summary>
    /// The parameterless overloads forward null; none of the handlers read their argument.
    /// </summary>
    void AccelerateOff()
    {
        AccelerateOff(null);
    }

    void BrakeOn(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.brake = true;
    }

    void BrakeOff(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.brake = false;
    }

    void BrakeOff()
    {
        BrakeOff(null);
    }

    void WeightFrontOn(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.leanForward = true;
    }

    void WeightFrontOff(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.leanForward = false;
    }

    void WeightFrontOff()
    {
        WeightFrontOff(null);
    }

    void WeightBackOn(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.leanBackward = true;
    }

    void WeightBackOff(InputManager.TouchCollision _collisionInfo)
    {
        this.bikeInput.leanBackward = false;
    }

    void WeightBackOff()
    {
        WeightBackOff(null);
    }

    void HandleRetryonTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        GameMode.GetInstance().RetryGame();
    }

    /// <summary>
    /// Toggles on the pause screen's own active state, so one button both opens and closes it.
    /// Pause.Open and Close ignore the call while their slide animation is running.
    /// </summary>
    public void HandlePauseButtononTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        if (!this.pauseScreen.gameObject.activeSelf)
        {
            this.pauseScreen.Open();
        }
        else
        {
            this.pauseScreen.Close();
        }
    }

    /// <summary>
    /// The three acrobatic flags are separate fields on the driver. Only the keyboard checks in
    /// Update keep them exclusive; these touch handlers do not.
    /// </summary>
    void Acrobatic1On(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic1 = true;
    }

    void Acrobatic1Off(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic1 = false;
    }

    void Acrobatic2On(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic2 = true;
    }

    void Acrobatic2Off(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic2 = false;
    }

    void Acrobatic3On(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic3 = true;
    }

    void Acrobatic3Off(InputManager.TouchCollision _collisionInfo)
    {
        this.dareDevilDriver.acrobatic3 = false;
    }

    #endregion
    #endregion

    #region Public
    
    #region Action Methods

    /// <summary>
    /// Coroutine that must be run through StartCoroutine. The delay counts scaled time, so it does
    /// not finish while Time.timeScale is 0. It opens the result screen with the score data first,
    /// then hides the driving controls, pause and retry.
    /// </summary>
    public System.Collections.IEnumerator OpenGameOverScreen(Dictionary <ScorePoint.PointTypes, ScorePoint> _scorePoints, LevelInfo _levelInfo, LevelData _levelData, string _levelName, bool _newRecord, bool _nextLevelUnlocked, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        this.gameOverScreen.Open(_scorePoints, _levelInfo, _levelData, _levelName, _newRecord, _nextLevelUnlocked);

        EnableHudInput(false, false);

        this.pauseButton.gameObject.SetActive(false);
        this.retryButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Variant without score data: it hides the controls first, then opens the game over screen
    /// with the flag true.
    /// </summary>
    public System.Collections.IEnumerator OpenGameOverScreen(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        EnableHudInput(false, false);

        this.pauseButton.gameObject.SetActive(false);
        this.retryButton.gameObject.SetActive(false);

        this.gameOverScreen.Open(true);
    }
        
    /// <summary>
    /// Same as EnableHudInput(false, false); the acrobatic, pause and retry buttons are left as
    /// they are.
    /// </summary>
    public void DisableHud ()
    {
        EnableHudInput(false, false);
    }

    public void EnableAccelerateInput(bool _enable)
    {
        BravoTransformMethods.BravoSetActiveRecursively(this.accelerateButton.gameObject, _enable);
    }
    
    /// <summary>
    /// Accelerate, brake and speedometer follow _enable. The lean buttons are changed only when
    /// accelerometer control is off, so in that mode they stay hidden even on enable.
    /// </summary>
    public void EnableHudInput(bool _enable, bool _animation)
    {
        BravoTransformMethods.BravoSetActiveRecursively(this.accelerateButton.gameObject, _enable);
        BravoTransformMethods.BravoSetActiveRecursively(this.brakeButton.gameObject, _enable);
        BravoTransformMethods.BravoSetActiveRecursively(this.speedOmeter.gameObject, _enable);

        if (!Blackboard.Instance.saveData.controlWithAccelerometer) {
            BravoTransformMethods.BravoSetActiveRecursively(this.leanFowardButton.gameObject, _enable);
            BravoTransformMethods.BravoSetActiveRecursively(this.leanBackwardButton.gameObject, _enable);
        }

        // iTween.MoveFrom places each control off-screen and slides it back to its current
        // position over 1 s. Brake and speedometer start 500 units below, the lean buttons 800 and
        // 700 units to the left, with delays of 0.2, 0.3 and 0.4 s. Accelerate appears without
        // animation.
        if (_enable && _animation)
        {
            iTween.MoveFrom(this.brakeButton.gameObject, iTween.Hash("position", this.brakeButton.transform.position + Vector3.down * 500f, "time", 1.0f, "delay", 0.2f));

            if (!Blackboard.Instance.saveData.controlWithAccelerometer) {
                iTween.MoveFrom(this.leanFowardButton.gameObject, iTween.Hash("position", this.leanFowardButton.transform.position + Vector3.left * 800f, "time", 1.0f, "delay", 0.3f));
                iTween.MoveFrom(this.leanBackwardButton.gameObject, iTween.Hash("position", this.leanBackwardButton.transform.position + Vector3.left * 700f, "time", 1.0f, "delay", 0.3f));
            }
            
             iTween.MoveFrom(this.speedOmeter.gameObject, iTween.Hash("position", this.speedOmeter.transform.position + Vector3.down * 500f, "time", 1.0f, "delay", 0.4f));
        }
    }
    
    public void EnableAcrobatics(bool _enale)
    {
        BravoTransformMethods.BravoSetActiveRecursively(this.acrobatic1.gameObject, _enale);
        BravoTransformMethods.BravoSetActiveRecursively(this.acrobatic2.gameObject, _enale);
        BravoTransformMethods.BravoSetActiveRecursively(this.acrobatic3.gameObject, _enale);
    }

    public void EnableLeans(bool _enable) {
        BravoTransformMethods.BravoSetActiveRecursively(this.leanFowardButton.gameObject, _enable);
        BravoTransformMethods.BravoSetActiveRecursively(this.leanBackwardButton.gameObject, _enable);
    }

    public void TogglePauseAndRetry (bool _enable)
    {
        BravoTransformMethods.BravoSetActiveRecursively(this.pauseButton.gameObject, _enable);
        BravoTransformMethods.BravoSetActiveRecursively(this.retryButton.gameObject, _enable);
    }

    public void ExitEditMode ()
    {
        this.editModeIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// The HUDIndicator component and its arrow object are switched together; the component is
    /// looked up again on each call.
    /// </summary>
    public void ToggleHudIndicator (bool _enable)
    {
        HUDIndicator hudIndi = this.GetComponent<HUDIndicator>();
        hudIndi.enabled = _enable;
        BravoTransformMethods.BravoSetActiveRecursively(hudIndi.arrow.gameObject, _enable);
    }

    public void ToggleVisualPoints(bool _enable)
    {
        for (int cont = 0; cont < this.visualPoints.Length; cont++)
        {
            this.visualPoints[cont].gameObject.SetActive(_enable);
        }
    }

    /// <summary>
    /// Starts one coroutine per score event; pointsCoroutineEnded keeps concurrent events in order.
    /// </summary>
    public void AddVisualPoints (ScorePoint _scorePoint, Transform _source)
    {
        StartCoroutine(this.AddVisualPointsCoroutine(_scorePoint, _source));
    }
    
    public System.Collections.IEnumerator AddVisualPointsCoroutine(ScorePoint _scorePoint, Transform _source)
    {
        // A label already showing the same score type is recycled with the new value instead of
        // taking a slot.
        VisualPoint copiedVisualPoint = SearchActiveVisualPoint(_scorePoint.GetScoreType ());

        if (copiedVisualPoint == null)
        {
            // Another run is reshuffling slots. This run waits 0.1 s, starts a fresh copy of
            // itself with the same arguments and ends, so retries repeat every 0.1 s until the
            // flag clears.
            if (!this.pointsCoroutineEnded)
            {
                yield return new WaitForSeconds(0.1f);

                StartCoroutine(this.AddVisualPointsCoroutine(_scorePoint, _source));
            }
            else
            {
                this.pointsCoroutineEnded = false;

                bool filled = false;

                // Pool full: the oldest label is taken from the front, slid off to the left and
                // reused, and the slot counter goes back to 2.
                if (points.Count == this.visualPoints.Length)
                {
                    this.visualPointIndex = 2;
                    copiedVisualPoint = points.Dequeue();
                    yield return StartCoroutine(RetreatAnimation(copiedVisualPoint.gameObject));
                    filled = true;
                }
                else
                {
                    // Pool still filling: take the next slot. For example, with three labels the
                    // first event uses index 2, the second 1 and the third 0, and the fourth finds
                    // Count equal to Length and recycles.
                    copiedVisualPoint = this.visualPoints[visualPointIndex];
                    this.visualPointIndex--;
                }

                copiedVisualPoint.Launch(_scorePoint);
                points.Enqueue(copiedVisualPoint);

                // After a recycle every label is laid out again in queue order, oldest first, into
                // positions 2, 1 and 0, so the relaunched label lands in slot 0. Running move
                // tweens are stopped first, labels whose score text is hidden sit 25 units lower,
                // and the moves start 0.1 s apart.
                if (filled == true)
                {
                    int cont = 2;
                    foreach (VisualPoint point in this.points)
                    {
                        iTween.Stop(point.gameObject, "mov");
                        if(point.scoreText.gameObject.activeSelf)
                        {
                            iTween.MoveTo(point.gameObject, this.visualPointsPositions[cont], 0.3f);
                        }
                        else
                        {
                            iTween.MoveTo(point.gameObject, this.visualPointsPositions[cont] + (Vector3.down * 25f), 0.3f);
                        }
                        cont--;
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                // Cleared only at the end of this branch, so runs waiting above stay parked
                // through the whole retreat and re-layout.
                this.pointsCoroutineEnded = true;
            }
        }
        else
        {
            copiedVisualPoint.Recycle(_scorePoint.GetValue());
        }
    }

    /// <summary>
    /// Only changes a label that is currently showing that score type; if there is none, the
    /// multiplier is dropped.
    /// </summary>
    public void MultiplyVisualPoints(ScorePoint _scorePoint, int _multiplier)
    {
        VisualPoint visualpoint = SearchActiveVisualPoint (_scorePoint.GetScoreType());
        if (visualpoint != null)
        {
            visualpoint.Multiply(_multiplier);
        }
    }

    /// <summary>
    /// Slides the label 800 units left over 0.25 s and waits slightly longer than that. It then
    /// parks the label 800 units left of slot 0, so the later move into place starts from a known
    /// spot.
    /// </summary>
    private System.Collections.IEnumerator RetreatAnimation(GameObject _visualPoint)
    {
        iTween.MoveTo(_visualPoint, _visualPoint.transform.position + Vector3.left * 800f, 0.25f);
        
        yield return new WaitForSeconds(0.25f + 0.02f);
        
        _visualPoint.transform.position = this.visualPointsPositions[0] + Vector3.left * 800f;
    }

    /// <summary>
    /// Returns the first label in pool order whose score point matches the type, or null. Labels
    /// with no score point are skipped.
    /// </summary>
    public VisualPoint SearchActiveVisualPoint (ScorePoint.PointTypes _type)
    {
        VisualPoint visualpoint = null;
        foreach (VisualPoint pts in this.visualPoints)
        {
            if (pts.scorePoint != null && pts.scorePoint.GetScoreType() == _type)
            {
                visualpoint = pts;
                break;
            }
        }
        return visualpoint;
    }

    #endregion

    #endregion
}
