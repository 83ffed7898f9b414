/*
 * Holds one unlockable item's fields; the parser fills them one by one after the empty
 * constructor, while the other constructor sets all but genders, leaving it null.
 */
using System.Collections.Generic;

public class ItemUnlockVO
{	
	public string id;
	public string name;
	public string desc;
	public int levelUnlock;
	public Gender gender;
	public List<Gender> genders;
	public AvatarParts part;

	public ItemUnlockVO()
	{

	}

	public ItemUnlockVO(int p_levelUnlock, Gender p_gender, string p_id, string p_name, AvatarParts p_part, string p_description = "")
	{
		id = p_id;
		name = p_name;
		desc = p_description;
		part = p_part;
		gender = p_gender;
		levelUnlock = p_levelUnlock;
	}
}
