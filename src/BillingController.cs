/*
 * Registers the game's catalogue of store items on a billing wrapper and starts purchases behind a
 * loading dialog. It turns billing responses into user flags, dialog messages, sounds, analytics
 * and callbacks. Instance creates one persistent controller on first use and initialises it.
 * OnBillingResponse handles the responses. Inventory results set UserData flags for owned
 * permanent items. Purchase results go to OnPurchaseSuccess or OnPurchaseFail, which update the
 * dialog and message objectCallback. If the app regains focus mid-purchase, CheckTimeout fails a
 * purchase still pending after ten seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.weldezo.billing;

public class BillingController : BillingWrapper
{
    //Use at store tab to identify what to buy
    public const string STORE_TYPE_COINPACK = "coinpack";
    public const string STORE_TYPE_LIFE = "life";
    public const string STORE_TYPE_TICKET = "ticket";
    public const string STORE_TYPE_CHARACTER = "character";
    /// <summary>
    /// Same value as STORE_PRO_FEATURE, which the pro item uses as both its id and its type.
    /// </summary>
    public const string STORE_TYPE_PRO = "pro_feature";

    //Id of store items
    //Coins pack
    public const string STORE_COIN_1 = "coin_pack_1";       //coin_pack_1
    public const string STORE_COIN_2 = "coin_pack_2";       //coin_pack_2
    public const string STORE_COIN_3 = "coin_pack_3";       //coin_pack_3
    public const string STORE_COIN_4 = "coin_pack_4";       //coin_pack_4
    //Lives pack
    public const string STORE_ADD_5_LIVES = "pack_lives_standard";      //pack_lives_standard
    public const string STORE_MAX_9_LIVES = "extra_lives";      //extra_lives
    //Ticket
    public const string STORE_TICKET_4 = "ticket_4";        //ticket_4
    public const string STORE_TICKET_7 = "ticket_7";        //ticket_7
    public const string STORE_TICKET_9 = "ticket_9";        //ticket_9

    public const string STORE_PRO_FEATURE = "pro_feature"; //pro_feature

    private static BillingController instance = null;
    /// <summary>
    /// The first access creates a GameObject with the controller and initialises it without Amazon
    /// billing. It keeps the object across scene loads, so the registered handler and catalogue
    /// survive, and later accesses return the same instance.
    /// </summary>
    public static BillingController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("BillingController").AddComponent<BillingController>();
                instance.Initialise("YOUR_STORE_LICENSE_PUBLIC_KEY",
					   false);
                UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    /// <summary>
    /// Optional; every use is null-checked, so purchases also run without a dialog.
    /// </summary>
    public LoadingDialog dialog;
    /// <summary>
    /// Gets OnBillingPurchaseSuccess or OnBillingPurchaseFail through SendMessage, with the
    /// matching BillingStoreItem as argument.
    /// </summary>
    public GameObject objectCallback;

    /// <summary>
    /// Seconds before the dialog closes itself after a success or a failure.
    /// </summary>
    private float closeDialogTimeSuccess = 3f;
    private float closeDialogTimeFailed = 2f;

    /// <summary>
    /// Stops Initialise from registering the catalogue and the response handler a second time.
    /// </summary>
    private bool _init = false;
    public void CallDispose()
    {
        base.CallDispose();
    }

    /// <summary>
    /// Every catalogue item is added before base.Initialise is called with the key and the store
    /// choice.
    /// </summary>
    public override void Initialise(string p_key, bool p_usingAmazonIAP)
    {
        if (_init)
            return;
        _init = true;

        //Define prefix for testng in itunes connects sandbox environment
        iOSStoreIdPrefix = "gb_";
        androidStoreIdPrefix = string.Empty;

        //Don't cheat!
        cheatBilling = false;

        //Register return response
        OnBillingRequestReturn -= OnBillingResponse;
        // Removing before adding leaves exactly one subscription, however many times this line
        // runs.
        OnBillingRequestReturn += OnBillingResponse;

        //Coins
        BillingStoreItem l_storeItem = new BillingStoreItem(STORE_COIN_1, STORE_TYPE_COINPACK, 3000, 0, -1);
        l_storeItem.name = "Pocket Change";
        l_storeItem.money = 0.99;
        l_storeItem.purchaseSuccessDescription = ContentDictionary.COIN_PACK_1.Replace("{1}", "3,000");
        AddBillingItem(l_storeItem);

        // Constructor arguments are id, type, coins, lives added and lives cap. This pack grants
        // 10,000 coins, and its success text fills {1} with that amount.
        l_storeItem = new BillingStoreItem(STORE_COIN_2, STORE_TYPE_COINPACK, 10000, 0, -1);
        l_storeItem.name = "Loaded";
        l_storeItem.money = 2.99;
        l_storeItem.purchaseSuccessDescription = ContentDictionary.COIN_PACK_2.Replace("{1}", "10,000");
        AddBillingItem(l_storeItem);

        l_storeItem = new BillingStoreItem(STORE_COIN_3, STORE_TYPE_COINPACK, 25000, 0, -1);
        l_storeItem.name = "Mega Bucks";
        l_storeItem.money = 4.99;
        l_storeItem.purchaseSuccessDescription = ContentDictionary.COIN_PACK_3.Replace("{1}", "25,000");
        AddBillingItem(l_storeItem);

        l_storeItem = new BillingStoreItem(STORE_COIN_4, STORE_TYPE_COINPACK, 50000, 0, -1);
        l_storeItem.name = "Jackpot";
        l_storeItem.money = 8.99;
        l_storeItem.purchaseSuccessDescription = ContentDictionary.COIN_PACK_4.Replace("{1}", "50,000");
        AddBillingItem(l_storeItem);

        //Lives
        l_storeItem = new BillingStoreItem(STORE_ADD_5_LIVES, STORE_TYPE_LIFE, 0, 3, -1);
        // Adds 3 lives and keeps the cap at -1, the value used by every item except the extra
        // lives booster.
        l_storeItem.name = "Pack of Lives";
        l_storeItem.money = 0.99;
        AddBillingItem(l_storeItem);

        // The only item with a lives cap, 6. It is permanent, and owning it sets
        // UserData.livesCapPurchased when the inventory arrives.
        l_storeItem = new BillingStoreItem(STORE_MAX_9_LIVES, STORE_TYPE_LIFE, 0, 0, 6);
        l_storeItem.name = "Extra Lives Booster";
        l_storeItem.money = 4.99;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);


        //pro-feature
        l_storeItem = new BillingStoreItem(STORE_PRO_FEATURE, STORE_PRO_FEATURE, 0, 0, -1);
        // Permanent; an inventory that contains it sets UserData.isProFeaturePurchased.
        l_storeItem.name = "Pro-feature";
        l_storeItem.money = 4.99;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        //Tickets
        l_storeItem = new BillingStoreItem(STORE_TICKET_4, STORE_TYPE_TICKET, 0, 0, -1);
        // Each ticket is permanent and maps to its own UserData ticket flag in OnBillingResponse.
        l_storeItem.name = "Australian Open Ticket";
        l_storeItem.money = 0.99;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_storeItem = new BillingStoreItem(STORE_TICKET_7, STORE_TYPE_TICKET, 0, 0, -1);
        l_storeItem.name = "Tokyo Challenge Ticket";
        l_storeItem.money = 0.99;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_storeItem = new BillingStoreItem(STORE_TICKET_9, STORE_TYPE_TICKET, 0, 0, -1);
        l_storeItem.name = "US Open Ticket";
        l_storeItem.money = 0.99;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        

        //Icon
        Gender l_genderId = Gender.Male;
        // Character entries use "character" plus the Gender name as id, for example
        // "characterMale". They are flagged notStoreItem and get a coin price, from 1000 to 5000,
        // set after construction.
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 1000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.Female;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 1000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickPatrick;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 4000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickSpongebob;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 5000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickSandy;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 3000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickKrabs;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 2000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickHector;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 3000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickMichaelangelo;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 2000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickRaphael;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 3000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickLeonardo;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 5000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        l_genderId = Gender.NickDonatello;
        l_storeItem = new BillingStoreItem(STORE_TYPE_CHARACTER + l_genderId.ToString(), STORE_TYPE_CHARACTER, 0, 0, -1);
        l_storeItem.name = GenderUtils.GenderToName(l_genderId);
        l_storeItem.coins = 4000;
        l_storeItem.notStoreItem = true;
        l_storeItem.isPernament = true;
        AddBillingItem(l_storeItem);

        base.Initialise(p_key, p_usingAmazonIAP);
    }

    /// <summary>
    /// Looks the id up as given, then with AddStoreIdPrefix applied, so either form finds the item;
    /// returns null when neither is registered.
    /// </summary>
    public BillingItem GetBillingItem(string p_id)
    {
        if (billingItems.ContainsKey(p_id))
            return billingItems[p_id];

        string l_id = AddStoreIdPrefix(p_id);

        if (billingItems.ContainsKey(l_id))
            return billingItems[l_id];

        return null;
    }

    /// <summary>
    /// When offline, the dialog shows a connectivity message and closes after two seconds, and
    /// false is returned without reaching the store. Otherwise the dialog shows a platform-specific
    /// waiting text and cannot be closed by a click until a result arrives.
    /// </summary>
    public override bool PurchaseItem(string p_storeId)
    {
        if (!isInternetReachable)
        {
            if (dialog != null)
            {
                dialog.SetActive(true);
                dialog.SetText("Please make sure you have internet connectivity and try again.");
                dialog.HideLoadingIcon();
                dialog.CloseByTime(closeDialogTimeFailed);
            }

            return false;
        }

        if (dialog != null)
        {
            dialog.SetActive(true);
            string l_message = (Application.platform == RuntimePlatform.IPhonePlayer) ? ContentDictionary.BILLING_WAITING_IOS : ContentDictionary.BILLING_WAITING_ANDROID;
            dialog.SetText(l_message);
            dialog.ShowLoadingIcon();
            dialog.allowClickClose = false;
        }

        //Stupid GoogleBilling, it didn;t call response delegate although cancel purchase!
        this.StopCoroutine("CheckTimeout");

        return base.PurchaseItem(p_storeId);
    }

    //Response from billing
    void OnBillingResponse(BillingResponse p_response)
    {
        // Inventory results only set flags to true, so an id missing from a later list never
        // clears an earlier purchase; an inventory with an error changes nothing.
        if (p_response.action == BillingAction.INVENTORY)
        {
            if (!p_response.error && p_response.purchasedIds != null)
            {
                if (p_response.purchasedIds.Contains(STORE_MAX_9_LIVES))
                    UserData.livesCapPurchased = true;

                if (p_response.purchasedIds.Contains(STORE_TICKET_4))
                    UserData.firstTicketPurchased = true;

                if (p_response.purchasedIds.Contains(STORE_TICKET_7))
                    UserData.secondTicketPurchased = true;

                if (p_response.purchasedIds.Contains(STORE_TICKET_9))
                    UserData.thirdTicketPurchased = true;

                if (p_response.purchasedIds.Contains(STORE_PRO_FEATURE))
                    UserData.isProFeaturePurchased = true;
            }
        }
        else if (p_response.action == BillingAction.PURCHASE)
        {
            // A cancel closes the dialog and plays the negative sound without notifying
            // objectCallback, unlike success and failure.
            if (p_response.cancel)
            {
                if (dialog != null)
                    dialog.Close();

                AudioController.Play("ui_negative");
            }
            else if (p_response.error)
                OnPurchaseFail(p_response.storeId, p_response.purchaseState, p_response.errorMessage);
            else
                OnPurchaseSuccess(p_response.storeId, p_response.purchaseState, isRestoringItem);
        }
    }

    /// <summary>
    /// The base handler runs first; the transaction is logged only for product ids registered in
    /// the catalogue.
    /// </summary>
    protected override void OnPurchaseSucceededEvent(GooglePurchase p_purchase)
    {
        base.OnPurchaseSucceededEvent(p_purchase);

        BillingStoreItem l_item = billingItems.ContainsKey(p_purchase.productId) ? (BillingStoreItem)(billingItems[p_purchase.productId]) : null;

        if (l_item == null)
            return;

        AnalyticsWrapper.Log_Transaction(p_purchase.orderId, p_purchase.productId, p_purchase.signature, l_item.id, l_item.name, l_item.money, false);
    }

    /// <summary>
    /// Logged only for verified receipts of registered items, with the receipt token passed as both
    /// the transaction id and the signature.
    /// </summary>
    protected override void OnPurchaseSucceededEvent(AmazonReceipt p_purchase)
    {
        base.OnPurchaseSucceededEvent(p_purchase);

        BillingStoreItem l_item = billingItems.ContainsKey(p_purchase.sku) ? (BillingStoreItem)(billingItems[p_purchase.sku]) : null;

        if (!p_purchase.verified || l_item == null)
            return;

        AnalyticsWrapper.Log_Transaction(p_purchase.token, p_purchase.sku, p_purchase.token, l_item.id, l_item.name, l_item.money, false);
    }

    #region Purchase
    //Purchase an item successfully
    void OnPurchaseSuccess(string p_storeId, BillingPurchaseItemResponseState p_state, bool p_fromRestore = false)
    {
        // Precondition: p_storeId is a registered id, since the item is read with no presence
        // check.
        BillingStoreItem l_item = (BillingStoreItem)billingItems[p_storeId];

        // Restored purchases skip the sound, dialog and analytics but still reach objectCallback.
        if (!p_fromRestore)
        {
            AudioController.Play("ui_buy_confirm");

            if (dialog != null)
            {
                // Items without their own success text get the generic message, with {1} replaced
                // by the item name.
                if (l_item.purchaseSuccessDescription != null && l_item.purchaseSuccessDescription != string.Empty)
                {
                    dialog.SetText(l_item.purchaseSuccessDescription);
                }
                else
                {
                    dialog.SetText(ContentDictionary.BILLING_STATE_PURCHASE.Replace("{1}", l_item.name));
                }
                dialog.HideLoadingIcon();
                dialog.allowClickClose = true;
                dialog.CloseByTime(closeDialogTimeSuccess);
            }

            // Analytics records only the SUCCESS state; other non-error states update the dialog
            // but are not logged.
            if (p_state == BillingPurchaseItemResponseState.SUCCESS)
                AnalyticsWrapper.Log_PurchaseSuccess(l_item.id, l_item.name, l_item.price, string.Empty);
        }

        if (objectCallback != null)
            objectCallback.SendMessage("OnBillingPurchaseSuccess", l_item);

        // Cancels any pending timeout so it cannot report this finished purchase as failed.
        this.StopCoroutine("CheckTimeout");
    }

    //Failed to purchase an item
    void OnPurchaseFail(string p_storeId, BillingPurchaseItemResponseState p_state, string p_errorMessage)
    {
        // Shows the error text for two seconds. Analytics logs only PURCHASE_ERROR states, and
        // objectCallback receives the looked-up item.
        AudioController.Play("ui_negative");

        if (dialog != null)
        {
            dialog.SetText(p_errorMessage);
            dialog.HideLoadingIcon();
            dialog.allowClickClose = true;
            dialog.CloseByTime(closeDialogTimeFailed);
        }

        BillingStoreItem storeItem = (BillingStoreItem)billingItems[p_storeId];

        if (storeItem != null)
        {
            if (p_state == BillingPurchaseItemResponseState.PURCHASE_ERROR)
                AnalyticsWrapper.Log_PurchaseFail(storeItem.id, storeItem.name, string.Empty);
        }

        if (objectCallback != null)
            objectCallback.SendMessage("OnBillingPurchaseFail", storeItem);

        this.StopCoroutine("CheckTimeout");
    }

    /// <summary>
    /// Starts the timeout only when focus returns while a purchase is pending and its dialog is
    /// still visible.
    /// </summary>
    void OnApplicationFocus(bool p_focusStatus)
    {
        if (p_focusStatus && isPurchasingItem && dialog != null && dialog.gameObject.activeSelf)
            this.StartCoroutine("CheckTimeout");
    }

    /// <summary>
    /// Started and stopped by name, so the StopCoroutine("CheckTimeout") calls can cancel it. After
    /// ten seconds, a purchase that is still pending with its dialog open is cleared and reported
    /// as PURCHASE_ERROR. It then counts as a failure in analytics and in the objectCallback
    /// message.
    /// </summary>
    IEnumerator CheckTimeout()
    {
        Log("Check Timeout");
        yield return new WaitForSeconds(10f);
        Log("Purchase Timeout");
        if (isPurchasingItem && dialog != null && dialog.gameObject.activeSelf)
        {
            isPurchasingItem = false;
            this.OnPurchaseFail(currentPurchaseStoreId, BillingPurchaseItemResponseState.PURCHASE_ERROR, "Purchase time out!");
        }
    }

    /// <summary>
    /// Handles being offline the same way PurchaseItem does; otherwise it shows a restore message
    /// and sets isAllowToRestoreIOSPurchased before the base restore runs.
    /// </summary>
    public bool RestoreIOSPurchases()
    {
        if (!isInternetReachable)
        {
            if (dialog != null)
            {
                dialog.SetActive(true);
                dialog.SetText("Please make sure you have internet connectivity and try again.");
                dialog.HideLoadingIcon();
                dialog.CloseByTime(closeDialogTimeFailed);
            }

            return false;
        }

        if (dialog != null)
            dialog.Show("Restore processing...", true, false, -1);

        isAllowToRestoreIOSPurchased = true;
        return base.RestoreAllPurchasedForNewIOSDevice();
    }
    #endregion
}

/// <summary>
/// Catalogue entry that adds a store type, coin reward, lives values, money price and success text
/// to BillingItem.
/// </summary>
public class BillingStoreItem : BillingItem
{
    public string type;
    public string purchaseSuccessDescription;
    public int coins;
    public int increaseLives = 0;
    public int maxLives = -1;
    /// <summary>
    /// Price passed to transaction analytics in both OnPurchaseSucceededEvent overloads.
    /// </summary>
    public double money = 0;

    public BillingStoreItem(string p_storeId, string p_type, int p_coins = 0, int p_increaseLives = 0, int p_maxLives = -1)
    {
        // id and storeId start out equal.
        this.id = this.storeId = p_storeId;
        this.type = p_type;
        this.coins = p_coins;
        this.increaseLives = p_increaseLives;
        this.maxLives = p_maxLives;
    }
}
