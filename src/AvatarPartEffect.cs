using UnityEngine;

/// <summary>
/// Effect object of a part (a glow, flames...), attached to a bone of the avatar wearing the part.
/// </summary>
public class AvatarPartEffect : MonoBehaviour
{
	/// <summary>
	/// Name of the bone to attach to; the avatar's root is used when it is not found.
	/// </summary>
	public string parentBone = string.Empty;
	public bool autoStart = true;

	/// <summary>
	/// Parents the effect, keeping the prefab's local offset.
	/// </summary>
	public void Init(Transform p_parent)
	{
		Vector3 l_position = transform.localPosition;
		Quaternion l_rotation = transform.localRotation;

		transform.parent = p_parent;
		transform.localPosition = l_position;
		transform.localRotation = l_rotation;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void CallDestroy()
	{
		Destroy(gameObject);
	}
}
