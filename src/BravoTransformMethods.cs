using UnityEngine;

public static class BravoTransformMethods
{
	// Activates or deactivates the object and every one of its descendants
	public static void BravoSetActiveRecursively(this GameObject _gameObject, bool _active)
	{
		_gameObject.SetActive(_active);
		foreach (Transform child in _gameObject.transform)
		{
			child.gameObject.BravoSetActiveRecursively(_active);
		}
	}
}
