/*
 * Acts as a singleton front over PlayerState.Instance.CoinsInBank: it reads the balance, takes
 * coins only when enough remain, and adds coins without any check.
 */
using GarnoLin.Infinity.Utilities;
using UnityEngine;

public class PlayerWallet 
{
    private static PlayerWallet instance;

    public static PlayerWallet Instance
    {
        get
        {
            if (instance == null)
                instance = new PlayerWallet();

            return instance;
        }
    }

    public PlayerWallet()
	{
		
	}

	public double PlayerMoney
    {
        get
        {
            return PlayerState.Instance.CoinsInBank;
        }
    }

    /// <summary>
    /// 花钱
    /// </summary>
    /// <param name="expense"></param>
	public bool SpendMoney(long expense)
	{
        // Example: with 100 coins, an expense of 150 gives -50, so nothing is taken and false is
        // returned; an expense of 100 leaves 0 and succeeds.
        if (PlayerState.Instance.CoinsInBank - expense >= 0)
        {
            PlayerState.Instance.CoinsInBank -= expense;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 赚钱
    /// </summary>
    /// <param name="money"></param>
    public void AddMoney(long money)
    {
        PlayerState.Instance.CoinsInBank += money;
    }
}
