/*
 * Animates a waiting indicator of one to three dots, adding one dot every updateSpeed seconds of
 * frame time.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CharacterSelect 
{
public class CharSelectFeedbackItem : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh text;

	[SerializeField]
	private float updateSpeed = 0.8f;

	private string currentText = "...";
	private float timer;


	private void Update() 
	{
		timer += Time.deltaTime;
		if (timer >= updateSpeed)
		{
			timer = 0f;
			// From three dots it wraps back to one, otherwise it adds one: "..." becomes ".", and
			// "." becomes "..".
			int limit = currentText.Length >= 3 ? 1 : currentText.Length + 1;
			string dots = string.Empty;
			for (int i = 0; i < limit; i++)
			{
				dots += ".";
			}
			currentText = dots;
			text.text = dots;
		}
	}
}
}
