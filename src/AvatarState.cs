/*
 * Holds one avatar's costume and, for each slot of AvatarParts, the chosen part and its colour-set
 * index, both stored at the enum's integer value.
 */
using UnityEngine;

public class AvatarState
{
    private AvatarCostume costume;
    private AvatarPart[] parts;
    private int[] colourSets;
    public AvatarState()
    {
        // Both arrays have one entry per AvatarParts value below MAX, so any index at or past MAX
        // throws.
        parts = new AvatarPart[(int)AvatarParts.MAX];
        colourSets = new int[(int)AvatarParts.MAX];
    }

    public void AddCostume(AvatarCostume c)
    {
        costume = c;
    }

    public AvatarCostume GetCostume()
    {
        return costume;
    }

    /// <summary>
    /// Replaces any part already in the slot named by p.part and copies its current colour set as a
    /// plain int, so later changes on p do not reach GetColourSet.
    /// </summary>
    public void AddPart(AvatarPart p)
    {
        parts[(int)p.part] = p;
        colourSets[(int)p.part] = p.currentColourSet;
    }

    public AvatarPart GetPart(AvatarParts p)
    {
        return GetPart((int)p);
    }

    public AvatarPart GetPart(int p)
    {
        return parts[p];
    }

    public int GetColourSet(AvatarParts p)
    {
        return GetColourSet((int)p);
    }

    public int GetColourSet(int p)
    {
        return colourSets[p];
    }
}
