/*
 * Changes scene the way the menus and GameMode do: the scene transition plays its Exit, the scene
 * is loaded (added to the current one when _additive is set), then the transition plays its Enter
 * and _onLoaded is called. The transition runs the sequence on its own object, which survives the
 * load. With no transition present, the scene loads at once.
 */
using UnityEngine;
using System.Collections;

public static class SceneLoader
{
	public static void LoadScene(string _sceneName, bool _additive)
	{
		LoadScene(_sceneName, _additive, null);
	}

	public static void LoadScene(string _sceneName, bool _additive, TransitionEventHandler _onLoaded)
	{
		SceneTransition transition = Object.FindObjectOfType(typeof(SceneTransition)) as SceneTransition;
		if (transition == null)
		{
			Load(_sceneName, _additive);
			if (_onLoaded != null)
			{
				_onLoaded();
			}
		}
		else
		{
			transition.StartCoroutine(PlayTransition(transition, _sceneName, _additive, _onLoaded));
		}
	}

	private static IEnumerator PlayTransition(SceneTransition _transition, string _sceneName, bool _additive, TransitionEventHandler _onLoaded)
	{
		bool finished = false;
		_transition.ResetCurtain();
		_transition.StartCoroutine(_transition.Exit(delegate { finished = true; }));
		while (!finished)
		{
			yield return null;
		}

		Load(_sceneName, _additive);
		// The scene is built at the end of this frame
		yield return null;

		finished = false;
		_transition.StartCoroutine(_transition.Enter(delegate { finished = true; }));
		while (!finished)
		{
			yield return null;
		}

		if (_onLoaded != null)
		{
			_onLoaded();
		}
	}

	private static void Load(string _sceneName, bool _additive)
	{
		if (_additive)
		{
			Application.LoadLevelAdditive(_sceneName);
		}
		else
		{
			Application.LoadLevel(_sceneName);
		}
	}
}
