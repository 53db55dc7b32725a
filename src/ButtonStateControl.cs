/*
 * Shows a price button as enabled or disabled according to whether PlayerState's banked coins
 * cover its price. The check runs whenever Price is set and whenever an UpgradePurchasedMessage
 * arrives on the system-event bus. The button subscribes to the bus in Start and unsubscribes in
 * OnDestroy.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;

public class ButtonStateControl : MonoBehaviour
{
    BoxCollider buttonBoxCollider;
    int price;
	[SerializeField] GameObject disabledButton;
	[SerializeField] GameObject enableButton;
	[SerializeField] tk2dTextMesh priceText;

    public int Price
    {
        get
        {
            return price;
        }
        set
        {
            price = value;
            // Setting the price refreshes both the label and the enabled state at once.
            priceText.text=value.ToString();
            CheckState();
        }
    }

    void Start()
    {
        buttonBoxCollider = GetComponent<BoxCollider>();

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }


    void ProcessSystemEvents(Message msg)
    {
        if (msg is UpgradePurchasedMessage)
        {
            CheckState();
        }
    }

    void SetButtonActive()
    {
        // The box collider is toggled together with the two visuals, so the clickable area follows
        // the displayed state.
        buttonBoxCollider.enabled = true;
        disabledButton.SetActive(false);
        enableButton.SetActive(true);
    }

    void SetButtonDisabled()
    {
        buttonBoxCollider.enabled = false;
        disabledButton.SetActive(true);
        enableButton.SetActive(false);
    }

    void CheckState()
    {
        // A price equal to the coins counts as affordable: 100 coins against a price of 100
        // enables the button, and 99 coins disables it.
        if (GarnoLin.Infinity.Utilities.PlayerState.Instance.CoinsInBank < price)
        {
            SetButtonDisabled();
        }
        else SetButtonActive();
    }
}
