/*
 * On each enable, hands UI selection to the assigned button when both it and an event system
 * exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectButton : MonoBehaviour
{

	[Tooltip("The button that will be selected when this object is activated")]
	public GameObject selectedButton;

	void OnEnable()
	{
		if (EventSystem.current && selectedButton)
		{
			EventSystem.current.SetSelectedGameObject(selectedButton);
		}
	}
}
