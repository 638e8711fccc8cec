/*
 * On a vehicle: shows or hides its direction arrow, the object given in arrow.
 */
using UnityEngine;

public class DirectionArrow : MonoBehaviour
{
	public GameObject arrow;

	public void ActivateDirectionArrow(bool _activate)
	{
		arrow.SetActive(_activate);
	}
}
