/*
 * Builds the avatar editor scene in code: one AvatarCreator object whose fields are wired by name
 * through Set to child objects, tweens and button prefabs, plus one icon-atlas factory per gender.
 * The creator's object stays inactive until every field is set and Fill has run, then it is
 * switched on. EditorChild makes each named child, with its component, under a parent. The list
 * item and colour swatch prefabs are built here and handed to Host.Asset. The atlas loop only
 * registers lambdas; IconAtlas runs when one of them is invoked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The AvatarEditor scene (shop and locker): the AvatarCreator screen with its PartsLoader, the
/// parts list and its item prefab, the colour bar and its colour button prefab, the stats panels,
/// the purchase panel, the colour alert and the shop/locker tabs; and the icon atlases
/// atlas/&lt;Gender&gt;IconsAtlas, holding an icon per category and per item the gender can wear.
/// </summary>
public static partial class SceneTable
{
    /// <summary>
    /// Category sprite names that lead every gender's atlas, ahead of the item names IconAtlas
    /// appends.
    /// </summary>
    private static readonly string[] editorIcons = { "Face", "Skin", "Eyes", "Hair", "HeadAccessory", "FaceAccessory", "Costume", "Costume_F", "Costume_M", "Racket" };

    private static void AvatarEditorScene()
    {
        foreach (Gender gender in GenderUtils.sortedGenders)
        {
            Gender g = gender;
            // Each factory closes over its own copy of the gender, so that gender's atlas is built
            // when the factory is invoked, not during scene setup.
            prefabs["atlas/" + g + "IconsAtlas"] = () => IconAtlas(g);
        }
        GameObject menu = Menu();
        GameObject obj = new GameObject("AvatarCreator");
        // The object stays inactive while components are added, so Unity defers their Awake until
        // activation at the end, when all fields are set.
        obj.SetActive(false);
        AvatarCreator creator = obj.AddComponent<AvatarCreator>();
        obj.AddComponent<PartsLoader>();
        Set(creator, "screenTransitionTweens", new UITweener[] { EditorChild<TweenPosition>("Panel", obj.transform) });

        // The parts list slides out and back in; its end rebuilds the list (PanelShifted).
        TweenPosition partsPanel = EditorChild<TweenPosition>("partsPanel", obj.transform);
        partsPanel.duration = 0.25f;
        partsPanel.eventReceiver = obj;
        partsPanel.callWhenFinished = "PanelShifted";
        Set(creator, "partsPanel", partsPanel);
        UIScrollView partsView = EditorChild<UIScrollView>("partsView", partsPanel.transform);
        UIPartsList list = EditorChild<UIPartsList>("partsList", partsView.transform);
        list.gameObject.AddComponent<UIGrid>();
        Set(list, "draggablePanel", partsView);
        Set(list, "messageTarget", obj);
        Set(list, "itemPrefab", EditorItem());
        Set(creator, "partListObject", list);
        Set(creator, "partsButton", KeyButton("partsButton", obj.transform, obj, "ShiftPanel", "Back").gameObject);

        TweenPosition colourBar = EditorChild<TweenPosition>("colourBar", obj.transform);
        colourBar.duration = 0.25f;
        Set(creator, "colourBar", colourBar);
        UIScrollView colourPanel = EditorChild<UIScrollView>("colourPanel", colourBar.transform);
        Set(creator, "colourPanel", colourPanel);
        Set(creator, "colourPanelGrid", EditorChild<UIGrid>("colourGrid", colourPanel.transform));
        Set(creator, "colourButtonPrefab", EditorColourButton());

        StatsAssignPanel assign = EditorChild<StatsAssignPanel>("statsAssignPanel", obj.transform);
        assign.gameObject.AddComponent<TweenPosition>();
        Fill(assign, 1);
        Set(creator, "statsAssignPanel", assign);
        PurchaseItem purchase = EditorChild<PurchaseItem>("purchasePanel", obj.transform);
        // Buy taps go to the creator's object as Purchase, not to the purchase panel; the panel
        // only keeps the button's GameObject.
        ButtonKeyController buy = KeyButton("buyButton", purchase.transform, obj, "Purchase");
        Set(purchase, "buyButton", buy.gameObject);
        Fill(purchase, 1);
        Set(creator, "purchasePanel", purchase);
        Set(creator, "ui_buyButton", buy);

        TweenScale alert = EditorChild<TweenScale>("alertWindow", obj.transform);
        alert.duration = 0.25f;
        KeyButton("btnGoToShop", alert.transform, obj, "SwitchShopBuyItem").isDefaultUI = true;
        KeyButton("btnCloseAlert", alert.transform, obj, "CloseAlertBuyNewColourShop").isDefaultBackUI = true;
        Set(creator, "alertWindow", alert);

        // The tab of the current mode shows its sprite; the other is the one to tap.
        ButtonKeyController shop = KeyButton("btnProShop", obj.transform, obj, "SwitchShopping");
        shop.GetComponentInChildren<UISprite>(true).spriteName = "ProShopTab";
        ButtonKeyController locker = KeyButton("btnLocker", obj.transform, obj, "SwitchLocker");
        locker.GetComponentInChildren<UISprite>(true).spriteName = "LockerTab";
        Set(creator, "btnProShop", shop.gameObject);
        Set(creator, "btnLocker", locker.gameObject);
        Set(creator, "ui_shopButton", shop);
        Set(creator, "ui_lockerButton", locker);
        Set(creator, "ui_closeButton", KeyButton("btnClose", obj.transform, obj, "ChangeScreen"));
        Set(creator, "ui_playButton", KeyButton("btnPlay", obj.transform, obj, "StartMatch"));
        // Coin and settings taps are sent to the menu object from Menu() rather than to the
        // creator.
        Set(creator, "ui_coinButton", KeyButton("btnCoins", obj.transform, menu, "AddMoney"));
        Set(creator, "ui_settingButton", KeyButton("btnSettings", obj.transform, menu, "ShowOptionsWindow"));
        // Blank 2x2 textures, named after the two backgrounds, fill the creator's background
        // fields.
        Set(creator, "backgroundLocker", new Texture2D(2, 2) { name = "backgroundLocker" });
        Set(creator, "backgroundProShop", new Texture2D(2, 2) { name = "backgroundProShop" });
        // Fill comes after all explicit Sets and before activation, so the creator wakes with its
        // fields already assigned.
        Fill(creator, 0);
        obj.SetActive(true);
    }

    private static T EditorChild<T>(string p_name, Transform p_parent) where T : Component
    {
        // Creating the object with typeof(T) adds the component at construction, so GetComponent
        // always finds it.
        GameObject child = new GameObject(p_name, typeof(T));
        child.transform.parent = p_parent;
        return child.GetComponent<T>();
    }

    /// <summary>A list entry: its icon (first, so `show` prints it), border, padlock and level label; a tap sends ShiftPanel.</summary>
    private static AvatarEditorItem EditorItem()
    {
        // The collider takes the tap, UIButtonMessage sends ShiftPanel, and UIDragScrollView lets
        // a drag on the item scroll the list.
        GameObject obj = new GameObject("AvatarEditorItem", typeof(BoxCollider), typeof(UIButtonMessage), typeof(UIDragScrollView));
        obj.GetComponent<UIButtonMessage>().functionName = "ShiftPanel";
        AvatarEditorItem item = obj.AddComponent<AvatarEditorItem>();
        item.icon = EditorChild<UISprite>("icon", obj.transform);
        item.border = EditorChild<UISprite>("border", obj.transform);
        item.padlock = EditorChild<UISprite>("padlock", obj.transform);
        item.text = EditorChild<UILabel>("text", obj.transform);
        return Host.Asset(item);
    }

    /// <summary>A colour swatch: its tick (first, so `show` prints it), border and three colours; a tap sends ChangeColour.</summary>
    private static ColourButton EditorColourButton()
    {
        GameObject obj = new GameObject("ColourButton", typeof(BoxCollider), typeof(UIButtonMessage), typeof(UIDragScrollView));
        obj.GetComponent<UIButtonMessage>().functionName = "ChangeColour";
        ColourButton button = obj.AddComponent<ColourButton>();
        foreach (string name in new[] { "tick", "border", "col1", "col2", "col3" })
            Set(button, name, EditorChild<UISprite>(name, obj.transform));
        return Host.Asset(button);
    }

    private static GameObject IconAtlas(Gender p_gender)
    {
        GameObject obj = new GameObject(p_gender + "IconsAtlas");
        UIAtlas atlas = obj.AddComponent<UIAtlas>();
        // Part tracking is initialised each time an atlas is built, before its shopping parts and
        // costumes are read.
        AvatarPartTracking.Initialise();
        IEnumerable<AvatarPartTrackInfo> items = AvatarPartTracking.GetShoppingAvatarParts(p_gender).Concat(AvatarPartTracking.GetShoppingAvatarCostumes(p_gender));
        // Sprites hold only names: category icons first, then the gender's shopping parts, then
        // its costumes, in that order; a name in both lists gets two entries.
        foreach (string name in editorIcons.Concat(items.Select(i => i.name)))
            atlas.spriteList.Add(new UISpriteData { name = name });
        return obj;
    }
}
