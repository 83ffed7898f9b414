/*
 * Retextures a trophy mesh for a placing: rank 1, 2 or 3 selects the gold, silver or bronze set,
 * and any other rank leaves the trophy unchanged.
 */
using UnityEngine;

public class Trophy : MonoBehaviour
{

    [SerializeField]
    private Texture2D[] goldTextures;
    [SerializeField]
    private Texture2D[] silverTextures;
    [SerializeField]
    private Texture2D[] bronzeTextures;


    public void SetTextures(int p_rank)
    {
        if (p_rank < 1 || p_rank > 3)
        {
            return;
        }

        // Material slot i takes texture i, so each array needs at least as many entries as the
        // renderer has materials.
        Material[] materials = GetComponent<MeshRenderer>().materials;

        for (int cnt = 0; cnt < materials.Length; cnt++)
        {
            switch (p_rank)
            {
                default:
                    break;
                case 1:
                    materials[cnt].mainTexture = goldTextures[cnt];
                    break;
                case 2:
                    materials[cnt].mainTexture = silverTextures[cnt];
                    break;
                case 3:
                    materials[cnt].mainTexture = bronzeTextures[cnt];
                    break;
            }
        }
    }
}
