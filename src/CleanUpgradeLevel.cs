/*
 * Menu button that runs the base click handling, then sets banked coins and bomb count to
 * inspector-set starting values, by default 10,000,000,000 and 3.
 */
using UnityEngine;

using Assets.Scripts.UI.Menus;
using GarnoLin.Infinity.Utilities;

public class CleanUpgradeLevel : MenuButton 
{
	[SerializeField]
	private long walletStart = 10000000000L;
	[SerializeField]
	private int bombCountStart = 3;

	protected override void OnClick ()
	{
		base.OnClick ();
		PlayerState.Instance.CoinsInBank = walletStart;
		CharacterState.Instance.BombCount = bombCountStart;

	}
}
