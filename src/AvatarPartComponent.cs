using UnityEngine;

/// <summary>
/// One mesh of a part, cloned onto the avatar skeleton by AvatarPartRenderer.
/// </summary>
[System.Serializable]
public class AvatarPartComponent
{
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public bool transparent;
	/// <summary>
	/// Shown only while the hair is covered.
	/// </summary>
	public bool hairHatLayer;
	public Shader replacementShader;
	public Texture replacementTexture;
	public bool useReplacementTexture;
	/// <summary>
	/// The replacement texture is a strip of eye frames played as a blink.
	/// </summary>
	public bool eyeSprite;
}
