/*
 * Records the player's path and, when the same level is loaded again, draws the previous run's
 * path with a LineRenderer. Static lists carry the samples across scene loads. Start draws them
 * only if the level name matches, then clears them for the new run.
 */
using UnityEngine;
using System.Collections.Generic;

public class LastGameTrail : MonoBehaviour {

    public float sampleFrequency;
    public LineRenderer trailRenderer;

    private float currentTime;
    private Transform playerTransform;
    private static string lastLevelName;
    private static List<Vector3> positions = new List<Vector3>();
    private static List<Vector3> positionsCopy = new List<Vector3>();

    void Start() {

        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        if (positions.Count > 0 && lastLevelName == Application.loadedLevelName) {

            positionsCopy.Clear();

            positionsCopy.AddRange(positions);

            positionsCopy.Clear();

            positionsCopy.AddRange(positions);

            trailRenderer.SetVertexCount(positionsCopy.Count);

            for (int i = 0; i < positionsCopy.Count; i++) {

                trailRenderer.SetPosition(i, positionsCopy[i]);

            }
        }

        lastLevelName = Application.loadedLevelName;
        positions.Clear();
    }

    void Update() {

        // Samples every sampleFrequency seconds; the frame that takes a sample adds no time.
        if (currentTime >= sampleFrequency) {

            TakeSample();
            currentTime = 0;

        }
        else {

            currentTime += Time.deltaTime;

        }

    }

    private void TakeSample() {

        if (positions.Count >= 1) {

            // Uses squared distance: a new point is kept only when the player is more than √2 ≈
            // 1.41 units from the last stored one.
            float distance = Vector3.SqrMagnitude(playerTransform.position - positions[positions.Count - 1]);

            if (distance > 2) {

                positions.Add(playerTransform.position);
            }

        }
        else {

            positions.Add(playerTransform.position);
        }


    }

}
