/*
 * Builds a playable tennis character for either side of a match from stored profile avatar data.
 * It instantiates a character prefab chosen by gender and a context suffix, attaches a human or AI
 * controller, and wires that controller to scene objects held in serialized fields. LoadPlayer
 * falls back to default or premade data when a profile has none, applies the profile's stats and
 * play style, sizes the box collider against the final scale, and then grants powers through
 * LoadPlayerPowerFromItems. The aiGender field persists between calls, and each player load with
 * usable data advances it, so a later opponent fallback picks the next gender.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarLoader : MonoBehaviour {

	[SerializeField] private GameObject playerHolder;
	[SerializeField] private GameObject playerShadow;

	[SerializeField] private Transform targetter;
	[SerializeField] private Transform targetObject;
	[SerializeField] private Transform targetObject2;

	[SerializeField] private Camera gameCam;
	[SerializeField] private Camera hudCam;

	[SerializeField] private UILabel hudText;
	[SerializeField] private UILabel hudText2;

	[SerializeField] private PowerMeter powerMeter;
	[SerializeField] private PowerMeter powerMeter2;

	[SerializeField] private TweenPosition powerButton;
	[SerializeField] private PowerButtonPulsor powerButtonPulsor;

	[SerializeField] private ParticleSystem footFire;
	[SerializeField] private ParticleSystem powerupParticles;
	[SerializeField] private ParticleSystem whirlwindParticles;

	[SerializeField] protected AnimationCurve divingCurve;
	[SerializeField] protected AnimationCurve slidingCurve;

	[HideInInspector]
	public Transform court;

	/// <summary>
	/// Starts at None and is used as the gender of the default opponent when the named opponent has
	/// no premade data.
	/// </summary>
	private Gender aiGender = Gender.None;

	/// <summary>
	/// With player true, builds the near-side character from opponentProfile0 in two-player mode
	/// and from playerProfile otherwise. With player false, builds the far side from
	/// opponentProfile.
	/// </summary>
	public TennisPlayer LoadPlayer(bool player) {

		TennisPlayer tennisPlayer = null;
		TennisHuman human = null;
		Avatar avatar = null;

		AvatarData avatarData = null;
		if (player) {
			if (UserData.matchInfo.matchType == MatchType.TwoPlayers) {
				avatarData = UserData.opponentProfile0.avatarData;
			} else {
				avatarData = UserData.playerProfile.avatarData;
			}
		} else {
			avatarData = UserData.opponentProfile.avatarData;
		}

		// The player fallback always writes into playerProfile, even in two-player mode, so
		// avatarData then comes from playerProfile rather than opponentProfile0.
		if (avatarData == null || avatarData.data == null || avatarData.data.Length == 0) {
			if (player) {
				UserData.playerProfile.LoadDefaultCharacter(UserData.playerProfile.gender);
				avatarData = UserData.playerProfile.avatarData;
			} else {

				UserData.opponentProfile.LoadAllPremadeData(UserData.opponentName);
				if (UserData.opponentProfile.avatarData == null || UserData.opponentProfile.avatarData.data == null || UserData.opponentProfile.avatarData.data.Length == 0) {
					UserData.opponentProfile.LoadDefaultCharacter(aiGender);
				}
				avatarData = UserData.opponentProfile.avatarData;
			}
		}

		// Steps aiGender to the next enum value and wraps to Male when it would reach Gender.Max,
		// so repeated loads cycle through the genders below Max.
		if (player && avatarData != null && avatarData.data != null && avatarData.data.Length > 0) {
			int index = (int)aiGender;
			index++;

			if (index < 0) {
				aiGender = Gender.Male;
			} else if (index >= (int)Gender.Max) {
				aiGender = Gender.Male;
			} else {
				aiGender = (Gender)index;
			}
		}

		// Uses no suffix, so a gender named Male resolves to the prefab MaleCharacter.
		avatar = CreateAvatarPrefab_Play(avatarData.gender);
		avatar.SetColliderActive(true);

		if (player) {
			tennisPlayer = avatar.gameObject.AddComponent<TennisHuman>();
			human = tennisPlayer as TennisHuman;
			human.targetObj = targetObject;
			human.hudCam = hudCam;
			human.gameCam = gameCam;
			human.court = court;
			human.hudText = hudText;
			human.powerMeterObject = powerMeter;

			// In two-player mode the first player's power meter group is lowered to local y -315.
			if (UserData.matchInfo.matchType == MatchType.TwoPlayers) {
				Transform pm = powerMeter.transform.parent;
				Vector3 pos = pm.localPosition;
				pos.y = -315;
				pm.localPosition = pos;
			}

			// The button is wired only for joystick controls, and both humans share the same
			// button objects.
			if (UserData.controls == ControlScheme.Joystick) {
				human.powerButton = powerButton;
				human.powerButtonPulsor = powerButtonPulsor;
			}
		} else {

			if (UserData.matchInfo.matchType == MatchType.TwoPlayers) {
				tennisPlayer = avatar.gameObject.AddComponent<TennisHuman>();
				human = tennisPlayer as TennisHuman;
				human.targetObj = targetObject2;
				human.hudCam = hudCam;
				human.gameCam = gameCam;
				human.court = court;
				human.hudText = hudText2;
				human.powerMeterObject = powerMeter2;

				if (UserData.controls2 == ControlScheme.Joystick) {
					human.powerButton = powerButton;
					human.powerButtonPulsor = powerButtonPulsor;
				}
			} else {
				tennisPlayer = avatar.gameObject.AddComponent<TennisAI>();
			}

			// Turns the far-side character 180 degrees about the vertical axis so it faces across
			// the net.
			tennisPlayer.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
		}

		tennisPlayer.gameCam = gameCam;
		tennisPlayer.floatingCamera = gameCam.GetComponent<FloatingCamera>();
		tennisPlayer.targetter = targetter;
		tennisPlayer.footFire = footFire;
		tennisPlayer.powerShotParticles = powerupParticles.gameObject;
		tennisPlayer.whirlwindParticles = whirlwindParticles.gameObject;
		tennisPlayer.divingCurve = divingCurve;
		tennisPlayer.slidingCurve = slidingCurve;

		if (playerShadow != null) {
			GameObject shadow = Instantiate(playerShadow);
			shadow.transform.parent = tennisPlayer.transform;
			// Because this runs after parenting, it sets a world position: the origin raised 0.01
			// units.
			shadow.transform.position = new Vector3(0, 0.01f, 0);
		}

		if (playerHolder != null) {
			tennisPlayer.transform.parent = playerHolder.transform;
		}

		//load in avatar
		avatar = tennisPlayer.GetComponent<Avatar>();
		// This is the same Avatar that the prefab clone returned, now filled from avatarData.
		avatar.LoadAvatar(avatarData);
		tennisPlayer.avatar = avatar;

		if (player) {
			if (UserData.matchInfo.matchType == MatchType.TwoPlayers) {
				// Stats are computed into the profile by reference and then copied onto the
				// player.
				avatar.CalculateStats(ref UserData.opponentProfile0.stats, !UserData.opponentProfile0.isPlayer);
				tennisPlayer.Stats.CopyFrom(UserData.opponentProfile0.stats);

			} else {
				avatar.CalculateStats(ref UserData.playerProfile.stats, false);
				tennisPlayer.Stats.CopyFrom(UserData.playerProfile.stats);
			}


			// Takes the play style from playerProfile even when the near side is built from
			// opponentProfile0 in two-player mode.
			tennisPlayer.playStyle = UserData.playerProfile.playStyle.Clone();

			// Creates the record on first use so that Clone has an object to work on.
			if (UserData.playerProfile.playStyleRecord == null) {
				UserData.playerProfile.playStyleRecord = new PlayerPlayingStyleRecording();
			}
			tennisPlayer.playStyleRecord = UserData.playerProfile.playStyleRecord.Clone();
		} else {
			avatar.CalculateStats(ref UserData.opponentProfile.stats, !UserData.opponentProfile.isPlayer);
			tennisPlayer.Stats.CopyFrom(UserData.opponentProfile.stats);
			tennisPlayer.playStyle = UserData.opponentProfile.playStyle.Clone();

			// Only the opponent is scaled: by 1.35 for any gender other than Male or Female, and
			// by 1.15 for those two.
			if (tennisPlayer.avatar.gender != Gender.Male && tennisPlayer.avatar.gender != Gender.Female) {
				tennisPlayer.gameObject.transform.localScale *= 1.35f;
			} else {
				tennisPlayer.gameObject.transform.localScale *= 1.15f;
			}
		}

		avatar.SetSkinColor(avatar.skinColour);
		avatar.SetEyeColor(avatar.eyeColour);

		// Each value is divided by the local scale so the collider keeps the same world size
		// however the character was scaled. For example, at scale 1.15 the local x size is
		// 1.5*5/1.15 ≈ 6.52, which is 7.5 in world units.
		float btCoef = 1.5f;
		BoxCollider bc = tennisPlayer.GetComponent<BoxCollider>();
		bc.center = new Vector3(btCoef * 0 / tennisPlayer.transform.localScale.x, btCoef * 1.5f / tennisPlayer.transform.localScale.y, btCoef * 0.5f / tennisPlayer.transform.localScale.z);
		bc.size = new Vector3(btCoef * 5 / tennisPlayer.transform.localScale.x, btCoef * 4f / tennisPlayer.transform.localScale.y, btCoef * 2f / tennisPlayer.transform.localScale.z);

		// Grants powers from the avatar's unlock list.
		LoadPlayerPowerFromItems(tennisPlayer, avatar.GetAvatarUnlockPowers());

		return tennisPlayer;
	}

	/// <summary>
	/// Outside two-player mode, destroys the second player's target, power meter group and HUD
	/// label. It then nulls the fields so that ShowTargets and ResetPowerMeter skip them.
	/// </summary>
	public void HideTwoPlayersModeObjects() {
		if (UserData.matchInfo.matchType == MatchType.TwoPlayers)
			return;

		if (targetObject2 != null) {
			Destroy(targetObject2.gameObject);
		}

		if (powerMeter2 != null) {
			Destroy(powerMeter2.transform.parent.gameObject);
		}

		if (hudText2 != null) {
			Destroy(hudText2.gameObject);
		}

		targetObject2 = null;
		powerMeter2 = null;
		hudText2 = null;
	}

	public void ShowTargets(bool p_show) {
		if (targetObject != null) {
			targetObject.gameObject.SetActive(p_show);
		}

		if (targetObject2 != null) {
			targetObject2.gameObject.SetActive(p_show);
		}
	}

	public void ResetPowerMeter() {
		if (powerMeter != null) {
			powerMeter.Reset();
		}
		
		if (powerMeter2 != null) {
			powerMeter2.Reset();
		}
	}

	/// <summary>
	/// PowerShot and SuperDash are always granted, and sliding and diving are always allowed, so
	/// the sliding and diving cases change nothing. Defence entries are checked for duplicates but
	/// offence entries are not, so a "powershot" item adds a second PowerShot. Unknown strings are
	/// ignored, and "lightShot" maps to ThunderShot.
	/// </summary>
	public void LoadPlayerPowerFromItems(TennisPlayer p_tennisPlayer, List<string> p_powers) {
		List<PowerEffect> temp_powers = new List<PowerEffect>();
		List<PowerEffect> temp_powersDefence = new List<PowerEffect>();

		temp_powers.Add(PowerEffect.PowerShot);
		temp_powersDefence.Add(PowerEffect.SuperDash);

		p_tennisPlayer.isAllowSliding = true;
		p_tennisPlayer.isAllowDiving = true;

		if (p_powers != null && p_powers.Count > 0) {
			foreach(string power in p_powers) {
				switch(power) {
					case "sliding":
						p_tennisPlayer.isAllowSliding = true;
						break;
					case "diving":
						p_tennisPlayer.isAllowDiving = true;
						break;
					case "superDash":
						if (!temp_powersDefence.Contains(PowerEffect.SuperDash)) {
							temp_powersDefence.Add(PowerEffect.SuperDash);
						}
						break;
					case "timeSlow":
						if (!temp_powersDefence.Contains(PowerEffect.TimeSlow)) {
							temp_powersDefence.Add(PowerEffect.TimeSlow);
						}
						break;
					case "boomerang":
						p_tennisPlayer.isAllowBoomerangPower = true;
						break;
					case "powershot":
						temp_powers.Add(PowerEffect.PowerShot);
						break;
					case "whirlwind":
						temp_powers.Add(PowerEffect.Whirlwind);
						break;
					case "bombShot":
						temp_powers.Add(PowerEffect.BombShot);
						break;
					case "curveShot":
						temp_powers.Add(PowerEffect.CurveShot);
						break;
					case "lightShot":
						temp_powers.Add(PowerEffect.ThunderShot);
						break;
				}
			}
		}

		p_tennisPlayer.allowUsingPowers = temp_powers.ToArray();
		p_tennisPlayer.allowUsingPowersDefence = temp_powersDefence.ToArray();
	}

	/// <summary>
	/// The in-match variant loads the prefab with no suffix, while the Home, Selection and Result
	/// variants append their context name.
	/// </summary>
	public static Avatar CreateAvatarPrefab_Play(Gender p_gender) {
		return CreateAvatarPrefab(p_gender, string.Empty );
	}

	public static Avatar CreateAvatarPrefab_Home(Gender p_gender) {
		return CreateAvatarPrefab(p_gender, "home");
	}

	public static Avatar CreateAvatarPrefab_Selection(Gender p_gender) {
		return CreateAvatarPrefab(p_gender, "selection");
	}

	public static Avatar CreateAvatarPrefab_Result(Gender p_gender) {
		return CreateAvatarPrefab(p_gender, "result");
	}

	static Avatar CreateAvatarPrefab(Gender p_gender, string p_type) {
		return CreateAvatarPrefab(p_gender.ToString(), p_type);
	}

	/// <summary>
	/// Joins the gender, "Character" and, when a type is given, "_" plus the type; for example
	/// Female and home give FemaleCharacter_home. The prefab is loaded from characters/ with the
	/// tennis argument. A missing prefab logs an error and returns null; otherwise the prefab is
	/// cloned and the clone's Avatar component is returned.
	/// </summary>
	static Avatar CreateAvatarPrefab(string p_gender, string p_type) {
		string characterName = p_gender + "Character" + ((!string.IsNullOrEmpty(p_type)) ? "_" + p_type : string.Empty);
		GameObject prefab = AssetManager.LoadCharacterPrefab<GameObject>("characters/", characterName, "tennis");
		if (prefab == null) {
			Debug.LogError("Didn't found character prefab " + "characters/" + characterName);
			return null;
		}

		GameObject clone = Object.Instantiate(prefab);
		return clone.GetComponent<Avatar>();
	}
}
