/// <summary>
/// One scoring event kind with its accumulated measured amount and points. The constructor fixes
/// how the amount is shown in results through a type-to-measure table. AddValue accumulates further
/// occurrences of the same kind, and Multiplier scales the points.
/// </summary>
public class ScorePoint
{
    public enum MeasureType
    { //The measure type will be to display it on results
        TIME,
        DISTANCE,
        UNIT,
        NONE,
        METER
    };

    public enum PointTypes
    { //No repeated PointTypes allowed
        //NOT MODIFY THE ORDER OF THIS LIST!!
        TWO_WHEELS,
        PERFECT_ZONE_LANDING,
        NORMAL_LANDING,
        PERFECT_ZONE_BRAKING ,
        NORMAL_BRAKING,
        COINS,
        BACKFLIP,
        FLIP,
        WHEELIE,
        STOPPIE,
        ACROBATICS,
        BAILOUT_DARTBOARD,
        BAILOUT_JUMP,
        /// <summary>
        /// Has no case in GetMeasureType, so it is shown with MeasureType.NONE.
        /// </summary>
        LANDING_DISTANCE
    };

    public float __value; //WheelieValue will be counted on seconds, for example
    public PointTypes __type;

    public MeasureType __measureType;
                                

    public int __score;

    /// <summary>
    /// Starts at zero and sums every factor passed to Multiplier, while __score is multiplied by
    /// each one.
    /// </summary>
    public int __multiplier;

    public ScorePoint(PointTypes _type, float _value, int _score)
    {
        __value = _value;
        __type = _type;
        __score = _score;
        // Derived once here from the type, so it stays fixed for the object's lifetime unless the
        // public field is assigned directly.
        __measureType = GetMeasureType(_type);
    }

    MeasureType GetMeasureType(PointTypes _pointType)
    {
        // Types without a case fall back to NONE, as do the perfect-zone and two-wheels types.
        MeasureType measure = MeasureType.NONE;

        switch (_pointType)
        {
            case (PointTypes.COINS):
                measure = MeasureType.UNIT;
                break;
            case (PointTypes.NORMAL_BRAKING):
                measure = MeasureType.DISTANCE;
                break;
            case (PointTypes.NORMAL_LANDING):
                measure = MeasureType.DISTANCE;
                break;
            case (PointTypes.PERFECT_ZONE_BRAKING):
                measure = MeasureType.NONE;
                break;
            case (PointTypes.PERFECT_ZONE_LANDING):
                measure = MeasureType.NONE;
                break;
            case (PointTypes.TWO_WHEELS):
                measure = MeasureType.NONE;
                break;
            case (PointTypes.STOPPIE):
                measure = MeasureType.TIME;
                break;
            case (PointTypes.WHEELIE):
                measure = MeasureType.TIME;
                break;
            case (PointTypes.FLIP):
                measure = MeasureType.UNIT;
                break;
            case (PointTypes.BACKFLIP):
                measure = MeasureType.UNIT;
                break;
            case (PointTypes.ACROBATICS):
                measure = MeasureType.TIME;
                break;
            case (PointTypes.BAILOUT_DARTBOARD):
                measure = MeasureType.DISTANCE;
                break;
            case (PointTypes.BAILOUT_JUMP):
                measure = MeasureType.DISTANCE;
                break;
        }
        return measure;
    }

    public void AddValue(float _newValue, int _score)
    {
        // Amount and points add up separately: a 2-second wheelie worth 20 plus a 1.5-second one
        // worth 15 gives 3.5 and 35.
        __value += _newValue;
        __score += _score;
    }

    public void Multiplier(int multiplier)
    {
        // Factors compound on the score but add on the counter: a score of 50 after Multiplier(2)
        // and Multiplier(3) is 300, while __multiplier is 5.
        __multiplier += multiplier;
        __score *= multiplier;
    }

    public float GetValue()
    {
        return __value;
    }
       
    public int GetScore()
    {
        return __score;
    }

    public PointTypes GetScoreType()
    {
        return __type;
    }

    public MeasureType GetMeasureType()
    {
        return __measureType;
    }
}
