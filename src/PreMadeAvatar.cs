/*
 * Asset types that keep a pre-made avatar as strings and its icon as raw bytes.
 */
using UnityEngine ;

public class PreMadeAvatar : ScriptableObject
{
    public string[] data ;
}  

      

public class PreMadeAvatarIcon : ScriptableObject
{
    public byte[] data ;
} 
