/*
 * Fills one unlock dialog with an item, a character or a tournament, and spins a decorative light
 * every frame. Item and character setup both use the single itemIcon sprite and hide the
 * tournament icons holder. Tournament setup does the reverse and shows only the icon at the given
 * index. Item icons come from an atlas loaded from Resources by the player's gender, while
 * characters use the serialized atlas.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemUnlockDialog : MonoBehaviour 
{
    [SerializeField] private UIAtlas characterIconAtlas;

    [SerializeField] private Transform light; 
    [SerializeField] private UISprite itemIcon;
    [SerializeField] private UILabel itemName;
    [SerializeField] private UILabel itemDescription;
    [SerializeField] private GameObject tournamentIconsHolder; 
    [SerializeField] private List<UISprite> tournamentIcons;


    public void SetUnlockItem(string p_id, string p_title, string p_description)
    {
        // The item's sprite name must exist in the atlas for the current profile's gender.
        itemIcon.atlas = GetAtlas(UserData.playerProfile.gender);
        itemName.text = p_title.ToUpper();
        itemDescription.text = p_description;
        itemIcon.spriteName = p_id;

        // Back to the icon's own size first, so a racket shown before on the same dialog instance
        // does not make this one larger.
        itemIcon.transform.localScale = Vector3.one;
        //Upscale rackets
        if(p_id.Contains("Racket") || p_id.Contains("racket"))
        {
            // The unit scale (1,1,1) becomes (1.5,1.5,1.5).
            itemIcon.transform.localScale *= 1.5f;
        }

        itemIcon.gameObject.SetActive(true);
        tournamentIconsHolder.SetActive(false);
    }

    public void SetUnlockCharacter(string p_id, string p_title, string p_description)
    {
        itemIcon.atlas = characterIconAtlas;
        // A racket shown earlier leaves the icon at 1.5, so the scale is reset here too.
        itemIcon.transform.localScale = Vector3.one;
        itemName.text = p_title.ToUpper();
        itemDescription.text = p_description;
        itemIcon.spriteName = p_id;

        itemIcon.gameObject.SetActive(true);
        tournamentIconsHolder.SetActive(false);
    }

    public void SetUnlockTournament(int p_unlockIndex)
    {
        // An out-of-range index returns before any change, so the dialog keeps its previous
        // content.
        if(p_unlockIndex <0 || p_unlockIndex >= tournamentIcons.Count)
        {
            return;
        }

        itemIcon.gameObject.SetActive(false);
        tournamentIconsHolder.SetActive(true);

        // Every icon is hidden first so that only the chosen one stays visible.
        foreach (UISprite icon in tournamentIcons)
        {
            icon.gameObject.SetActive(false);
        }

        tournamentIcons[p_unlockIndex].gameObject.SetActive(true);

        itemName.text = TournamentProgression.tournaments[p_unlockIndex].unlockName.ToUpper();
        itemDescription.text = ContentDictionary.UNLOCK_TOURNAMENT_DESCRIPTION;
    }

    void Start()
    {

    }

    void Update()
    {
        if (light != null)
        {
            // The light turns -2.5 degrees per frame, so at 60 fps that is 150 degrees per second.
            light.Rotate(Vector3.forward * -2.5f);
        }
    }


    private UIAtlas GetAtlas(Gender p_gender)
    {
        // The path comes from the enum name, e.g. Gender.Male gives "atlas/MaleIconsAtlas".
        string characterGender = p_gender.ToString();

        //Get character atlas
        GameObject characterIconAtlasPrefab = Resources.Load<GameObject>("atlas/" + characterGender + "IconsAtlas");
        if (characterIconAtlasPrefab == null)
        {
            Debug.LogError("Didn't found character atlas: Resources/atlas/" + characterGender + "IconsAtlas");
            // A missing atlas for the gender falls back to the Male atlas.
            return GetAtlas(Gender.Male);
        }
        return characterIconAtlasPrefab.GetComponent<UIAtlas>();
    }
}
