/*
 * Holds an avatar editor item's sprites and label; SetLevel(5) shows "Lvl 5".
 */
using UnityEngine;

public class AvatarEditorItem : MonoBehaviour
{
    [SerializeField]
    public UISprite border;
    [SerializeField]
    public UISprite icon;
    [SerializeField]
    public UISprite padlock;
    [SerializeField]
    public UILabel text;

    public void SetLevel(int lvl)
    {
        text.text = "Lvl " + lvl;
    }
}
