/*
 * Tells the player how a locked premium world opens: buying the game, or gathering enough helmets
 * (Blackboard.helmetsTuUnlockWorld, counted over the first two worlds as WorldInfo counts them)
 * and posting on Facebook. WorldInfo opens it when such a world is tapped, and its button closes
 * it.
 */
using UnityEngine;

public class UnlockWorldPopUp : MonoBehaviour
{
	public GameObject panel;
	public BravoText message;
	public SpriteButton closeButton;

	void Awake()
	{
		panel.SetActive(false);
	}

	void OnEnable()
	{
		closeButton.onTouchUp += HandleCloseButtononTouchUp;
	}

	void OnDisable()
	{
		closeButton.onTouchUp -= HandleCloseButtononTouchUp;
	}

	public void Open()
	{
		BravoTransformMethods.BravoSetActiveRecursively(panel, true);

		int helmets = Blackboard.Instance.saveData.GetCurrentStarsInWorld(1) + Blackboard.Instance.saveData.GetCurrentStarsInWorld(2);
		message.SetKey("UNLOCK_WORLD_MSG", new string[]{"[HELMETS]", "[CURRENT_HELMETS]"}, new string[]{Blackboard.Instance.helmetsTuUnlockWorld.ToString(), helmets.ToString()});
	}

	void HandleCloseButtononTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		panel.SetActive(false);
	}
}
