/*
 * Builds a vertical, scrollable list of avatar part buttons in an NGUI grid from an array of
 * sprite names, reusing existing entries where it can. CreateNewMenu brings the child count to the
 * number of names and sets each entry's name, icon and padlock. It also links the key controllers
 * top to bottom for up and down navigation, then repositions the grid and resets the scroll.
 * SetRightController points each current entry's right navigation at one controller, so it has to
 * be called again after a rebuild adds new entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPartsList : MonoBehaviour
{

    #region Members
    #region private

    private UIGrid grid;
    #endregion

    #region Inspector Variables
    [SerializeField]
    private UIScrollView draggablePanel;

    [SerializeField]
    private GameObject messageTarget;

    /// <summary>
    /// Entries in display order, where index i matches names[i] from the latest CreateNewMenu call.
    /// The list stays null until that method first runs.
    /// </summary>
    private List<AvatarEditorItem> items;

    [SerializeField]
    private AvatarEditorItem itemPrefab;

    /// <summary>
    /// These mark the two ends of the up/down chain and are reset to null at the start of each
    /// rebuild. With an empty names array, both stay null.
    /// </summary>
    [HideInInspector]
    public ScrollButtonKeyController firstItemUI;

    [HideInInspector]
    public ScrollButtonKeyController lastItemUI;

    #endregion
    #endregion

    #region Utility methods
    /// <summary>
    /// names must be non-null because its Length drives the loop, and a non-null padlockLevel needs
    /// at least as many entries. With five entries on screen and three names, entries 0 to 2 are
    /// reused and entries 4 then 3 are destroyed. With two entries and four names, entries 0 and 1
    /// are reused and two new ones are created.
    /// </summary>
    public void CreateNewMenu(string[] names, bool nameAsIndex, UIAtlas atlas, int[] padlockLevel = null) {
        if (items == null) {
            items = new List<AvatarEditorItem>();
        }
        firstItemUI = null;
        lastItemUI = null;

        // add or turn on
        for (int i = 0; i < names.Length; i++) {
        
            AvatarEditorItem item;
            ScrollButtonKeyController item_controller;
            // Reused entries keep the components and wiring they got when created. Only new
            // entries get the button target, the drag panel and a ScrollButtonKeyController.
            if (i < items.Count) {
                item = items[i];
                item_controller = item.GetComponent<ScrollButtonKeyController>();
            } else {
            
                item = NGUITools.AddChild(gameObject, itemPrefab.gameObject).GetComponent<AvatarEditorItem>();
                item.GetComponent<UIButtonMessage>().target = messageTarget;
                item.GetComponent<UIDragScrollView>().scrollView = draggablePanel;

                items.Add(item);

                item_controller = item.gameObject.AddComponent<ScrollButtonKeyController>();

                item_controller.dragVertical = true;
                item_controller.dragPanel = draggablePanel;
                
            }
            // Each controller's up link is the previous entry, and the previous entry's down link
            // is set to this one, giving a two-way chain. The last entry keeps a null down link.
            item_controller.downController = null;
            item_controller.upController = lastItemUI;

            if (firstItemUI == null) {
                firstItemUI = item_controller;
            }

            if (lastItemUI != null) {
                lastItemUI.downController = item_controller;
            }
            lastItemUI = item_controller;

            if (nameAsIndex) {
                item.name = i.ToString();
            } else {
                item.name = names[i];
            }

            item.icon.atlas = atlas;//change avatar part
            item.border.atlas = atlas;
            item.padlock.atlas = atlas;
            // The lookup uses the original name, so the costume swap below only runs when the
            // atlas itself has a "Costume" sprite. Names missing from the atlas fall back to
            // "Default".
            if (names != null && atlas.GetSprite(names[i]) != null) {
                string spriteName = names[i];
                // Substring tests on the atlas name choose between "Costume_F" and "Costume_M".
                // The inner test only runs for atlases whose name contains "Nick".
                if (atlas.name.Contains("Nick") && spriteName == "Costume") {
                    if (atlas.name.Contains("Megan") || atlas.name.Contains("Sandy")) {
                        spriteName = "Costume_F";
                    } else {
                        spriteName = "Costume_M";
                    }
                }
                if (spriteName.Contains("Racket")) {
                    item.icon.transform.localScale = Vector3.one * 1.2f;
                    item.icon.transform.rotation = Quaternion.Euler(0, 0,-35);
                    item.icon.SetDimensions(200, 200);
                } else {
                    // Scale and rotation are reset because a reused entry may still carry the
                    // enlarged, tilted racket transform from an earlier menu.
                    item.icon.transform.localScale = Vector3.one;
                    item.icon.transform.rotation = Quaternion.Euler(0, 0, 0);
                    item.icon.SetDimensions(200, 200);
                }
                item.icon.spriteName = spriteName;
            } else {
                item.icon.spriteName = "Default";
            }
            // A null array or a negative level hides both the padlock and its text.
            if (padlockLevel == null || padlockLevel[i] < 0) {

                item.padlock.enabled = false;
                item.text.enabled = false;
            } else {         
                item.padlock.enabled = true;
                item.text.enabled = true;
                item.SetLevel(padlockLevel[i]);

            }
            
            
        }
        if (items.Count > names.Length) {
            // Removing from the end backwards means RemoveAt never shifts the entries that remain.
            // DestroyImmediate removes the objects before the grid is repositioned below.
            for(int i = items.Count - 1; i >= names.Length; i--) {
                DestroyImmediate(items[i].gameObject);
                items.RemoveAt(i);
            }
        }

        // The grid is looked up on the first call and then kept.
        if (grid == null) {
           
            grid = GetComponent<UIGrid>();
        }
        grid.Reposition();
        draggablePanel.ResetPosition();
        draggablePanel.Scroll(-0.1f);
    }

    /// <summary>
    /// Needs CreateNewMenu to have run at least once, since items is null before that. Null entries
    /// and entries without a BaseUIKeyController are skipped.
    /// </summary>
    public void SetRightController(BaseUIKeyController p_rightController) {
        BaseUIKeyController keyController;
        foreach (AvatarEditorItem item in items) {
            if (item == null) {
                continue;
            }
            
            keyController = item.GetComponent<BaseUIKeyController>();
            if (keyController == null) {
                continue;
            }
            
            keyController.rightController = p_rightController;
        }
    }
    #endregion
}
