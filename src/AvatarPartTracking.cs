/*
 * Builds a fixed in-memory catalogue of avatar parts and lets callers ask which entries suit a
 * given Gender for the shop. Initialise must run once before either query: it creates the three
 * lists and has LoadData fill them through AddPart, which places each entry in the full list and
 * in exactly one of the non-costume or costume lists. The two query methods walk the matching list
 * in insertion order and copy the entries that pass the gender test into a new list. The shop
 * query for parts also drops categories from Body upward, keeping FacialHair. Nothing removes or
 * changes entries after loading, so every later query sees the same data.
 */
using UnityEngine;
using System.Collections.Generic;

// list of avatar parts for tracking function
public static class AvatarPartTracking {
	/// <summary>
	/// Every entry that AddPart receives, in LoadData order. It stays null until Initialise runs.
	/// </summary>
	static List<AvatarPartTrackInfo> allParts;
	/// <summary>
	/// Entries whose isAvatarCostume flag is false, which covers accessories, hair, clothing,
	/// rackets, bodies and the ball. GetShoppingAvatarParts reads this list, and it is null before
	/// Initialise.
	/// </summary>
	static List<AvatarPartTrackInfo> allAvatarParts;
	/// <summary>
	/// Entries whose isAvatarCostume flag is true. GetShoppingAvatarCostumes reads this list. In
	/// LoadData these are all the Costume-category entries, 54 of them.
	/// </summary>
	static List<AvatarPartTrackInfo> allCostumeParts;

	/// <summary>
	/// Guards Initialise so that the lists are built and filled only once for the life of the
	/// static class.
	/// </summary>
	static bool isInit; // whether this has been initialized

	/// <summary>
	/// Left empty on purpose: the static fields keep their default values (null lists, false flag)
	/// until Initialise is called, so no catalogue exists before that call.
	/// </summary>
	static AvatarPartTracking()
	{
	}

	// initialise
	public static void Initialise()
	{
		// A repeated call returns here and leaves the existing lists as they are. Without this
		// guard a second call would replace the lists and reload every entry.
		if(isInit)
			return;
	
		// The flag is set before the lists are built and LoadData runs. A later call therefore
		// returns early even if that first load did not finish.
		isInit = true;
		// The three lists must exist before LoadData, because AddPart appends to them straight
		// away. Creating fresh lists here also means nothing is carried over from any earlier
		// state.
		allParts = new List<AvatarPartTrackInfo>();
		allAvatarParts = new List<AvatarPartTrackInfo>();
		allCostumeParts = new List<AvatarPartTrackInfo>();

		// Fills the catalogue. This must come after the lists are created, or the first AddPart
		// call would fail on a null list.
		LoadData();
	}
	
	// returns avatar parts which fulfill the gender requirements
	public static List<AvatarPartTrackInfo> GetShoppingAvatarParts(Gender p_gender)
	{
		// A new list is built on every call, so a caller may add to it or remove from it without
		// changing the stored catalogue. Before Initialise, the foreach below throws because
		// allAvatarParts is still null.
		List<AvatarPartTrackInfo> returnList = new List<AvatarPartTrackInfo>();
		
		// Walks the non-costume entries in LoadData order, so the result keeps that order. For
		// example, sunglasses come before facial hair, which comes before hair.
		foreach(var info in allAvatarParts) {
			// The gender test runs first, so an entry for another character is skipped before its
			// category is even looked at. Entries listing several genders pass or fail only
			// according to IsGenderCompatibility.
			if(!info.IsGenderCompatibility(p_gender))
				continue;
			
			// Parts from AvatarParts.Body on are left out of the shop list,
			// with FacialHair as the one exception. The test uses the enum's numeric order, so
			// reordering or inserting AvatarParts members changes which categories reach the shop.
			if(info.part >= AvatarParts.Body && info.part != AvatarParts.FacialHair)
				continue;
			
			// This point is reached only when the entry passes the gender test and its category
			// lies below Body or is FacialHair. For a Male request, MaleFacialHairGoatee is kept,
			// while MaleBody is dropped because Body >= Body.
			returnList.Add(info);
		}
		
		// The result may be empty, for example when no non-costume entry matches the requested
		// gender. It is never null once Initialise has run.
		return returnList;
	}
	
