/*
 * Animates the coin label counting up to PlayerWallet.PlayerMoney. On each frame where the shown
 * total differs from the wallet, it recomputes a count rate, advances the total by that rate times
 * the unscaled frame time, caps it at the wallet value and writes it out.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.UI.Tk2DMods;

public class WalletDisplay : MonoBehaviour 
{
    [SerializeField] private tk2dTextMesh coins;

    private float coinsCountSpeed;

    private double totalCoinsDisp;

    public float TotalCountTime = 1.0f;

    void Start()
    {
        StartCounting();
        // The label starts at zero and counts up from there.
        coins.text = "0";
    }

    void Update()
    {
        if (totalCoinsDisp != PlayerWallet.Instance.PlayerMoney)
        {
            StartCounting();
	        // A coroutine runs up to its first yield at once, so the total has already moved when
	        // the next line writes the label.
	        this.StartCoroutine(CalculateMoney());
	        // The cast drops any fraction, so 12.7 shows as "12".
	        coins.text = ((long)totalCoinsDisp).ToString();
        }
    }

    public void StartCounting()
    {
        // The rate is chosen so a full count takes TotalCountTime, and it never falls below
        // TotalCountTime. For example, 500 coins with a TotalCountTime of 1 count at 500 per
        // second, and 0 coins count at 1 per second.
        this.coinsCountSpeed = (float)(PlayerWallet.Instance.PlayerMoney / TotalCountTime);
        if (this.coinsCountSpeed < TotalCountTime)
        {
            this.coinsCountSpeed = TotalCountTime;
        }
    }

    private IEnumerator CalculateMoney()
    {
        this.totalCoinsDisp += this.coinsCountSpeed * Time.unscaledDeltaTime;
        // The cap also makes a lower wallet value apply at once, since any overshoot is set
        // straight to the wallet amount.
        if (this.totalCoinsDisp > PlayerWallet.Instance.PlayerMoney)
        {
            this.totalCoinsDisp = PlayerWallet.Instance.PlayerMoney;
        }
        yield return null;
    }
}
