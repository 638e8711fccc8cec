/*
 * On-screen label for a score event. Launch fills the type, value, unit and multiplier texts from
 * a ScorePoint and colours the perfect-zone and landing-distance types green. Recycle refreshes
 * the value text and Multiply shows a multiplier; every call goes through Refresh, which resets
 * the idle timers and starts a grow tween. Update shrinks the label back 0.5 s after a grow and
 * accumulates timeWithoutUse, which Refresh resets.
 */
using UnityEngine;

public class VisualPoint : MonoBehaviour {

    //Texts in BravoText
    public BravoText scoreType;
    public BravoText scoreText;
    public BravoText unit;
    public BravoText multiplier;

    //Score point attached
    [HideInInspector]
    public ScorePoint scorePoint;

    [HideInInspector]
    public float timeWithoutUse;

    [HideInInspector]
    public bool showing;

    /// <summary>
    /// Seconds the label stays grown before Update shrinks it.
    /// </summary>
    private float recycleTime = 0.5f;

    private float currentRecycleTimeCounter;

    private Transform cachedTransform;

    private bool growing;

    private Color originalColor;

    private void Awake() {

        cachedTransform = transform;
        // Stored so that a label reused for another score type gets its colour back after being
        // green.
        originalColor = scoreType.GetComponent<exSpriteFont>().botColor;
    }

    public void Launch(ScorePoint _scorePoint) {
        // Reactivates the whole hierarchy if the label was inactive.
        if (!gameObject.activeInHierarchy) {

            BravoTransformMethods.BravoSetActiveRecursively(gameObject, true);
        }

        scorePoint = _scorePoint;
        scoreType.SetKey(_scorePoint.GetScoreType().ToString());
        showing = true;
        if (_scorePoint.GetScoreType() == ScorePoint.PointTypes.PERFECT_ZONE_BRAKING || _scorePoint.GetScoreType() == ScorePoint.PointTypes.PERFECT_ZONE_LANDING || _scorePoint.GetScoreType() == ScorePoint.PointTypes.LANDING_DISTANCE) {
            scoreType.GetComponent<exSpriteFont>().botColor = Color.green;
            scoreType.GetComponent<exSpriteFont>().topColor = Color.green;
        }
        else {
            scoreType.GetComponent<exSpriteFont>().botColor = originalColor;
            scoreType.GetComponent<exSpriteFont>().topColor = originalColor;
        }
        

        multiplier.gameObject.SetActive(false);

        // NONE hides both value and unit. UNIT shows the value prefixed with "x". Only DISTANCE
        // and METER show the unit, whose key is the measure type name.
        if (_scorePoint.GetMeasureType() == ScorePoint.MeasureType.NONE) {

            scoreText.gameObject.SetActive(false);
            unit.gameObject.SetActive(false);

        }
        else {

            scoreText.gameObject.SetActive(true);
            unit.gameObject.SetActive(true);

            if (_scorePoint.GetMeasureType() == ScorePoint.MeasureType.UNIT) {

                scoreText.SetText("x" + GetFloatString(_scorePoint.GetValue()));   

            }
            else {

                scoreText.SetText(GetFloatString(_scorePoint.GetValue()));

            }

            if (_scorePoint.GetMeasureType() != ScorePoint.MeasureType.DISTANCE && _scorePoint.GetMeasureType() != ScorePoint.MeasureType.METER) {

                unit.gameObject.SetActive(false);
            }
            else {
                unit.SetKey(_scorePoint.GetMeasureType().ToString());
            }
        }

        Refresh();
    }

    public void Recycle(float _value) {

        // Reads the current value from the stored scorePoint.
        if (scorePoint.GetMeasureType() == ScorePoint.MeasureType.UNIT) {

            scoreText.SetText("x" + GetFloatString(scorePoint.GetValue()));

        }
        else {

            scoreText.SetText(GetFloatString(scorePoint.GetValue()));
        }


        Refresh();
    }

    public void Multiply(int _multiplier) {

        multiplier.gameObject.SetActive(true);
        multiplier.SetText("x" + _multiplier);
        Refresh();
    }


    private void Delete() {

        Destroy(gameObject);
    }

    private string GetFloatString(float _float) {

        // Invariant culture keeps a dot as the separator, and the text is cut one digit after it,
        // truncating rather than rounding: 3.789 becomes "3.7", while 12 stays "12".
        string floatString = _float.ToString(System.Globalization.CultureInfo.InvariantCulture);

        if (floatString.Contains(".")) {

            floatString = floatString.Substring(0, floatString.IndexOf('.') + 2);
        }


        return floatString;
    }

    private void Refresh() {

        timeWithoutUse = 0;
        currentRecycleTimeCounter = 0;
        // Skips the grow while any iTween is on the object or the label is already grown, so
        // repeated scores only reset the timers, which pushes the shrink back.
        if (GetComponent<iTween>() == null && growing == false) {

            growing = true;
            // Starts from unit scale; the special types grow to 1.5 and the others to 1.3, over
            // 0.2 s.
            cachedTransform.localScale = Vector3.one;
            if (scorePoint.GetScoreType() == ScorePoint.PointTypes.PERFECT_ZONE_BRAKING || scorePoint.GetScoreType() == ScorePoint.PointTypes.PERFECT_ZONE_LANDING || scorePoint.GetScoreType() == ScorePoint.PointTypes.LANDING_DISTANCE) {
                iTween.ScaleTo(gameObject, iTween.Hash("name", "grow", "scale", Vector3.one * 1.5f, "time", 0.2f));
            }
            else {
                iTween.ScaleTo(gameObject, iTween.Hash("name", "grow", "scale", Vector3.one * 1.3f, "time", 0.2f));
            }
        }
    }



    void Update() {

        // Once 0.5 s has been counted since the last Refresh, shrinks back to unit scale and
        // clears growing so the next Refresh can grow again.
        if (currentRecycleTimeCounter >= recycleTime && growing) {

            growing = false;
            iTween.ScaleTo(gameObject, iTween.Hash("name", "shrink", "scale", Vector3.one, "time", 0.2f));
            currentRecycleTimeCounter = 0;
        }
        else if (currentRecycleTimeCounter < recycleTime && growing) {

            currentRecycleTimeCounter += Time.deltaTime;
        }

        // Counts every frame, grown or not; only Refresh resets it.
        timeWithoutUse += Time.deltaTime;
    }
}