	// returns costumes parts which fulfill the gender requirements
	public static List<AvatarPartTrackInfo> GetShoppingAvatarCostumes(Gender p_gender)
	{
		// As with the parts query, each call returns a fresh list, and this throws before
		// Initialise because allCostumeParts is still null.
		List<AvatarPartTrackInfo> returnList = new List<AvatarPartTrackInfo>();
		
		// Only the gender test applies here; there is no category cut-off. Every entry in
		// allCostumeParts comes from a Costume-category line in LoadData.
		foreach(var info in allCostumeParts) {
			// Costume entries in LoadData list exactly one gender each, so a costume appears only
			// for requests that IsGenderCompatibility matches to that single value.
			if(!info.IsGenderCompatibility(p_gender))
				continue;
			
			// Entries are added in LoadData order, so the costumes for one character come out
			// numbered 1 to 4 in sequence.
			returnList.Add(info);
		}
		
		// An empty list comes back when no costume matches the requested gender.
		return returnList;
	}
	
	/// <summary>
	/// The only way entries enter the catalogue. It assumes Initialise has already created the
	/// lists. Duplicates are not checked, so adding the same name twice gives two entries in every
	/// list it reaches.
	/// </summary>
	static void AddPart(AvatarPartTrackInfo p_part)
	{
		// Every entry is recorded in allParts, whichever of the two split lists it also joins.
		allParts.Add(p_part);
		
		// The isAvatarCostume flag alone picks the list; the part category is not consulted. A
		// Costume-category entry built with false would therefore go to allAvatarParts and be
		// subject to the Body cut-off there.
		if(p_part.isAvatarCostume) {
			allCostumeParts.Add(p_part);
		} else {
			allAvatarParts.Add(p_part);
		}
	}

