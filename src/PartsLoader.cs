using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the avatar editor's parts and costumes for the player's gender, and keeps what the player
/// owns. Ownership is kept per item and colour set; the purchase data is the flat list
/// "name,colourSet,name,colourSet,..." (a costume always has colour set 0).
/// </summary>
public class PartsLoader : MonoBehaviour
{
	/// <summary>
	/// One list per AvatarParts value.
	/// </summary>
	[HideInInspector] public List<AvatarPart>[] allParts;
	[HideInInspector] public List<AvatarPart>[] purchasedParts;
	[HideInInspector] public List<AvatarCostume> allCostumes;
	[HideInInspector] public List<AvatarCostume> purchasedCostumes;

	/// <summary>
	/// Owned items as "name,colourSet" entries, in the order they were got.
	/// </summary>
	private List<string> purchases = new List<string>();

	public bool Loading { get; private set; }

	/// <summary>
	/// Rebuilds every list for the profile's gender. The lists are swapped in only when all are
	/// built, and Loading stays true until then.
	/// </summary>
	public IEnumerator LoadParts()
	{
		Loading = true;
		Gender l_gender = UserData.playerProfile.gender;
		AvatarPartTracking.Initialise();
		ReadPurchases();

		List<AvatarPart>[] l_allParts = NewPartLists();
		List<AvatarPart>[] l_purchasedParts = NewPartLists();
		foreach (AvatarPartTrackInfo l_info in AvatarPartTracking.GetShoppingAvatarParts(l_gender))
		{
			AvatarPart l_part = AssetManager.LoadAvatarPart<AvatarPart>("Parts/" + l_info.part + "/", l_info.name);
			if (l_part == null)
				continue;

			l_allParts[(int)l_info.part].Add(l_part);
			if (IsOwned(l_part))
				l_purchasedParts[(int)l_info.part].Add(l_part);
		}

		yield return null;

		List<AvatarCostume> l_allCostumes = new List<AvatarCostume>();
		List<AvatarCostume> l_purchasedCostumes = new List<AvatarCostume>();
		foreach (AvatarPartTrackInfo l_info in AvatarPartTracking.GetShoppingAvatarCostumes(l_gender))
		{
			AvatarCostume l_costume = AssetManager.LoadAvatarPart<AvatarCostume>("Parts/Costumes/", l_info.name);
			if (l_costume == null)
				continue;

			l_allCostumes.Add(l_costume);
			if (IsOwned(l_costume))
				l_purchasedCostumes.Add(l_costume);
		}

		allParts = l_allParts;
		purchasedParts = l_purchasedParts;
		allCostumes = l_allCostumes;
		purchasedCostumes = l_purchasedCostumes;
		Loading = false;
	}

	private static List<AvatarPart>[] NewPartLists()
	{
		List<AvatarPart>[] l_lists = new List<AvatarPart>[(int)AvatarParts.MAX];
		for (int i = 0; i < l_lists.Length; i++)
		{
			l_lists[i] = new List<AvatarPart>();
		}
		return l_lists;
	}

	/// <summary>
	/// Adds the profile's purchase data and the items its avatar wears to the owned list; entries
	/// already there (bought this visit but not saved yet) are kept.
	/// </summary>
	private void ReadPurchases()
	{
		PlayerProfile l_profile = UserData.playerProfile;
		string[] l_data = l_profile.purchaseData;
		if (l_data != null)
		{
			for (int i = 0; i + 1 < l_data.Length; i += 2)
			{
				int l_colourSet;
				if (int.TryParse(l_data[i + 1], out l_colourSet))
					AddPurchase(l_data[i], l_colourSet);
			}
		}

		AvatarData l_avatarData = l_profile.avatarData;
		if (l_avatarData != null && l_avatarData.parts != null)
		{
			for (int i = 0; i < l_avatarData.parts.Count; i++)
			{
				AddPurchase(l_avatarData.parts[i].name, l_avatarData.parts[i] is AvatarCostume ? 0 : l_avatarData.partsColor[i]);
			}
		}
	}

	private void AddPurchase(string p_name, int p_colourSet)
	{
		string l_entry = p_name + "," + p_colourSet;
		if (!purchases.Contains(l_entry))
			purchases.Add(l_entry);
	}

	private bool IsOwned(AvatarPartBase p_item)
	{
		string l_prefix = p_item.name + ",";
		return purchases.Exists(l_entry => l_entry.StartsWith(l_prefix));
	}

	public bool IsPurchased(string p_name, int p_colourSet)
	{
		return purchases.Contains(p_name + "," + p_colourSet);
	}

	public void MakePurchase(AvatarPart p_part, int p_colourSet)
	{
		AddPurchase(p_part.name, p_colourSet);
		if (purchasedParts != null && !purchasedParts[(int)p_part.part].Contains(p_part))
			purchasedParts[(int)p_part.part].Add(p_part);
	}

	public void MakePurchase(AvatarCostume p_costume)
	{
		AddPurchase(p_costume.name, 0);
		if (purchasedCostumes != null && !purchasedCostumes.Contains(p_costume))
			purchasedCostumes.Add(p_costume);
	}

	/// <summary>
	/// The purchase data to save: "name,colourSet" entries joined by commas.
	/// </summary>
	public string SavePurchases()
	{
		return string.Join(",", purchases.ToArray());
	}
}
