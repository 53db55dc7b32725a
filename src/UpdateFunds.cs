/*
 * Shows one currency's funds in a label: enabling reads the amount, and purchase or data-update
 * events start a coroutine counting the shown figure from its last value to the new total over
 * duration seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UpdateFunds : MonoBehaviour 
{
	public Text label;
	public string currency;
	
	private double curValue;
	public float duration=2.0f;

    void OnEnable()
    {
        SIS.IAPManager.purchaseSucceededEvent += UpdateValue;
        SIS.DBManager.updatedDataEvent += UpdateValue;

		if(!SIS.DBManager.GetInstance())
		{
			return;
		}

		double funds = SIS.DBManager.GetFunds (currency);
		label.text=funds.ToString();
		curValue=funds;
    }

    void OnDisable()
    {
        SIS.IAPManager.purchaseSucceededEvent -= UpdateValue;
        SIS.DBManager.updatedDataEvent -= UpdateValue;
    }
		

    void UpdateValue()
    {
        UpdateValue(null);
    }
    void UpdateValue(string s)
    {
		// Stopping the running count leaves curValue at its partly counted figure, so the new
		// count starts from there.
		StopCoroutine("CountTo");
        if (gameObject.activeInHierarchy)
			StartCoroutine("CountTo", SIS.DBManager.GetFunds(currency));

    }
    IEnumerator CountTo(double target)
    {
		double start = curValue;
		
		float timer = 0; 
		while (timer < duration)
		{
			float progress = timer/duration;
			curValue = Mathf.Lerp((float)start, (float)target, progress);
			label.text=curValue+string.Empty;
						
			yield return null;
			timer += Time.deltaTime;
		}

		// The final assignment shows the exact total, which the float Lerp may never reach.
		curValue=target;
		label.text=curValue+string.Empty;

    }

}
