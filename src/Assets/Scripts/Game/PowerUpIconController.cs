/*
 * Creates a power-up icon under the player from a prefab, then shows and plays it each time the
 * player raises OnCookiePickedUp. Awake creates the icon, Start resets it, hides it and
 * subscribes, and OnDestroy unsubscribes.
 */
namespace Assets.Scripts.Game
{
	using GarnoLin.Infinity.InGame.Player;

	using UnityEngine;

	[RequireComponent(typeof(PlayerController))]
	public class PowerUpIconController: MonoBehaviour
	{
		#region INSPECTOR
		[SerializeField]
		private GameObject powerUpPrefab;
		#endregion
		
		private PowerUpIcon powerUpIcon;

		#region UNITY_CB
		private void Awake() 
		{
			var icon = Instantiate(powerUpPrefab);
			// Setting the parent before zeroing localPosition puts the icon at the player's own
			// origin.
			icon.transform.parent = gameObject.transform;
			icon.transform.localPosition = Vector3.zero;
			powerUpIcon = icon.GetComponent<PowerUpIcon>();
		}

		private void Start() 
		{
			powerUpIcon.Reset();
			powerUpIcon.TurnOff();
			PlayerController.Instance.OnCookiePickedUp += SummonPowerUpIcon;
		}

		private void OnDestroy() 
		{
			PlayerController.Instance.OnCookiePickedUp -= SummonPowerUpIcon;
		}
		#endregion
		private void SummonPowerUpIcon()
		{
			powerUpIcon.TurnOn();
			powerUpIcon.Play();
		}
	}
}
