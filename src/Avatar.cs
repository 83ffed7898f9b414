using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dressed character. Keeps the part worn in each AvatarParts slot with its colour set, the
/// costume, and the skin and eye colours, and draws them through the AvatarPartRenderer on the same
/// object.
/// </summary>
public class Avatar : MonoBehaviour
{
	/// <summary>
	/// Slots a costume takes over. Hair and FaceAccessory go only when the costume's flags say so.
	/// </summary>
	private static readonly AvatarParts[] costumeSlots = new AvatarParts[] {AvatarParts.HeadAccessory, AvatarParts.Shirts, AvatarParts.ArmAccessory, AvatarParts.Pants, AvatarParts.LegAccessory, AvatarParts.Shoes};

	public Gender gender = Gender.Male;
	public int skinColour;
	public int eyeColour;
	public PlayerAttributes attributes = new PlayerAttributes();

	[SerializeField] private string handTrophyBone = "Bip01 R Hand";

	// Not serialized, so a clone starts undressed as Unity makes it (its own slots, drawn through
	// its own renderer).
	[System.NonSerialized] private string country = Country.Australia.ToString();
	[System.NonSerialized] private Expression expression;

	[System.NonSerialized] private AvatarPart[] parts = new AvatarPart[(int)AvatarParts.MAX];
	[System.NonSerialized] private int[] colourSets = new int[(int)AvatarParts.MAX];
	/// <summary>
	/// Parts put away by the worn costume, given back when it comes off.
	/// </summary>
	[System.NonSerialized] private AvatarPart[] coveredParts = new AvatarPart[(int)AvatarParts.MAX];
	[System.NonSerialized] private AvatarCostume costume;

	[System.NonSerialized] private AvatarPartRenderer partRenderer;
	[System.NonSerialized] private CreateAvatarIcon headCamera;

	private AvatarPartRenderer PartRenderer
	{
		get
		{
			if (partRenderer == null)
			{
				partRenderer = GetComponent<AvatarPartRenderer>();
				if (partRenderer == null)
					partRenderer = gameObject.AddComponent<AvatarPartRenderer>();
				partRenderer.Init();
				partRenderer.SetUpRenderers((int)AvatarParts.MAX);
			}
			return partRenderer;
		}
	}

	public AvatarCostume GetCurrentCostume
	{
		get { return costume; }
	}

	#region Parts
	private static bool IsSlot(AvatarParts p_slot)
	{
		return p_slot >= 0 && p_slot < AvatarParts.MAX;
	}

	private bool IsCoveredByCostume(AvatarParts p_slot)
	{
		if (costume == null)
			return false;
		if (p_slot == AvatarParts.Hair)
			return costume.removeHair;
		if (p_slot == AvatarParts.FaceAccessory)
			return costume.removeFaceAccessory;
		return System.Array.IndexOf(costumeSlots, p_slot) >= 0;
	}

	public bool IsSlotEmpty(AvatarParts p_slot)
	{
		return !IsSlot(p_slot) || parts[(int)p_slot] == null;
	}

	/// <summary>
	/// Wears the part in its slot with colour set 0. If the worn costume covers that slot, the
	/// costume is taken off when p_takeOffCostume is set; otherwise the part is kept under the
	/// costume and shows when the costume comes off.
	/// </summary>
	public void AddPart(AvatarPart p_part, bool p_takeOffCostume = true)
	{
		if (p_part == null)
			return;

		if (p_part is AvatarCostume)
		{
			AddCostume((AvatarCostume)p_part);
			return;
		}

		if (!IsSlot(p_part.part))
			return;

		int l_slot = (int)p_part.part;
		colourSets[l_slot] = p_part.currentColourSet = 0;

		if (IsCoveredByCostume(p_part.part))
		{
			if (!p_takeOffCostume)
			{
				coveredParts[l_slot] = p_part;
				return;
			}
			RemoveCostume();
		}

		parts[l_slot] = p_part;
		PartRenderer.ApplyRenderer(p_part);
		if (p_part.part == AvatarParts.Body)
		{
			SetSkinColor(skinColour);
			SetEyeColor(eyeColour);
		}
	}

	public void RemovePart(AvatarParts p_slot)
	{
		if (!IsSlot(p_slot))
			return;

		parts[(int)p_slot] = null;
		coveredParts[(int)p_slot] = null;
		PartRenderer.RemoveRenderer(p_slot);
	}

