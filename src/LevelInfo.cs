/*
 * Holds star point thresholds for a level; Awake is an overridable hook.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {

    public int star1Points, star2Points, star3Points;
	public virtual void Awake(){}


}
