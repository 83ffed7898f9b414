using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes of character creation and selection (GenderSelect, CharacterSelection), their card
/// and country button prefabs, and the character prefabs loaded by path
/// (characters/&lt;Gender&gt;Character[_home|_selection|_result]); art is blank.
/// </summary>
public static class AvatarScenes
{
    private static readonly string[] characterKinds = { "", "_home", "_selection", "_result" };

    /// <summary>The character prefabs by Resources path.</summary>
    public static IEnumerable<KeyValuePair<string, Func<GameObject>>> Prefabs()
    {
        foreach (Gender gender in GenderUtils.sortedGenders)
            foreach (string kind in characterKinds)
            {
                Gender g = gender;
                string name = gender + "Character" + kind;
                yield return new KeyValuePair<string, Func<GameObject>>("characters/" + name, () => Character(name, g));
            }
    }

    /// <summary>A character: its Avatar, animator, part renderer, the collider the match resizes, and the bones looked up by name.</summary>
    private static GameObject Character(string p_name, Gender p_gender)
    {
        GameObject obj = new GameObject(p_name, typeof(Animator), typeof(BoxCollider), typeof(AvatarPartRenderer), typeof(Avatar));
        obj.GetComponent<Avatar>().gender = p_gender;
        Transform root = new GameObject("Bip01").transform;
        root.parent = obj.transform;
        new GameObject("Bip01 Head").transform.parent = root;
        new GameObject("Bip01 R Hand").transform.parent = root;
        return obj;
    }

    public static void GenderSelect()
    {
        SceneTable.Menu();
        GameObject ui = Screen("GenderSelectUI", typeof(GenderSelectionScreen), typeof(GenderSelect));
        Component screen = ui.GetComponent<GenderSelectionScreen>();
        SceneTable.Set(screen, "itemPrefab", Item(typeof(GenderSelectItem), null));
        Carousel(screen, ui.transform);
        GenderSelect select = ui.GetComponent<GenderSelect>();
        GameObject name = new GameObject("nameLabel", typeof(UILabel));
        name.transform.parent = ui.transform;
        name.GetComponent<UILabel>().text = "Enter Name";
        SceneTable.Set(select, "nameLabel", name.GetComponent<UILabel>());
        GameObject country = SceneTable.Button("countryButtonPrefab", null);
        country.AddComponent<UIDragScrollView>();
        SceneTable.Set(select, "countryButtonPrefab", Host.Asset(country));
        // The name and OK buttons, which the screen links to the country buttons for keys and gamepad.
        SceneTable.Set(select, "nameUIButton", SceneTable.KeyButton("btnName", ui.transform, ui, "EnterName"));
        SceneTable.Set(select, "okUIButton", SceneTable.KeyButton("btnOk", ui.transform, ui, "ChangeScreen"));
        Fill(ui);
        // The two avatars are the cards' own, set by the screen once they are loaded.
        UnityEngine.Object.DestroyImmediate(select.maleAvatar.gameObject);
        UnityEngine.Object.DestroyImmediate(select.femaleAvatar.gameObject);
        select.maleAvatar = select.femaleAvatar = null;
    }

    public static void CharacterSelection()
    {
        SceneTable.Menu();
        GameObject ui = Screen("CharacterSelectionUI", typeof(CharacterSelectionScreen));
        Component screen = ui.GetComponent<CharacterSelectionScreen>();
        SceneTable.Set(screen, "itemPrefab", Item(typeof(CharacterSelectionItem), "playInfo"));
        Carousel(screen, ui.transform);
        GameObject confirm = new GameObject("purchaseConfirmDialog", typeof(TweenScale));
        confirm.transform.parent = ui.transform;
        SceneTable.Set(screen, "purchaseConfirmDialog", confirm);
        GameObject price = new GameObject("characterPrice", typeof(UILabel));
        price.transform.parent = confirm.transform;
        SceneTable.Set(screen, "characterPrice", price);
        Fill(ui);
    }

    /// <summary>A screen object holding the components, with one play-in tween, left inactive until filled.</summary>
    private static GameObject Screen(string p_name, params Type[] p_components)
    {
        GameObject obj = new GameObject(p_name);
        obj.SetActive(false);
        foreach (Type type in p_components)
            obj.AddComponent(type);
        GameObject panel = new GameObject("Panel");
        panel.transform.parent = obj.transform;
        SceneTable.Set(obj.GetComponent<ScreenBase>(), "screenTransitionTweens", new UITweener[] { panel.AddComponent<TweenPosition>() });
        return obj;
    }

    private static void Fill(GameObject p_obj)
    {
        foreach (MonoBehaviour component in p_obj.GetComponents<MonoBehaviour>())
            SceneTable.Fill(component, 0);
        p_obj.SetActive(true);
    }

    /// <summary>The carousel's scroll view and its grid, which centres a card on click.</summary>
    private static void Carousel(Component p_screen, Transform p_parent)
    {
        GameObject panel = new GameObject("dragPanel", typeof(UIScrollView));
        panel.transform.parent = p_parent;
        GameObject grid = new GameObject("grid", typeof(UIGrid), typeof(UICenterOnChild));
        grid.transform.parent = panel.transform;
        SceneTable.Set(p_screen, "dragPanel", panel.GetComponent<UIScrollView>());
        SceneTable.Set(p_screen, "grid", grid.GetComponent<UIGrid>());
    }

    /// <summary>A card prefab; the named overlay is a button (its target is set by the card).</summary>
    private static GameObject Item(Type p_item, string p_button)
    {
        GameObject item = new GameObject(p_item.Name);
        item.SetActive(false);
        Component component = item.AddComponent(p_item);
        if (p_button != null)
            SceneTable.Set(component, p_button, SceneTable.Button(p_button, item.transform));
        SceneTable.Fill(component, 0);
        return Host.Asset(item);
    }
}
