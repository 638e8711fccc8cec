using UnityEngine;

public class QualitySettingsDeactivateObject : MonoBehaviour {
	public Blackboard.Quality deactivateOn;
	public bool higherThan; //if true deactivate if higher quality level, if not lower
	
	void Awake()
	{
		if(higherThan)
		{
			if(Blackboard.Instance.currentQualitySetting >= deactivateOn)
			{
			    gameObject.SetActive(false);
			}
		}
		else
		{
			if(Blackboard.Instance.currentQualitySetting <= deactivateOn)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
