using UnityEngine;

/// <summary>
/// One colour choice of a part: the colours put in the material's red, green and blue channels.
/// </summary>
[System.Serializable]
public class AvatarColourSet
{
	public Color colour1;
	public Color colour2;
	public Color colour3;
}
