/*
 * Enables or disables the play button by toggling its box collider and swapping its enabled and
 * disabled visuals. The collider is fetched in Start.
 */
using UnityEngine;

public class PlayButtonControl : MonoBehaviour {
	BoxCollider buttonBoxCollider;

	[SerializeField]
	GameObject disabledButton;

	[SerializeField]
	GameObject enableButton;
	
	void Start()
	{
		buttonBoxCollider = GetComponent<BoxCollider>();	
	}

	public void SetButtonActive()
	{
		buttonBoxCollider.enabled = true;
		disabledButton.SetActive(false);
		enableButton.SetActive(true);
	}

	public void SetButtonDisabled()
	{
		buttonBoxCollider.enabled = false;
		disabledButton.SetActive(true);
		enableButton.SetActive(false);
	}
}
