/*
 * Drives the level intro camera. PlayIntro gathers the camera targets, builds a spline through
 * them that ends at the player focus position, and has the camera follow it until a click or the
 * end of the path hands control back through EndIntro. Targets come from the inspector or, when
 * those are missing or out of step with the scene, from a nearest-neighbour chain that starts at
 * the FirstCameraTarget object. MoveCameraOnPath lets the camera be scrubbed along the same spline
 * in the MOVE_CAMERA state, with Update easing toward the chosen point. EndGameIntro is a separate
 * end-of-level shot that loops the camera between three points near the driver's head.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroCamera : MonoBehaviour {

    public Vector3 introCameraOffset;
    public float secondsByEachTarget;
    private GameCamera gameCamera;
    public Transform[] cameraTargets;
    public float editModeAcceleration;
    [HideInInspector]
    public bool editingObject = false;
    private float cacheZ;
    private bool introActive;
    private BikeInput bikeInput;
    private BezierSplineComponent bezier;
    private BaseSpline.SplineIterator splineIterator;
    private Vector3 moveCameraTargetPosition;
    private float accumulatedAcceleration;
    private bool backwards;
    private FollowPathComponent followPathComponent;
    private int currentIndex;
    private bool initialized;

    public void PlayIntro() {

        InitializeIntroCamera();

        if (cameraTargets.Length == 0) {

            Debug.LogError("There must be CameraTargets in the scene so intro camera can work");
            return;
        }

        // Jumps straight to the first path point with zero transition time.
        gameCamera.FocusTarget(GetPath()[0], transform.rotation.eulerAngles, 0f);
        
        // Total follow time grows with path length: 4 targets give 5 points, so the follow takes 5
        // × secondsByEachTarget.
        ApplyTween(GetPath().Length * secondsByEachTarget);
        if (Application.platform == RuntimePlatform.IPhonePlayer) {

            editModeAcceleration = editModeAcceleration / 3;
        }

        introActive = true;
    }

    private void InitializeIntroCamera() {

        gameCamera = gameObject.GetComponent<GameCamera>();

        bool nullTarget = false;

        foreach (Transform target in cameraTargets) {

            if (target == null) {

                nullTarget = true;
                break;

            }
        }

        // Rebuilds the list when it is null, holds a null entry, or its length is not one more
        // than the number of CameraTarget objects; the extra slot is for FirstCameraTarget.
        if ((cameraTargets != null && GameObject.FindGameObjectsWithTag("CameraTarget").Length != cameraTargets.Length - 1) || cameraTargets == null || nullTarget == true) {

            cameraTargets = new Transform[GameObject.FindGameObjectsWithTag("CameraTarget").Length + 1];

            cameraTargets[0] = GameObject.FindGameObjectWithTag("FirstCameraTarget").transform;

            // Slot 0 holds the start, so the search fills from slot 1.
            currentIndex = 1;
            FindTargetsInOrder(cameraTargets[0]);
        }

        // cacheZ is the camera's depth, which GetPath adds to each target's z.
        cacheZ = gameCamera.transform.position.z;

        if (cameraTargets.Length == 0) {

            Debug.LogError("You must have a GameObject with the tag 'StartCameraTarget' so intro camera knows where to start");
        }

        initialized = true;
    }

    void Update() {

        if (Input.GetMouseButton(0) && introActive) {

            EndIntro();
        }

        // Also ends the intro once the follower's iterator reports IsOnceOut, meaning the
        // Once-mode path has been run to its end.
        if (introActive && followPathComponent.iterator.IsOnceOut()) {

            EndIntro();
        }

        if (GameMode.GetInstance().GetState() == GameMode.GameState.MOVE_CAMERA && splineIterator != null && editingObject == false) {

            // Each frame, moves 10 × deltaTime of the remaining distance toward the point chosen
            // by MoveCameraOnPath.
            transform.position = Vector3.Lerp(transform.position, moveCameraTargetPosition, 10f * Time.deltaTime);
        }
    }

    public void MoveCameraOnPath(bool _backwards, float _magnitude) {

        if (splineIterator == null) {

            // The iterator is created lazily from the intro spline, so ApplyTween must have run
            // first; it is a reverse iterator and keeps its place between calls.
            splineIterator = bezier.Spline.GetReverseIterator();

            splineIterator.SetTransform(bezier.transform);
        }

        if (_magnitude != 0 && editingObject == false) {

            if (_backwards) {

                // The step scales with magnitude / 5, so a magnitude of 5 moves at exactly
                // editModeAcceleration per second; a negative step moves the other way.
                splineIterator.Iterate(-editModeAcceleration * (_magnitude / 5f) * Time.deltaTime);

            }
            else {

                splineIterator.Iterate(editModeAcceleration * (_magnitude / 5f) * Time.deltaTime);
            }

            moveCameraTargetPosition = splineIterator.GetPosition();

        }

    }

    /// <summary>
    /// Greedy ordering: starting from the current target, picks the nearest CameraTarget not yet in
    /// the array, stores it at currentIndex, and recurses from it until none remain. For example, a
    /// start at x=0 with targets at x=5, 2 and 9 gives the order 2, 5, 9.
    /// </summary>
    private void FindTargetsInOrder(Transform _currentTarget) {

        float bestDistance = float.MaxValue;

        GameObject bestCandidate = null;

        GameObject[] candidates = GameObject.FindGameObjectsWithTag("CameraTarget");

        foreach (GameObject candidate in candidates) {

            Transform found = null;

            foreach (Transform alreadyAdded in cameraTargets) {

                if (alreadyAdded == candidate.transform) {

                    found = alreadyAdded;
                    break;
                }

            }

            if (found == null) {


                float distance = (candidate.transform.position - _currentTarget.position).magnitude;

                if (distance < bestDistance) {

                    bestDistance = distance;

                    bestCandidate = candidate;

                }
            }
        }

        if (bestCandidate != null) {

            cameraTargets[currentIndex] = bestCandidate.transform;
            currentIndex++;
            FindTargetsInOrder(bestCandidate.transform);

        }
        else {

            return;
        }

    }

    public void ApplyTween(float _time) {

        // The spline runs through every target plus the final player focus point; the follower
        // uses Once wrap, so it stops at the end, which Update checks for.
        bezier = BravoSpline.CreateSpline(GetPath(), gameObject, BaseSpline.SplineReparamType.Simple);

        followPathComponent = BravoSpline.StartFollowing(bezier, gameObject, _time, true, Vector3.up, BaseSpline.SplineWrapMode.Once, false);
    }

    private void OnDrawGizmos() {

        // In edit mode, targets are gathered on every gizmo draw so the path can be seen without
        // playing; at play time, drawing waits for the setup done by PlayIntro.
        if (!Application.isPlaying) {

            InitializeIntroCamera();
            iTween.DrawPathGizmos(GetPath(), Color.blue);

        }
        else if (initialized) {

            iTween.DrawPathGizmos(GetPath(), Color.blue);
        }



    }

    public void EndIntro() {

        if (introActive) {

            // Snaps to the player, disables GameCamera and tells GameMode the intro is over;
            // removing FollowPathComponent stops the spline motion.
            gameCamera.FocusOnPlayer(0f);
            gameCamera.enabled = false;
            introActive = false;
            GameMode.GetInstance().CameraIntroEnds();
            Destroy(GetComponent<FollowPathComponent>());
        }
    }

    public IEnumerator EndGameIntro() {

        yield return new WaitForSeconds(0.8f);

        GameCamera gameCamera = gameObject.GetComponent<GameCamera>();

        gameCamera.followPlayer = false;

        Vector3[] cameraPositions = new Vector3[3];

        Transform lookTarget = null;

        foreach (GameObject driverPart in GameObject.FindGameObjectsWithTag("Driver")) {

            if (driverPart.name == "Head") {

                // A new object placed 2 units left of the head serves as the look target, and all
                // three camera points are offset from it.
                lookTarget = new GameObject("DummyHead").transform;
                lookTarget.transform.position = driverPart.transform.position + Vector3.left * 2;
                break;
            }
        }

        cameraPositions[0] = lookTarget.position + Vector3.right * -1 * 1.5f + Vector3.back * 1f + Vector3.up * .5f;
        cameraPositions[1] = lookTarget.position + Vector3.right * -1 * 1.5f + Vector3.back * 2f + Vector3.up * 1.5f;
        cameraPositions[2] = lookTarget.position + Vector3.right * -1 * .3f + Vector3.back * 2f + Vector3.down * .3f;

        iTween.MoveTo(gameObject, iTween.Hash("position", cameraPositions[0], "time", 1.5f, "looktarget", lookTarget));
        // After the 1.5 s approach, ping-pongs through the three points over 5 s each way while
        // still looking at the head target.
        iTween.MoveTo(gameObject, iTween.Hash("path", cameraPositions, "time", 5f, "delay", 1.5f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "movetopath", false, "looktarget", lookTarget));
    }

    private Vector3[] GetPath() {

        Vector3[] path = null;

        if (cameraTargets != null) {

            // Has one more slot than there are targets: the last point is where the camera must be
            // to focus on the player, so the intro ends on the player.
            path = new Vector3[cameraTargets.Length + 1];
            for (int i = 0; i < cameraTargets.Length; i++) {

                if (cameraTargets[i] != null) {

                    path[i] = new Vector3(cameraTargets[i].position.x, cameraTargets[i].position.y, cacheZ + cameraTargets[i].position.z) + introCameraOffset;

                }
            }

            path[path.Length - 1] = gameCamera.GetCameraPositionToFocusOnPlayer();
        }

        return path;
    }
}
