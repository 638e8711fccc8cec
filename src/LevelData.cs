/// <summary>
/// Save record of a level: its state, Locked by default, and two scores.
/// </summary>
public class LevelData {

	public string name;
	public enum LEVEL_STATE {
		NoStar,
		OneStar,
		TwoStars,
		ThreeStars,
		Locked,
	}

    public LEVEL_STATE state = LEVEL_STATE.Locked;
    public int mainScore;
    public int secondaryScore;

}