	/// <summary>
	/// Puts on the costume (taking off the one worn), putting away the parts it covers.
	/// </summary>
	public void AddCostume(AvatarCostume p_costume)
	{
		RemoveCostume();
		if (p_costume == null)
			return;

		costume = p_costume;
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] == null || !IsCoveredByCostume((AvatarParts)i))
				continue;

			coveredParts[i] = parts[i];
			parts[i] = null;
			PartRenderer.RemoveRenderer((AvatarParts)i);
		}

		PartRenderer.ApplyRenderer(costume);
	}

	/// <summary>
	/// Takes the costume off and wears again the parts it had put away, in their colours. Slots that
	/// had nothing stay empty.
	/// </summary>
	public void RemoveCostume()
	{
		if (costume == null)
			return;

		costume = null;
		PartRenderer.RemoveRenderer(AvatarParts.Costume);

		for (int i = 0; i < coveredParts.Length; i++)
		{
			AvatarPart l_part = coveredParts[i];
			if (l_part == null)
				continue;

			int l_colourSet = colourSets[i];
			coveredParts[i] = null;
			AddPart(l_part, false);
			SetColours((AvatarParts)i, l_colourSet);
		}
	}

	/// <summary>
	/// Applies a colour set of the part in the slot (worn or under the costume). An index outside
	/// the part's sets is ignored.
	/// </summary>
	public void SetColours(AvatarParts p_slot, int p_colourSet)
	{
		if (!IsSlot(p_slot))
			return;

		int l_slot = (int)p_slot;
		AvatarPart l_part = parts[l_slot] != null ? parts[l_slot] : coveredParts[l_slot];
		if (l_part == null || l_part.colourSets == null || p_colourSet < 0 || p_colourSet >= l_part.colourSets.Length)
			return;

		colourSets[l_slot] = l_part.currentColourSet = p_colourSet;

		AvatarColourSet l_colours = l_part.colourSets[p_colourSet];
		if (parts[l_slot] == null || l_colours == null)
			return;

		foreach (SkinnedMeshRenderer l_renderer in PartRenderer.rendererHolders[l_slot].GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			l_renderer.material.SetColor("_ColorR", l_colours.colour1);
			l_renderer.material.SetColor("_ColorG", l_colours.colour2);
			l_renderer.material.SetColor("_ColorB", l_colours.colour3);
		}
	}

	public void SetSkinColor(int p_colour)
	{
		skinColour = p_colour;
		SetBodyColour("_SkinColor", AvatarColours.skinColours, p_colour);
	}

	public void SetEyeColor(int p_colour)
	{
		eyeColour = p_colour;
		SetBodyColour("_EyeColor", AvatarColours.eyeColours, p_colour);
	}

	/// <summary>
	/// Colours the body's materials with the palette entry; an index outside the palette is ignored.
	/// </summary>
	private void SetBodyColour(string p_property, Color[] p_palette, int p_index)
	{
		if (p_index < 0 || p_index >= p_palette.Length)
			return;

		foreach (SkinnedMeshRenderer l_renderer in PartRenderer.rendererHolders[(int)AvatarParts.Body].GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			l_renderer.material.SetColor(p_property, p_palette[p_index]);
		}
	}

	/// <summary>
	/// Takes off everything, costume included.
	/// </summary>
	public void ClearAvatar()
	{
		costume = null;
		for (int i = 0; i < parts.Length; i++)
		{
			RemovePart((AvatarParts)i);
		}
	}

	/// <summary>
	/// The visible parts, then the costume.
	/// </summary>
	private List<AvatarPart> GetWornItems()
	{
		List<AvatarPart> l_worn = new List<AvatarPart>();
		foreach (AvatarPart l_part in parts)
		{
			if (l_part != null)
				l_worn.Add(l_part);
		}
		if (costume != null)
			l_worn.Add(costume);
		return l_worn;
	}
	#endregion

	#region State and data
	/// <summary>
	/// A snapshot of the costume and every part, those under the costume included.
	/// </summary>
	public AvatarState SaveState()
	{
		AvatarState l_state = new AvatarState();
		l_state.AddCostume(costume);
		for (int i = 0; i < parts.Length; i++)
		{
			AvatarPart l_part = parts[i] != null ? parts[i] : coveredParts[i];
			if (l_part == null)
				continue;

			l_part.currentColourSet = colourSets[i];
			l_state.AddPart(l_part);
		}
		return l_state;
	}

	public void LoadState(AvatarState p_state)
	{
		if (p_state == null)
			return;

		ClearAvatar();
		AddCostume(p_state.GetCostume());
		for (int i = 0; i < (int)AvatarParts.MAX; i++)
		{
			AvatarPart l_part = p_state.GetPart(i);
			if (l_part == null)
				continue;

			AddPart(l_part, false);
			SetColours((AvatarParts)i, p_state.GetColourSet(i));
		}
	}

	/// <summary>
	/// Dresses the avatar from saved data, in the order the data lists the items.
	/// </summary>
	public void LoadAvatar(AvatarData p_data)
	{
		if (p_data == null || p_data.data == null || p_data.data.Length == 0)
			return;

		ClearAvatar();
		if (p_data.gender != Gender.None)
			gender = p_data.gender;
		if (p_data.data.Length >= 2)
			country = p_data.data[1];
		SetSkinColor(p_data.skinColor);
		SetEyeColor(p_data.eyeColor);

		if (p_data.parts == null)
			return;

		for (int i = 0; i < p_data.parts.Count; i++)
		{
			AvatarPart l_part = p_data.parts[i] as AvatarPart;
			if (l_part == null)
				continue;

			AddPart(l_part, false);
			if (!(l_part is AvatarCostume))
				SetColours(l_part.part, p_data.partsColor[i]);
		}
	}

	/// <summary>
	/// The data of what is worn: gender, country, skin, eyes, then a (slot, name, colour set)
	/// triple per visible part and ("C", name, 0) for the costume.
	/// </summary>
	public AvatarData SaveAvatar()
	{
		AvatarData l_avatarData = new AvatarData();
		List<string> l_data = new List<string>() {gender.ToString(), country, skinColour.ToString(), eyeColour.ToString()};
		l_avatarData.parts = new List<AvatarPartBase>();
		l_avatarData.partsColor = new List<int>();

		foreach (AvatarPart l_part in GetWornItems())
		{
			bool l_isCostume = l_part is AvatarCostume;
			int l_colourSet = l_isCostume ? 0 : colourSets[(int)l_part.part];

			l_data.Add(l_isCostume ? "C" : ((int)l_part.part).ToString());
			l_data.Add(l_part.name);
			l_data.Add(l_colourSet.ToString());
			l_avatarData.parts.Add(l_part);
			l_avatarData.partsColor.Add(l_colourSet);
		}

		l_avatarData.data = l_data.ToArray();
		return l_avatarData;
	}

	/// <summary>
	/// Sets the gear layer to the sum of the shop stats of what is worn. For an AI (p_isAI) the
	/// stats are left as loaded with its profile.
	/// </summary>
	public void CalculateStats(ref PlayerAttributes p_stats, bool p_isAI = false)
	{
		if (p_stats == null)
			p_stats = new PlayerAttributes();
		if (p_isAI)
			return;

		AttributeVO l_gear = new AttributeVO();
		foreach (AvatarPart l_part in GetWornItems())
		{
			if (l_part.shopInfo != null)
				l_gear.Add(l_part.shopInfo.stats);
		}
		p_stats.gear = l_gear;
	}

	/// <summary>
	/// The special powers unlocked by what is worn, read from each item's shop unlocks list.
	/// </summary>
	public List<string> GetAvatarUnlockPowers()
	{
		List<string> l_powers = new List<string>();
		foreach (AvatarPart l_part in GetWornItems())
		{
			if (l_part.shopInfo == null || string.IsNullOrEmpty(l_part.shopInfo.unlocks))
				continue;

			foreach (string l_power in l_part.shopInfo.unlocks.Split(new char[] {',', ';', '|', ' '}, System.StringSplitOptions.RemoveEmptyEntries))
			{
				l_powers.Add(l_power);
			}
		}
		return l_powers;
	}
	#endregion

	#region Scene
	public void Show(bool p_show = true)
	{
		gameObject.SetActive(p_show);
	}

	public void Hide()
	{
		Show(false);
	}

	/// <summary>
	/// The head camera used for icons, made on first use and placed for the current gender.
	/// </summary>
	public CreateAvatarIcon AddHeadCamera()
	{
		if (headCamera == null)
			headCamera = GetComponentInChildren<CreateAvatarIcon>();

		if (headCamera == null)
		{
			GameObject l_cameraObject = new GameObject("HeadCamera");
			l_cameraObject.transform.parent = transform;
			// Rendered by hand when a screenshot is taken.
			l_cameraObject.AddComponent<Camera>().enabled = false;
			headCamera = l_cameraObject.AddComponent<CreateAvatarIcon>();
		}

		headCamera.InitPosition(gender);
		return headCamera;
	}

	public void SetColliderActive(bool p_active)
	{
		BoxCollider l_collider = GetComponent<BoxCollider>();
		if (l_collider == null && p_active)
			l_collider = gameObject.AddComponent<BoxCollider>();
		if (l_collider != null)
			l_collider.enabled = p_active;
	}

	/// <summary>
	/// The bone a trophy is held by; the avatar's root when the rig has no such bone.
	/// </summary>
	public Transform FindHandTrophyBone()
	{
		Transform l_bone = PartRenderer.FindBone(handTrophyBone);
		return l_bone != null ? l_bone : transform;
	}

	public void ChangeExpression(Expression p_expression)
	{
		expression = p_expression;
		Animator l_animator = GetComponent<Animator>();
		if (l_animator != null)
			l_animator.SetInteger("Expression", (int)expression);
	}
	#endregion
}
