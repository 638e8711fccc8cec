/*
 * Fills one result row with a localized action name, an amount, an optional unit and the points
 * earned.
 */
using UnityEngine;

public class ScoreAction : MonoBehaviour
{
    public BravoText actionName;
    public BravoText scoreAmount;
    public BravoText scoreUnit;
    public BravoText scorePoints;

    public void InitializeScoreAction(string _actionNameKey, float _scoreAmount, ScorePoint.MeasureType _scoreUnit, int _scorePoints)
    {
        this.actionName.SetKey(_actionNameKey);

        // Counted and unitless amounts get an "x" prefix, so 3 becomes "x3"; measured amounts show
        // only the number.
        if (_scoreUnit == ScorePoint.MeasureType.UNIT || _scoreUnit == ScorePoint.MeasureType.NONE)
        {
            this.scoreAmount.SetText("x" + GetFloatString(_scoreAmount));
        }
        else
        {
            this.scoreAmount.SetText(GetFloatString(_scoreAmount)); 
        }

        // A measured amount shows a localized unit keyed by the enum name; for UNIT or NONE the
        // unit label is hidden.
        if (_scoreUnit != ScorePoint.MeasureType.NONE && _scoreUnit != ScorePoint.MeasureType.UNIT)
        {
            this.scoreUnit.SetKey(_scoreUnit.ToString());
        }
        else
        {            
            BravoTransformMethods.BravoSetActiveRecursively(this.scoreUnit.gameObject, false);
        }

        this.scorePoints.SetText(_scorePoints.ToString());
    }

    /// <summary>
    /// Keeps at most one decimal digit by cutting the invariant-culture text at '.', which
    /// truncates rather than rounds: 3.25 gives "3.2", and 5 gives "5".
    /// </summary>
    private string GetFloatString(float _number)
    {
        string toReturn = string.Empty;
        string[] parts = _number.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
        if (parts.Length > 1)
        {
            toReturn = parts[0] + "." + parts[1].Substring(0, 1);
        }
        else
        {
            toReturn = _number.ToString();
        }
        return toReturn;
    }
}
