/*
 * The animation played around a scene change. SceneLoader runs Exit before the scene goes and
 * Enter once the next scene is loaded; each calls its handler when it has finished. The transition
 * object lives across loads, and a later one brought by a scene removes itself. Its curtain (the first
 * child) is moved from where it stands, so each change puts it back at its first place before Exit.
 */
using UnityEngine;
using System.Collections;

public delegate void TransitionEventHandler();

public abstract class SceneTransition : MonoBehaviour
{
	private static SceneTransition instance;

	private Vector3 curtainPlace;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		curtainPlace = transform.GetChild(0).localPosition;
	}

	public void ResetCurtain()
	{
		transform.GetChild(0).localPosition = curtainPlace;
	}

	public abstract IEnumerator Enter(TransitionEventHandler _enterFinishedCallback);

	public abstract IEnumerator Exit(TransitionEventHandler _exitFinishedCallback);
}
