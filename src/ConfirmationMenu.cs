/*
 * Handles the shop confirm button for the static item_: a nonzero bisBought_ equips it, otherwise
 * buys it.
 */
using UnityEngine;

public class ConfirmationMenu : MonoBehaviour
{
    public static ItemBuy item_;

    public void ConfirmButtonPress()
    {
        if (item_.bisBought_ != 0 ) // already bought
        {
            item_.ConfirmEquip();
        }
        else // First time buying
        {
            item_.ConfirmBuy();
        }
    }
}
