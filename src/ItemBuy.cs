/*
 * One shop entry, either a player material (type_ 0) or a skybox (type_ 1). Start reads the
 * entry's owned flag from preferences, with items 0 and 9 always owned, and shows the price text
 * and overlay children while it is unowned. AssignItem puts this entry in a static slot on
 * ConfirmationMenu. ConfirmBuy spends coins to unlock and select the item, while ConfirmEquip
 * selects it without a purchase. Both save the chosen index to preferences, and a skybox is
 * applied at once from MenuManager.Materials.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBuy : MonoBehaviour
{
    public int itemID_;
    public int price_;
    public int type_; // 0 for player and 1 for skybox

    public int bisBought_;

    private GameObject text_, sprite_;
    private Text totalCoinNumber_;
    private MenuManager menuManager_;
    /// <summary>
    /// Static, so all shop entries share one cached coin total. ConfirmBuy rereads it from
    /// preferences before using it.
    /// </summary>
    private static int coinNumber_;
    // Start is called before the first frame update
    void Start()
    {
        menuManager_ = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        if (itemID_ == 0|| itemID_==9)
        {
            bisBought_ = 1;
        }
        else
        {
            bisBought_ = PlayerPrefs.GetInt("bisBought_"+itemID_.ToString(), 0);
        }
        coinNumber_ = PlayerPrefs.GetInt("NormalCoins",0);
        // Requires child 0 to hold a Text for the price and child 1 to be the overlay sprite.
        text_ = transform.GetChild(0).gameObject;
        sprite_ = transform.GetChild(1).gameObject;
        totalCoinNumber_ = GameObject.Find("CoinNumber").GetComponent<Text>();
        totalCoinNumber_.text = coinNumber_.ToString();
        text_.GetComponent<Text>().text = price_.ToString();
        if (bisBought_ == 0)
        {
            text_.SetActive(true);
            sprite_.SetActive(true);
        }
    }

    public void AssignItem()
    {
        // The slot holds one entry, so assigning a new item replaces any earlier one.
        ConfirmationMenu.item_ = this;
    }

    public void ConfirmEquip()
    {
            if (type_ == 0)
            {
                MenuManager.currentPlayerIndex_ = itemID_;
                PlayerPrefs.SetInt("playerMat", MenuManager.currentPlayerIndex_);
                PlayerPrefs.Save();
            }
            else if(type_ == 1)
            {
                MenuManager.currentSkyboxIndex_ = itemID_;
                // Indexes Materials by item ID, so every skybox ID must be a valid index into that
                // array.
                RenderSettings.skybox = menuManager_.Materials[MenuManager.currentSkyboxIndex_];
                PlayerPrefs.SetInt("skybox", MenuManager.currentSkyboxIndex_);
                PlayerPrefs.Save();
            }
    }

    public void ConfirmBuy()
    {
        // Reread so that coins saved elsewhere since Start, such as the 500-coin ad reward, are
        // counted.
        coinNumber_ = PlayerPrefs.GetInt("NormalCoins",0);
        // Example: 700 coins and a price of 500 leaves 200 saved and marks the item bought. With
        // fewer coins than the price, nothing changes.
        if (coinNumber_ >= price_)
        {
            bisBought_ = 1;
            coinNumber_ -= price_;
            PlayerPrefs.SetInt("NormalCoins", coinNumber_);
            PlayerPrefs.SetInt("bisBought_"+itemID_.ToString(),bisBought_);
            
            if (type_ == 0)
            {
                UpdateCanvasPlayer(text_, sprite_, itemID_);
                totalCoinNumber_.text = coinNumber_.ToString();
                MenuManager.currentPlayerIndex_ = itemID_;
                PlayerPrefs.SetInt("playerMat",MenuManager.currentPlayerIndex_);
                PlayerPrefs.Save();
            }
            else if(type_==1)
            {
                UpdateCanvasSkybox(text_, sprite_, itemID_);
                totalCoinNumber_.text = coinNumber_.ToString();
                MenuManager.currentSkyboxIndex_ = itemID_;
                PlayerPrefs.SetInt("skybox",MenuManager.currentSkyboxIndex_);
                PlayerPrefs.Save();
            }
        }
    }

    private void UpdateCanvasSkybox(GameObject price_, GameObject sprite, int itemID_)
    { 
        price_.SetActive(false);
        sprite.SetActive(false);
        MenuManager.currentSkyboxIndex_ = itemID_;
        RenderSettings.skybox = menuManager_.Materials[MenuManager.currentSkyboxIndex_];
    }

    private void UpdateCanvasPlayer(GameObject price_, GameObject sprite, int itemID_)
    {
        price_.SetActive(false);
        sprite.SetActive(false);
        MenuManager.currentPlayerIndex_ = itemID_;
    }
}
