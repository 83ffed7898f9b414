/*
 * Holds one Facebook user's profile, per-level scores and the day numbers of their last gift, beg,
 * taunt and invite. The constructor and UpdateInfo both build the display name from first and last
 * name. UpdateInfo copies another parsed record in, but it only ever raises playsGame. Save and
 * Load round-trip the four day counters as a pipe-separated string. Picture loading is handed to
 * the FacebookWrapper singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.weldezo.facebook
{
	public class FacebookUser
	{
		public string name					{get; private set;}
		
		public string firstName				{get; private set;}
		public string lastName				{get; private set;}
		
		public string id					{get; private set;}
		public string currentLevelId;
		/// <summary>
		/// Starts at -1. Because UpdateInfo keeps the larger value, a user once marked 1 is not
		/// lowered by a later update carrying 0.
		/// </summary>
		public int playsGame				= -1;
		public string gender;
		public Texture2D picture;
		public string photoUrl				{get; private set;}
		public string[] supportedPlatforms	{get; private set;}
		
		public string tagCode;
		public int lastGiftedDay, lastBeggedDay, lastTauntedDay, lastInvitedDay;
		
		public bool isFriend, isInvitableUser;
		
		private Dictionary<string, float> _scoreHash;
		
		public FacebookUser(	string p_id, string p_firstName,
								string p_lastName = null, string p_photoUrl = null, string p_gender = null,
								string[] p_supportedPlatforms = null, int p_playsGame = -1)
		{
			id					= p_id;
			firstName			= p_firstName;
			lastName			= p_lastName;
			photoUrl			= p_photoUrl;
			gender				= p_gender;
			supportedPlatforms 	= p_supportedPlatforms;
			playsGame			= p_playsGame;
			
			name = firstName;
			if (lastName != null && lastName.Length > 0)
			{
				name += " " + lastName;
			}
			
			_scoreHash = new Dictionary<string, float>();
		}
		
		public void UpdateInfo(FacebookUser p_user)
		{
			firstName	= p_user.firstName;
			lastName	= p_user.lastName;
			photoUrl	= p_user.photoUrl;
			gender		= p_user.gender;
			isInvitableUser = p_user.isInvitableUser;
			isFriend	= p_user.isFriend;
			supportedPlatforms = p_user.supportedPlatforms;
			
			name = firstName;
			if (lastName != null && lastName.Length > 0)
			{
				name += " " + lastName;
			}
			
			if (p_user.playsGame > playsGame) playsGame = p_user.playsGame;
		}

		public bool Supports(string[] p_platforms)
		{
			// An empty filter matches any user.
			if (p_platforms.Length == 0)
			{
				return true;
			}
			
			bool isMatched = false;
			if (supportedPlatforms != null)
			{
				// Walks the requested platforms from last to first, upper-casing each, and stops
				// at the first one found; e.g. {"ios","android"} against {"ANDROID"} matches on
				// the first check. A null supportedPlatforms never matches.
				int i = p_platforms.Length;
				while (!isMatched && --i >= 0)
				{
					isMatched = Array.IndexOf(supportedPlatforms, p_platforms[i].ToUpper()) > -1;
				}
			}
			
			return isMatched;
		}
		
		#region Score
		
		/// <summary>
		/// Levels with no stored score read as 0.
		/// </summary>
		public float GetScore(string p_levelId)
		{
			float returnValue = 0;
			if (_scoreHash.ContainsKey(p_levelId))
			{
				returnValue = _scoreHash[p_levelId];
			}
			return returnValue;
		}
		
		public void SetScore(string p_levelId, float p_value)
		{
			_scoreHash[p_levelId] = p_value;
		}
		
		#endregion
		
		public string toString()
		{
			return name + " (" + id + ") - " + supportedPlatforms;
		}
		
		public void GetPicture(Action<string, bool, Texture2D> p_onLoadPictureComplete)
		{
			FacebookWrapper.Instance.GetUserPicture(this, p_onLoadPictureComplete);
		}

		/// <summary>
		/// Each of these checks passes only when the stored day is before p_today, so each action
		/// is allowed once per day number.
		/// </summary>
		public bool IsTauntable(int p_today)
		{
			return lastTauntedDay < p_today;
		}
		
		public bool IsInvitable(int p_today)
		{
			return lastInvitedDay < p_today;
		}
		
		public bool IsBeggable(int p_today)
		{
			return lastBeggedDay < p_today;
		}
		
		public bool IsGiftable(int p_today)
		{
			return lastGiftedDay < p_today;
		}
		
		#region Load & Save
		
		/// <summary>
		/// Writes gifted, begged, taunted and invited in that order; e.g. 5,3,0,7 gives "5|3|0|7",
		/// which Load reads back by position.
		/// </summary>
		public string Save()
		{
			string returnValue = string.Empty;
			returnValue += string.Empty	+ lastGiftedDay;
			returnValue += 		"|"		+ lastBeggedDay;
			returnValue += 		"|"		+ lastTauntedDay;
			returnValue += 		"|"		+ lastInvitedDay;
			return returnValue;
		}
		
		public void Load(string p_data)
		{
			// Null or empty data leaves the counters as they are.
			if (p_data == null || p_data.Length == 0) return;
			
			string[] cols = p_data.Split(new char[]{'|'});
			lastGiftedDay	= int.Parse(cols[0]);
			lastBeggedDay	= int.Parse(cols[1]);
			lastTauntedDay	= int.Parse(cols[2]);
			lastInvitedDay	= int.Parse(cols[3]);
		}
		
		#endregion
	}
}
