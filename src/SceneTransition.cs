/*
 * The animation played around a scene change. SceneLoader runs Exit before the scene goes and
 * Enter once the next scene is loaded; each calls its handler when it has finished. The transition
 * object lives across loads, and a later one brought by a scene removes itself.
 */
using UnityEngine;
using System.Collections;

public delegate void TransitionEventHandler();

public abstract class SceneTransition : MonoBehaviour
{
	private static SceneTransition instance;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public abstract IEnumerator Enter(TransitionEventHandler _enterFinishedCallback);

	public abstract IEnumerator Exit(TransitionEventHandler _exitFinishedCallback);
}