	/// <summary>
	/// Adds 275 entries in a fixed order, grouped roughly by category. This order is the order the
	/// query results keep. Each entry pairs a name with a category, an array of allowed genders and
	/// the costume flag. Only the 54 entries with category Costume are built with the flag set to
	/// true.
	/// </summary>
	static void LoadData()
	{
		// Arm accessories. Some are tied to one character gender and others list both Male and
		// Female, so a single entry can serve either of those requests.
		AddPart(new AvatarPartTrackInfo("HectorArmband1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("Longsweatband1", AvatarParts.ArmAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("Longsweatband2", AvatarParts.ArmAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("Longsweatband3", AvatarParts.ArmAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MeganArmband1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("SandyArmband2", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SanjayArmband1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobArmband2", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSpongebob}, false));
		// The single Ball entry is given Gender.All rather than a list of individual genders.
		// Whether it reaches the shop list depends on where Ball sits relative to Body in the
		// enum.
		AddPart(new AvatarPartTrackInfo("Ball", AvatarParts.Ball, new Gender[] {Gender.All}, false));
		// Body entries, one per gender value. GetShoppingAvatarParts never returns these, since
		// their category equals Body.
		AddPart(new AvatarPartTrackInfo("FemaleBody", AvatarParts.Body, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleBody", AvatarParts.Body, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("NickDonatelloBody", AvatarParts.Body, new Gender[] {Gender.NickDonatello}, false));
		AddPart(new AvatarPartTrackInfo("NickHectorBody", AvatarParts.Body, new Gender[] {Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("NickKrabsBody", AvatarParts.Body, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("NickLeonardoBody", AvatarParts.Body, new Gender[] {Gender.NickLeonardo}, false));
		AddPart(new AvatarPartTrackInfo("NickMeganBody", AvatarParts.Body, new Gender[] {Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("NickMichaelangeloBody", AvatarParts.Body, new Gender[] {Gender.NickMichaelangelo}, false));
		AddPart(new AvatarPartTrackInfo("NickPatrickBody", AvatarParts.Body, new Gender[] {Gender.NickPatrick}, false));
		AddPart(new AvatarPartTrackInfo("NickRaphaelBody", AvatarParts.Body, new Gender[] {Gender.NickRaphael}, false));
		AddPart(new AvatarPartTrackInfo("NickSandyBody", AvatarParts.Body, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("NickSanjayBody", AvatarParts.Body, new Gender[] {Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("NickSpongebobBody", AvatarParts.Body, new Gender[] {Gender.NickSpongebob}, false));
		// Costume entries start here and run through the line with the fourth numbered character
		// costume. All of them are built with true and go to allCostumeParts. These first eight
		// alternate between a single Male and a single Female gender.
		AddPart(new AvatarPartTrackInfo("1AlexDolgopov", AvatarParts.Costume, new Gender[] {Gender.Male}, true));
		AddPart(new AvatarPartTrackInfo("1KarenNaps", AvatarParts.Costume, new Gender[] {Gender.Female}, true));
		AddPart(new AvatarPartTrackInfo("2MikhailYoudaman", AvatarParts.Costume, new Gender[] {Gender.Male}, true));
		AddPart(new AvatarPartTrackInfo("2NaadaLi", AvatarParts.Costume, new Gender[] {Gender.Female}, true));
		AddPart(new AvatarPartTrackInfo("3JoTonga", AvatarParts.Costume, new Gender[] {Gender.Male}, true));
		AddPart(new AvatarPartTrackInfo("3MonicBartel", AvatarParts.Costume, new Gender[] {Gender.Female}, true));
		AddPart(new AvatarPartTrackInfo("4DaveFairer", AvatarParts.Costume, new Gender[] {Gender.Male}, true));
		AddPart(new AvatarPartTrackInfo("4VickyAsarenki", AvatarParts.Costume, new Gender[] {Gender.Female}, true));
		// Character costumes come in runs of four numbered entries. Each run shares one character
		// Gender value, so a request for that character returns all four in order.
		AddPart(new AvatarPartTrackInfo("DonatelloCostume1", AvatarParts.Costume, new Gender[] {Gender.NickDonatello}, true));
		AddPart(new AvatarPartTrackInfo("DonatelloCostume2", AvatarParts.Costume, new Gender[] {Gender.NickDonatello}, true));
		AddPart(new AvatarPartTrackInfo("DonatelloCostume3", AvatarParts.Costume, new Gender[] {Gender.NickDonatello}, true));
		AddPart(new AvatarPartTrackInfo("DonatelloCostume4", AvatarParts.Costume, new Gender[] {Gender.NickDonatello}, true));
		AddPart(new AvatarPartTrackInfo("HectorCostume1", AvatarParts.Costume, new Gender[] {Gender.NickHector}, true));
		AddPart(new AvatarPartTrackInfo("HectorCostume2", AvatarParts.Costume, new Gender[] {Gender.NickHector}, true));
		AddPart(new AvatarPartTrackInfo("HectorCostume3", AvatarParts.Costume, new Gender[] {Gender.NickHector}, true));
		AddPart(new AvatarPartTrackInfo("HectorCostume4", AvatarParts.Costume, new Gender[] {Gender.NickHector}, true));
		AddPart(new AvatarPartTrackInfo("KrabsCostume1", AvatarParts.Costume, new Gender[] {Gender.NickKrabs}, true));
		AddPart(new AvatarPartTrackInfo("KrabsCostume2", AvatarParts.Costume, new Gender[] {Gender.NickKrabs}, true));
		AddPart(new AvatarPartTrackInfo("KrabsCostume3", AvatarParts.Costume, new Gender[] {Gender.NickKrabs}, true));
		AddPart(new AvatarPartTrackInfo("KrabsCostume4", AvatarParts.Costume, new Gender[] {Gender.NickKrabs}, true));
		AddPart(new AvatarPartTrackInfo("LeonardoCostume1", AvatarParts.Costume, new Gender[] {Gender.NickLeonardo}, true));
		AddPart(new AvatarPartTrackInfo("LeonardoCostume2", AvatarParts.Costume, new Gender[] {Gender.NickLeonardo}, true));
		AddPart(new AvatarPartTrackInfo("LeonardoCostume3", AvatarParts.Costume, new Gender[] {Gender.NickLeonardo}, true));
		AddPart(new AvatarPartTrackInfo("LeonardoCostume4", AvatarParts.Costume, new Gender[] {Gender.NickLeonardo}, true));
		AddPart(new AvatarPartTrackInfo("MeganCostume1", AvatarParts.Costume, new Gender[] {Gender.NickMegan}, true));
		AddPart(new AvatarPartTrackInfo("MeganCostume2", AvatarParts.Costume, new Gender[] {Gender.NickMegan}, true));
		AddPart(new AvatarPartTrackInfo("MeganCostume3", AvatarParts.Costume, new Gender[] {Gender.NickMegan}, true));
		AddPart(new AvatarPartTrackInfo("MeganCostume4", AvatarParts.Costume, new Gender[] {Gender.NickMegan}, true));
		AddPart(new AvatarPartTrackInfo("MichaelangeloCostume1", AvatarParts.Costume, new Gender[] {Gender.NickMichaelangelo}, true));
		AddPart(new AvatarPartTrackInfo("MichaelangeloCostume2", AvatarParts.Costume, new Gender[] {Gender.NickMichaelangelo}, true));
		AddPart(new AvatarPartTrackInfo("MichaelangeloCostume3", AvatarParts.Costume, new Gender[] {Gender.NickMichaelangelo}, true));
		AddPart(new AvatarPartTrackInfo("MichaelangeloCostume4", AvatarParts.Costume, new Gender[] {Gender.NickMichaelangelo}, true));
		// Separate pieces whose names carry a costume number and a part number are built with
		// false and ordinary categories such as ArmAccessory, Shirts and Pants. They therefore go
		// to allAvatarParts and can appear in the shop parts list rather than among costumes.
		AddPart(new AvatarPartTrackInfo("KrabsCostume4Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume4Part3", AvatarParts.Shirts, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume4Part5", AvatarParts.Pants, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume2Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume2Part3", AvatarParts.Shirts, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume2Part5", AvatarParts.Pants, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume3Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume3Part3", AvatarParts.Shirts, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume3Part5", AvatarParts.Pants, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume1Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume1Part3", AvatarParts.Shirts, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsCostume1Part5", AvatarParts.Pants, new Gender[] {Gender.NickKrabs}, false));
		// This character has five pieces for each numbered costume, from Part1 to Part5. Part2 is
		// a HeadAccessory and Part4 is Shoes, pieces that the preceding character's sets do not
		// have.
		AddPart(new AvatarPartTrackInfo("SandyCostume1Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume1Part2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume1Part3", AvatarParts.Shirts, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume1Part4", AvatarParts.Shoes, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume1Part5", AvatarParts.Pants, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume2Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume2Part2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume2Part3", AvatarParts.Shirts, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume2Part4", AvatarParts.Shoes, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume2Part5", AvatarParts.Pants, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume3Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume3Part2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume3Part3", AvatarParts.Shirts, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume3Part4", AvatarParts.Shoes, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume3Part5", AvatarParts.Pants, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume4Part1", AvatarParts.ArmAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume4Part2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume4Part3", AvatarParts.Shirts, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume4Part4", AvatarParts.Shoes, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyCostume4Part5", AvatarParts.Pants, new Gender[] {Gender.NickSandy}, false));
		// The costume block resumes here with further runs of four for other character genders,
		// again built with true.
		AddPart(new AvatarPartTrackInfo("PatrickCostume1", AvatarParts.Costume, new Gender[] {Gender.NickPatrick}, true));
		AddPart(new AvatarPartTrackInfo("PatrickCostume2", AvatarParts.Costume, new Gender[] {Gender.NickPatrick}, true));
		AddPart(new AvatarPartTrackInfo("PatrickCostume3", AvatarParts.Costume, new Gender[] {Gender.NickPatrick}, true));
		AddPart(new AvatarPartTrackInfo("PatrickCostume4", AvatarParts.Costume, new Gender[] {Gender.NickPatrick}, true));
		AddPart(new AvatarPartTrackInfo("RaphaelCostume1", AvatarParts.Costume, new Gender[] {Gender.NickRaphael}, true));
		AddPart(new AvatarPartTrackInfo("RaphaelCostume2", AvatarParts.Costume, new Gender[] {Gender.NickRaphael}, true));
		AddPart(new AvatarPartTrackInfo("RaphaelCostume3", AvatarParts.Costume, new Gender[] {Gender.NickRaphael}, true));
		AddPart(new AvatarPartTrackInfo("RaphaelCostume4", AvatarParts.Costume, new Gender[] {Gender.NickRaphael}, true));
		AddPart(new AvatarPartTrackInfo("SandyCostume1", AvatarParts.Costume, new Gender[] {Gender.NickSandy}, true));
		AddPart(new AvatarPartTrackInfo("SandyCostume2", AvatarParts.Costume, new Gender[] {Gender.NickSandy}, true));
		AddPart(new AvatarPartTrackInfo("SandyCostume3", AvatarParts.Costume, new Gender[] {Gender.NickSandy}, true));
		AddPart(new AvatarPartTrackInfo("SandyCostume4", AvatarParts.Costume, new Gender[] {Gender.NickSandy}, true));
		AddPart(new AvatarPartTrackInfo("SanjayCostume1", AvatarParts.Costume, new Gender[] {Gender.NickSanjay}, true));
		AddPart(new AvatarPartTrackInfo("SanjayCostume2", AvatarParts.Costume, new Gender[] {Gender.NickSanjay}, true));
		AddPart(new AvatarPartTrackInfo("SanjayCostume3", AvatarParts.Costume, new Gender[] {Gender.NickSanjay}, true));
		AddPart(new AvatarPartTrackInfo("SanjayCostume4", AvatarParts.Costume, new Gender[] {Gender.NickSanjay}, true));
		AddPart(new AvatarPartTrackInfo("SpongebobCostume1", AvatarParts.Costume, new Gender[] {Gender.NickSpongebob}, true));
		AddPart(new AvatarPartTrackInfo("SpongebobCostume2", AvatarParts.Costume, new Gender[] {Gender.NickSpongebob}, true));
		AddPart(new AvatarPartTrackInfo("SpongebobCostume3", AvatarParts.Costume, new Gender[] {Gender.NickSpongebob}, true));
		AddPart(new AvatarPartTrackInfo("SpongebobCostume4", AvatarParts.Costume, new Gender[] {Gender.NickSpongebob}, true));
		// These two costume entries are given Gender.None as their only gender. Whether any
		// request matches them is decided by IsGenderCompatibility.
		AddPart(new AvatarPartTrackInfo("TMNTCostume1", AvatarParts.Costume, new Gender[] {Gender.None}, true));
		AddPart(new AvatarPartTrackInfo("TMNTCostume2", AvatarParts.Costume, new Gender[] {Gender.None}, true));
		// From here on, the remaining entries are non-costume parts grouped by category. Face
		// accessories come first, split into four Female and four Male entries.
		AddPart(new AvatarPartTrackInfo("FemaleAccessorySunglasses1", AvatarParts.FaceAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessorySunglasses2", AvatarParts.FaceAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessorySunglasses3", AvatarParts.FaceAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessorySunglasses4", AvatarParts.FaceAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessorySunglasses1", AvatarParts.FaceAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessorySunglasses2", AvatarParts.FaceAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessorySunglasses3", AvatarParts.FaceAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessorySunglasses4", AvatarParts.FaceAccessory, new Gender[] {Gender.Male}, false));
		// Ten FacialHair entries, all Male. This is the category that the shop filter keeps even
		// though it is tested against Body.
		AddPart(new AvatarPartTrackInfo("MaleFacialHairBanditMustache", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairBikerBeard", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairGoatee", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairHipsterBeard", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairMathTeacherMustache", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairRingmasterMustache", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairSideburns", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairSoulPatch", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairStubble", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleFacialHairTrimmedBeard", AvatarParts.FacialHair, new Gender[] {Gender.Male}, false));
		// Hair entries. Male and Female styles are interleaved by name rather than grouped by
		// gender, so a Male request receives its styles in this listed order.
		AddPart(new AvatarPartTrackInfo("CloseCroppedHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("CurlyHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("DreadsHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("EmoHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairCropped", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairCurlybun", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairDoubleponytail", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairPonytail", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairShort", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleHairShouldercut", AvatarParts.Hair, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("HeadbandHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("SpikyHair", AvatarParts.Hair, new Gender[] {Gender.Male}, false));
		// Head accessories. The three cap entries list both Male and Female, while the
		// character-specific headbands each list a single character Gender.
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryHeadband1", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryHeadband2", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryHeadband3", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryHeadband5", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryHeadband6", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryRibbonDoublePonytail", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryRibbonPonytail", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryRibbonSmall", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleAccessoryVisor", AvatarParts.HeadAccessory, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("HectorHeadband1", AvatarParts.HeadAccessory, new Gender[] {Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryBandana", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		// These caps carry Male and Female together, so one entry can pass the test for either
		// request.
		AddPart(new AvatarPartTrackInfo("MaleAccessoryCap1", AvatarParts.HeadAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryCap2", AvatarParts.HeadAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryCap3", AvatarParts.HeadAccessory, new Gender[] {Gender.Male, Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryHeadband1", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryHeadband2", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryHeadband3", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryHeadband4", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleAccessoryHeadband6", AvatarParts.HeadAccessory, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MeganHeadband1", AvatarParts.HeadAccessory, new Gender[] {Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("PatrickAccessoryHeadband2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickPatrick}, false));
		AddPart(new AvatarPartTrackInfo("SandyHeadband2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SanjayHeadband1", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobAccessoryHeadband2", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSpongebob}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobAccessoryHeadband3", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSpongebob}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobAccessoryHeadband4", AvatarParts.HeadAccessory, new Gender[] {Gender.NickSpongebob}, false));
		// Pants entries, seven Female and six Male, each with a single gender.
		AddPart(new AvatarPartTrackInfo("FemaleBottomShortshorts", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomSkirt2", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomTennisshorts", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomTennisshorts2", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomTrackpants", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomTrackpantsUneven", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleBottomTrainingskirt", AvatarParts.Pants, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsBasketball1", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsCargo", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsLong1", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsLong2", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsLong3", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShortsLong4", AvatarParts.Pants, new Gender[] {Gender.Male}, false));
		// Racket entries start here and run to the last character racket. Many list a single
		// gender, but several further down share one entry across a group of character genders.
		AddPart(new AvatarPartTrackInfo("DonatelloRacket1", AvatarParts.Racket, new Gender[] {Gender.NickDonatello}, false));
		AddPart(new AvatarPartTrackInfo("DonatelloRacket2", AvatarParts.Racket, new Gender[] {Gender.NickDonatello}, false));
		AddPart(new AvatarPartTrackInfo("FemaleRacket1", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleRacket2", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleRacket3", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleRacket4", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleRacket5", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("HectorRacket1", AvatarParts.Racket, new Gender[] {Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("HectorRacket2", AvatarParts.Racket, new Gender[] {Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("HumanRacket1Whirlwind", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("HumanRacket3Bomb", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		// This racket is built with an empty gender array, so it lists no gender at all. Any match
		// for it depends entirely on IsGenderCompatibility.
		AddPart(new AvatarPartTrackInfo("HumanRacket4Slime", AvatarParts.Racket, new Gender[] {}, false));
		AddPart(new AvatarPartTrackInfo("HumanRacket5Curve", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("HumanRacket6Lightning", AvatarParts.Racket, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("KrabsRacket1", AvatarParts.Racket, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("KrabsRacket2", AvatarParts.Racket, new Gender[] {Gender.NickKrabs}, false));
		AddPart(new AvatarPartTrackInfo("LeonardoRacket1", AvatarParts.Racket, new Gender[] {Gender.NickLeonardo}, false));
		AddPart(new AvatarPartTrackInfo("LeonardoRacket2", AvatarParts.Racket, new Gender[] {Gender.NickLeonardo}, false));
		AddPart(new AvatarPartTrackInfo("MaleRacket1", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleRacket2", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleRacket3", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleRacket4", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleRacket5", AvatarParts.Racket, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MeganRacket1", AvatarParts.Racket, new Gender[] {Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("MeganRacket2", AvatarParts.Racket, new Gender[] {Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("MichaelangeloRacket1", AvatarParts.Racket, new Gender[] {Gender.NickMichaelangelo}, false));
		AddPart(new AvatarPartTrackInfo("MichaelangeloRacket2", AvatarParts.Racket, new Gender[] {Gender.NickMichaelangelo}, false));
		// These three rackets are shared by two character genders through one entry each, rather
		// than being duplicated per character.
		AddPart(new AvatarPartTrackInfo("NickFemaleRacket2", AvatarParts.Racket, new Gender[] {Gender.NickMegan, Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("NickFemaleRacket3", AvatarParts.Racket, new Gender[] {Gender.NickMegan, Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("NickFemaleRacket4", AvatarParts.Racket, new Gender[] {Gender.NickMegan, Gender.NickSandy}, false));
		// The same nine character genders are listed on each of these three racket entries. Adding
		// a new character gender that should get these rackets means extending all three arrays.
		AddPart(new AvatarPartTrackInfo("NickMaleRacket2", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob, Gender.NickPatrick, Gender.NickKrabs, Gender.NickLeonardo, Gender.NickRaphael, Gender.NickMichaelangelo, Gender.NickDonatello, Gender.NickSanjay, Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("NickMaleRacket3", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob, Gender.NickPatrick, Gender.NickKrabs, Gender.NickLeonardo, Gender.NickRaphael, Gender.NickMichaelangelo, Gender.NickDonatello, Gender.NickSanjay, Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("NickMaleRacket5", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob, Gender.NickPatrick, Gender.NickKrabs, Gender.NickLeonardo, Gender.NickRaphael, Gender.NickMichaelangelo, Gender.NickDonatello, Gender.NickSanjay, Gender.NickHector}, false));
		// Each of these six rackets lists a different subset of character genders. A given
		// character therefore receives only the rackets whose arrays name it.
		AddPart(new AvatarPartTrackInfo("NickRacket1Whirlwind", AvatarParts.Racket, new Gender[] {Gender.NickPatrick, Gender.NickMichaelangelo, Gender.NickHector, Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("NickRacket2Boomerang", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob, Gender.NickRaphael, Gender.NickDonatello, Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("NickRacket3Bomb", AvatarParts.Racket, new Gender[] {Gender.NickPatrick, Gender.NickKrabs, Gender.NickLeonardo, Gender.NickHector}, false));
		AddPart(new AvatarPartTrackInfo("NickRacket4Slime", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob, Gender.NickMichaelangelo, Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("NickRacket5Curve", AvatarParts.Racket, new Gender[] {Gender.NickKrabs, Gender.NickLeonardo, Gender.NickMegan}, false));
		AddPart(new AvatarPartTrackInfo("NickRacket6Lightning", AvatarParts.Racket, new Gender[] {Gender.NickRaphael, Gender.NickDonatello, Gender.NickSanjay, Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("PatrickRacket1", AvatarParts.Racket, new Gender[] {Gender.NickPatrick}, false));
		AddPart(new AvatarPartTrackInfo("PatrickRacket2", AvatarParts.Racket, new Gender[] {Gender.NickPatrick}, false));
		AddPart(new AvatarPartTrackInfo("RaphaelRacket1", AvatarParts.Racket, new Gender[] {Gender.NickRaphael}, false));
		AddPart(new AvatarPartTrackInfo("RaphaelRacket2", AvatarParts.Racket, new Gender[] {Gender.NickRaphael}, false));
		AddPart(new AvatarPartTrackInfo("SandyRacket1", AvatarParts.Racket, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SandyRacket2", AvatarParts.Racket, new Gender[] {Gender.NickSandy}, false));
		AddPart(new AvatarPartTrackInfo("SanjayRacket1", AvatarParts.Racket, new Gender[] {Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("SanjayRacket2", AvatarParts.Racket, new Gender[] {Gender.NickSanjay}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobRacket1", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob}, false));
		AddPart(new AvatarPartTrackInfo("SpongebobRacket2", AvatarParts.Racket, new Gender[] {Gender.NickSpongebob}, false));
		// Shirts entries. Female dresses and tops come first, then Male tops, each with a single
		// gender.
		AddPart(new AvatarPartTrackInfo("FemaleDress11", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress12", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress13", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress14", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress16", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress21", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress22", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress23", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress24", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress25", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress26", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress31", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress32", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress33", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress34", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress35", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress41", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleDress42", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopSportsblouse", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopSportsblouse2", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopSportsblouse3", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopSportsblouse6", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopSweatshirt", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopTanktop", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopTrainingtop", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleTopTrainingtop2", AvatarParts.Shirts, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopCollaredShirt", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopCollaredShirtUneven1", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopHoodie", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopLayeredTshirt", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank1", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank2", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank3", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank4", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank5", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSleevelessTank6", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleTopSweaterShirt", AvatarParts.Shirts, new Gender[] {Gender.Male}, false));
		// Shoes entries finish the catalogue, six Female and then six Male. Being the last entries
		// added, they come last in any parts result that includes them.
		AddPart(new AvatarPartTrackInfo("FemaleShoesClassic", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleShoesClassic2", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleShoesFashion", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleShoesLightweight", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleShoesLightweight2", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("FemaleShoesLightweight3", AvatarParts.Shoes, new Gender[] {Gender.Female}, false));
		AddPart(new AvatarPartTrackInfo("MaleShoesAllstar", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShoesClassic", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShoesClassic2", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShoesLightweight", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
		AddPart(new AvatarPartTrackInfo("MaleShoesLightweight2", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
		// This is the final AddPart call. After it, allParts holds 275 entries, allCostumeParts
		// holds 54 and allAvatarParts holds 221.
		AddPart(new AvatarPartTrackInfo("MaleShoesLightweight3", AvatarParts.Shoes, new Gender[] {Gender.Male}, false));
	}
}
