/*
 * Runs the power-up shop screen: it shows each item's description in a pop-up, sells items for
 * coins and keeps each buy button enabled only while the player can afford that item. Clicking an
 * item starts a chain of per-frame animations driven by boolean flags that Update polls: the
 * pop-up fades in, the scrolls unroll, the screen waits for a click outside, the scrolls roll back
 * and the pop-up fades out. Each stage restarts the shared startTime when it ends, so the next
 * stage measures its progress from zero. A purchase deducts coins from PlayerData, reports to
 * analytics, challenges and achievements, raises the owned count and refreshes the open
 * description's label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics;

public class PowerUpStore : MonoBehaviour {

    public GameObject storeTrans;
    public GameObject skinsStore;
    public GameObject outOfBoundButton;
    public Button[] powerButtons;
    public GameObject[] descriptions;
    public Button[] buttons;
    public RectTransform upScroll, downScroll;
    public float transitionTime;

    /// <summary>
    /// Index of the description panel currently shown; ClickPowerUp sets it and the buy methods
    /// reuse it to update that panel's owned label.
    /// </summary>
    private int descIndex;
    /// <summary>
    /// Shared clock for whichever animation stage is running; each stage's progress is (Time.time -
    /// startTime) divided by that stage's duration.
    /// </summary>
    private float startTime;
    private Boolean openDescriptionPanelAnim, closeDescriptionPanelAnim, fadeInAnim, fadeOutAnim;
    public RectTransform popUpMask;
    public CanvasGroup popUp;
    public Text coinsText;

    public AudioClip buySfx, vertScroll1, vertScroll2;

    private Dictionary<ActiveType, int> activeItemsPrices;
    private Dictionary<PassiveSkills, int> passiveSkillsPrices;

    /// <summary>
    /// Read once, before any count is appended, so each refresh rebuilds "label: count" rather than
    /// appending to text that was already changed.
    /// </summary>
    private string ownedText;

    void Awake()
    {
        GameManager.Instance.onStore = true;

        // Prices in coins; CheckPrices and the buy methods look items up here, so an item missing
        // from these tables throws when it is checked or bought.
        activeItemsPrices = new Dictionary<ActiveType, int>();
        activeItemsPrices.Add(ActiveType.Magnet, 850);
        activeItemsPrices.Add(ActiveType.Boost, 350);

        passiveSkillsPrices = new Dictionary<PassiveSkills, int>();
        passiveSkillsPrices.Add(PassiveSkills.ExtraLife, 1250);
        passiveSkillsPrices.Add(PassiveSkills.Shield, 500);

        // Child 3 of each description is used as its owned-count Text throughout this class.
        ownedText = descriptions[0].transform.GetChild(3).GetComponent<Text>().text;
    }

    private void OnEnable()
    {
        // Refreshes affordability each time the store is shown, because coins may have changed
        // while it was hidden.
        CheckPrices();
        GameManager.Instance.onStore = true;
    }

    void Update()
    {
        coinsText.text = PlayerData.Instance.coins.ToString();

        // The flags are checked in this order every frame: a close that ends by raising fade-out
        // lets the fade-out run in the same frame, while a fade-in that raises open waits one
        // frame.
        if (openDescriptionPanelAnim == true) {
            OpenPopUpPanel();
        }

        if (closeDescriptionPanelAnim == true) {
            ClosePopUpPanel();
        }

        if (fadeInAnim == true) {
            FadeInScrolls();
        }
        if (fadeOutAnim == true) {
            FadeOutScrolls();
        }
    }

    void ClosePopUpPanel()
    {
        // t reaches 1 after transitionTime seconds, and Vector2.Lerp clamps it; for example, with
        // transitionTime 0.5, after 0.25 s the mask height is 174.
        float t = (Time.time - startTime) / transitionTime ;

        popUpMask.sizeDelta = Vector2.Lerp(new Vector2(popUpMask.sizeDelta.x, 348f), new Vector2(popUpMask.sizeDelta.x, 0f), t);

        upScroll.localPosition = Vector2.Lerp(new Vector2(0, 350f), new Vector2(0, 25f), t);
        downScroll.localPosition = Vector2.Lerp(new Vector2(0, -350f), new Vector2(0, -25f), t);

        if(t >= 1f) {

            popUpMask.sizeDelta = new Vector2(popUpMask.sizeDelta.x, 0f);
            upScroll.localPosition = new Vector2(0, 25f);
            downScroll.localPosition = new Vector2(0, -25f);

            // The item buttons come back only once the panel has fully closed, which undoes their
            // locking in ClickPowerUp.
            foreach (Button g in powerButtons) {
                g.interactable = true;
            }

            closeDescriptionPanelAnim = false;
            startTime = Time.time;

            fadeOutAnim = true;
            descriptions[descIndex].SetActive(false); 
        }
    }

    void OpenPopUpPanel()
    {
        // Set active on every frame of the opening; the mask reveals it as its height grows from 0
        // to 348.
        descriptions[descIndex].SetActive(true);

        float t = (Time.time - startTime) / transitionTime;

        popUpMask.sizeDelta = Vector2.Lerp(new Vector2(popUpMask.sizeDelta.x, 0f), new Vector2(popUpMask.sizeDelta.x, 348f), t);

        upScroll.localPosition = Vector2.Lerp(new Vector2(0, 25f), new Vector2(0, 350f), t);
        downScroll.localPosition = Vector2.Lerp(new Vector2(0, -25f), new Vector2(0, -350f), t);

        if (t >= 1f)
        {
            popUpMask.sizeDelta = new Vector2(popUpMask.sizeDelta.x, 348f);
            upScroll.localPosition = new Vector2(0, 350f);
            downScroll.localPosition = new Vector2(0, -350f);

            // The outside-click catcher is enabled only once the panel is fully open, so a close
            // cannot start while it is still opening.
            outOfBoundButton.GetComponent<Button>().interactable = true;
            outOfBoundButton.GetComponent<Image>().raycastTarget = true;
            
            openDescriptionPanelAnim = false;
        }
    }

    public void ClickPowerUp(int index)
    {
        // Indexes map to 0 Magnet, 1 Boost, 2 Shield and 3 ExtraLife; any other index skips the
        // label update but still opens the pop-up.
        switch (index)
        {
            case 0:
                descriptions[index].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.activeQuantity[ActiveType.Magnet].ToString();
                break;
            case 1:
                descriptions[index].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.activeQuantity[ActiveType.Boost].ToString();
                break;
            case 2:
                descriptions[index].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.passiveQuantity[PassiveSkills.Shield].ToString();
                break;
            case 3:
                descriptions[index].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife].ToString();
                break;
        }

        // Locking the item buttons stops another item from restarting the sequence while the
        // pop-up is animating or open.
        foreach (Button g in powerButtons) {
            g.interactable = false;
        }

        popUp.gameObject.SetActive(true);

        startTime = Time.time;
        descIndex = index;
        fadeInAnim = true;

        SoundManager.Instance.PlayOneShot(vertScroll1, 1f);
    }

    public void ClickedOutside()
    {
        outOfBoundButton.GetComponent<Button>().interactable = false;
        outOfBoundButton.GetComponent<Image>().raycastTarget = false;

        startTime = Time.time;
        closeDescriptionPanelAnim = true;

        SoundManager.Instance.PlayOneShot(vertScroll2, 1f);
    }

    void FadeInScrolls()
    {
        // The fades take half of transitionTime; for example, 0.5 gives a 0.25 s fade.
        float t = (Time.time - startTime) / (transitionTime/2) ;

        popUp.alpha = Mathf.Lerp(0, 1, t);

        if (t >= 1f)
        {
            popUp.alpha = 1;
            fadeInAnim = false;

            startTime = Time.time;
            openDescriptionPanelAnim = true;
        }
    }

    void FadeOutScrolls()
    {
        float t = (Time.time - startTime) / (transitionTime/2);

        popUp.alpha = Mathf.Lerp(1, 0, t);

        if (t >= 1f)
        {
            popUp.alpha = 0;
            fadeOutAnim = false;
            // Deactivating the pop-up ends the sequence until the next ClickPowerUp turns it back
            // on.
            popUp.gameObject.SetActive(false);
        }
    }

    public void AnimEnded()
    {
        foreach (Button g in powerButtons) {
            g.interactable = true;
        }
    }

    public void BuyActive(string active) {

        // The button's string is converted to the enum and priced; when coins fall short, nothing
        // else happens.
        ActiveType type = StringExtensions.AttributeTextToEnum<ActiveType>(active);
        int price = activeItemsPrices[type];

        if (PlayerData.Instance.coins >= price) {

            // The analytics events are sent before the coins are deducted, carrying the item
            // string and the price.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ID", active);
            Analytics.CustomEvent("powerUpBought", parameters);

            parameters = new Dictionary<string, object>();
            parameters.Add("amount", price);
            Analytics.CustomEvent("coinsSpent", parameters);

            ChallengesCounter.Instance.AddBuy(active);
            ChallengesCounter.Instance.SpendCoins(price);

            PlayerData.Instance.coins -= price;
            Achievements.Instance.CoinSpent(price);


            // An item the player has never owned gets a first entry of 1 instead of an increment.
            if (PlayerData.Instance.activeQuantity.ContainsKey(type)) {
                PlayerData.Instance.activeQuantity[type]++;
            }
            else {
                PlayerData.Instance.activeQuantity.Add(type, 1); 
            }

            // Writes to the panel last opened by ClickPowerUp, so a purchase assumes that panel
            // belongs to this item.
            descriptions[descIndex].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.activeQuantity[type].ToString();
            SoundManager.Instance.PlayOneShot(buySfx, 1f);

            // Re-checks affordability after the deduction; for example, 1000 coins minus Magnet's
            // 850 leaves 150, which is below every price, so all four buy buttons turn off.
            CheckPrices();
        }
    }

    public void BuyPassive(string passive)
    {
        PassiveSkills type = StringExtensions.AttributeTextToEnum<PassiveSkills>(passive);
        int price = passiveSkillsPrices[type];

        if (PlayerData.Instance.coins >= price)
        {

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ID", passive);
            Analytics.CustomEvent("powerUpBought", parameters);

            parameters = new Dictionary<string, object>();
            parameters.Add("amount", price);
            Analytics.CustomEvent("coinsSpent", parameters);


            ChallengesCounter.Instance.AddBuy(passive);
            PlayerData.Instance.coins -= price;
            ChallengesCounter.Instance.SpendCoins(price);
            Achievements.Instance.CoinSpent(price);

            if (PlayerData.Instance.passiveQuantity.ContainsKey(type))
            {
                PlayerData.Instance.passiveQuantity[type]++;
            }
            else
            {
                PlayerData.Instance.passiveQuantity.Add(type, 1);
            }

            descriptions[descIndex].transform.GetChild(3).GetComponent<Text>().text = ownedText + ": " + PlayerData.Instance.passiveQuantity[type].ToString();
            SoundManager.Instance.PlayOneShot(buySfx, 1f);

            CheckPrices();
        }
    }

    public void SaveChanges()
    {
        // Saves before closing; because the object is then deactivated, OnEnable refreshes the
        // prices when the store is shown again.
        PlayerData.Instance.SaveGame();
        GameManager.Instance.CloseStore();
        gameObject.SetActive(false);
    }

    public void ChangeStore()
    {
        AudioSource as_Trans = storeTrans.GetComponent<AudioSource>();

        // The transition sound starts only if it is not already playing, so repeated switches do
        // not restart it.
        if(as_Trans.isPlaying == false) {
            as_Trans.Play();
        }

        Animator onOffTrans = storeTrans.GetComponent<Animator>();
        onOffTrans.Play("ToSkins");

        skinsStore.SetActive(true);
        gameObject.SetActive(false);

        // Reports the switch to the skin store as a changeStore analytics event.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("To", "SkinStore");
        Analytics.CustomEvent("changeStore", parameters);
    }

    /// <summary>
    /// Buttons are in the order ClickPowerUp uses: 0 Magnet, 1 Boost, 2 Shield, 3 ExtraLife.
    /// </summary>
    void CheckPrices() 
    {
        // A button is enabled exactly when coins are at least the price, so having exactly the
        // price is enough.
        buttons[0].interactable = PlayerData.Instance.coins >= activeItemsPrices[ActiveType.Magnet];
        buttons[1].interactable = PlayerData.Instance.coins >= activeItemsPrices[ActiveType.Boost];
        buttons[2].interactable = PlayerData.Instance.coins >= passiveSkillsPrices[PassiveSkills.Shield];
        buttons[3].interactable = PlayerData.Instance.coins >= passiveSkillsPrices[PassiveSkills.ExtraLife];
    }
}
