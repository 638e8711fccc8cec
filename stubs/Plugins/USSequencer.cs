// Stand-in for uSequencer's USSequencer: a cutscene that plays for its Duration (its tracks are art and not played).
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public float Duration;
	float runningTime;

	public bool IsPlaying { get; private set; }

	public void Play()
	{
		IsPlaying = true;
		runningTime = 0f;
	}

	void Update()
	{
		if (IsPlaying && (runningTime += Time.deltaTime) >= Duration) IsPlaying = false;
	}
}
