/*
 * Reflects whether the player can afford the price. It always toggles the ImageSetter. When
 * setButtonInteractable is on, it also sets the interactable state of the Button that
 * RequireComponent guarantees on this object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PurchaseButtonChecker : PriceChecker
{
    [SerializeField]
    protected ImageSetter imageSetter;

    [SerializeField]
    protected bool setButtonInteractable = false;

    public bool SetButtonInteractable
    {
        set
        {
            setButtonInteractable = value;
        }

        get
        {
            return setButtonInteractable;
        }
    }

    protected override void EnoughCurrencyCheck(bool enough)
    {
        imageSetter.SetUIActive(enough);

        if (setButtonInteractable)
            gameObject.GetComponent<Button>().interactable = enough;
    }

}
