/*
 * Maps short message ids such as "invite_2" to display text from ContentDictionary and picks
 * random messages per category. An id's text before its first underscore is its type, matching the
 * MESSAGE_TYPE constants. Random picks are equally likely across the four entries of a category.
 * Match init and match result texts have the opponent's name put in place of "{1}".
 */
using System;
using System.Collections.Generic;

public class MessageConfig {

	/**
	 * Message type
	 */
	public const string MESSAGE_TYPE_INVITE = "invite";
	public const string MESSAGE_TYPE_GIFT = "gift";
	public const string MESSAGE_TYPE_TAUNT = "taunt";
	public const string MESSAGE_TYPE_BEG = "beg";
	/// <summary>
	/// Match init ids start with "minit", so GetMessageType("minit_2") returns this value, and
	/// GetMatchInitMessage treats it as a request for a random init message.
	/// </summary>
	public const string MESSAGE_TYPE_MATCH_INIT = "minit";
	public const string MESSAGE_TYPE_MATCH_RESULT = "mresult";

	/**
	 * Invite
	 */
	public const string MESSAGE_INVITE_1 = "invite_1";
	public const string MESSAGE_INVITE_2 = "invite_2";
	public const string MESSAGE_INVITE_3 = "invite_3";
	public const string MESSAGE_INVITE_4 = "invite_4";

	/**
	 * Gift
	 */
	public const string MESSAGE_GIFT_1 = "gift_1";
	public const string MESSAGE_GIFT_2 = "gift_2";
	public const string MESSAGE_GIFT_3 = "gift_3";
	public const string MESSAGE_GIFT_4 = "gift_4";

	/**
	 * Taunt
	 */
	public const string MESSAGE_TAUNT_1 = "taunt_1";
	public const string MESSAGE_TAUNT_2 = "taunt_2";
	public const string MESSAGE_TAUNT_3 = "taunt_3";
	public const string MESSAGE_TAUNT_4 = "taunt_4";
	
	/**
	 * Beg
	 */
	public const string MESSAGE_BEG_1 = "beg_1";
	public const string MESSAGE_BEG_2 = "beg_2";
	public const string MESSAGE_BEG_3 = "beg_3";
	public const string MESSAGE_BEG_4 = "beg_4";

	/**
	 * Match Init
	 */
	public const string MESSAGE_MATCH_INIT_1 = "minit_1";
	public const string MESSAGE_MATCH_INIT_2 = "minit_2";
	public const string MESSAGE_MATCH_INIT_3 = "minit_3";
	public const string MESSAGE_MATCH_INIT_4 = "minit_4";

	/**
	 * All messages
	 */
	public static string[] MESSAGES_INVITE_IDS = { MESSAGE_INVITE_1, MESSAGE_INVITE_2, MESSAGE_INVITE_3, MESSAGE_INVITE_4 };
	public static string[] MESSAGES_GIFT_IDS = { MESSAGE_GIFT_1, MESSAGE_GIFT_2, MESSAGE_GIFT_3, MESSAGE_GIFT_4 };
	public static string[] MESSAGES_TAUNT_IDS = { MESSAGE_TAUNT_1, MESSAGE_TAUNT_2, MESSAGE_TAUNT_3, MESSAGE_TAUNT_4 };
	public static string[] MESSAGES_BEG_IDS = { MESSAGE_BEG_1, MESSAGE_BEG_2, MESSAGE_BEG_3, MESSAGE_BEG_4 };
	public static string[] MESSAGES_MATCH_INIT_IDS = { MESSAGE_MATCH_INIT_1, MESSAGE_MATCH_INIT_2, MESSAGE_MATCH_INIT_3, MESSAGE_MATCH_INIT_4 };

	/// <summary>
	/// Values are read from ContentDictionary when this class's static fields are initialised; both
	/// GetFullMessage and GetMatchInitMessage look ids up here.
	/// </summary>
	private static Dictionary<string, string> MESSAGES = new Dictionary<string, string>()
	{
		{ MESSAGE_INVITE_1,		ContentDictionary.MESSAGE_INVITE_1 },
		{ MESSAGE_INVITE_2,		ContentDictionary.MESSAGE_INVITE_2 },
		{ MESSAGE_INVITE_3,		ContentDictionary.MESSAGE_INVITE_3 },
		{ MESSAGE_INVITE_4,		ContentDictionary.MESSAGE_INVITE_4 },
		{ MESSAGE_GIFT_1,		ContentDictionary.MESSAGE_GIFT_1 },
		{ MESSAGE_GIFT_2,		ContentDictionary.MESSAGE_GIFT_2 },
		{ MESSAGE_GIFT_3,		ContentDictionary.MESSAGE_GIFT_3 },
		{ MESSAGE_GIFT_4,		ContentDictionary.MESSAGE_GIFT_4 },
		{ MESSAGE_TAUNT_1,		ContentDictionary.MESSAGE_TAUNT_1 },
		{ MESSAGE_TAUNT_2,		ContentDictionary.MESSAGE_TAUNT_2 },
		{ MESSAGE_TAUNT_3,		ContentDictionary.MESSAGE_TAUNT_3 },
		{ MESSAGE_TAUNT_4,		ContentDictionary.MESSAGE_TAUNT_4 },
		{ MESSAGE_BEG_1,		ContentDictionary.MESSAGE_BEG_1},
		{ MESSAGE_BEG_2,		ContentDictionary.MESSAGE_BEG_2 },
		{ MESSAGE_BEG_3,		ContentDictionary.MESSAGE_BEG_3 },
		{ MESSAGE_BEG_4,		ContentDictionary.MESSAGE_BEG_4 },
		{ MESSAGE_MATCH_INIT_1,	ContentDictionary.MESSAGE_MATCH_INIT_1 },
		{ MESSAGE_MATCH_INIT_2,	ContentDictionary.MESSAGE_MATCH_INIT_2 },
		{ MESSAGE_MATCH_INIT_3,	ContentDictionary.MESSAGE_MATCH_INIT_3 },
		{ MESSAGE_MATCH_INIT_4,	ContentDictionary.MESSAGE_MATCH_INIT_4 }
	};

	/// <summary>
	/// "taunt_4" gives "taunt"; an id with no underscore comes back whole, and a null id throws
	/// NullReferenceException.
	/// </summary>
	public static string GetMessageType(string p_messageId)
	{
		return p_messageId.Split ('_')[0];
	}

	public static string RandomInviteMessages()
	{
		return RandomMessages(MESSAGES_INVITE_IDS);
	}
	
	public static string RandomGiftMessages()
	{
		return RandomMessages(MESSAGES_GIFT_IDS);
	}
	
	public static string RandomBegMessages()
	{
		return RandomMessages(MESSAGES_BEG_IDS);
	}
	
	public static string RandomTauntMessages()
	{
		return RandomMessages(MESSAGES_TAUNT_IDS);
	}
	
	public static string RandomMatchInitMessages()
	{
		return RandomMessages(MESSAGES_MATCH_INIT_IDS);
	}

	// PRIVATE METHODS
	private static string RandomMessages(string[] p_messages)
	{
		// The int overload of Range excludes its maximum, so a four-item array yields an index
		// from 0 to 3.
		return p_messages [UnityEngine.Random.Range (0, p_messages.Length)];
	}

	public static string GetFullMessage(string p_messageId)
	{
		// Ids missing from the table come back unchanged, so other text passes through as its own
		// message; a null id throws ArgumentNullException.
		if( !MESSAGES.ContainsKey(p_messageId))
			return p_messageId;
		
		return MESSAGES [p_messageId];
	}
	
	public static string GetMatchInitMessage(string p_messageId, string p_opponentName)
	{
		if (p_messageId == MESSAGE_TYPE_MATCH_INIT)
			p_messageId = RandomMatchInitMessages ();

		// Unlike GetFullMessage, an id missing from the table throws KeyNotFoundException here.
		string message = MESSAGES [p_messageId];
		// Every "{1}" in the text is replaced, not just the first.
		message = message.Replace ("{1}", p_opponentName);
		return message;
	}
	
	public static string GetMatchResultMessage(string p_opponentName, bool p_playerWin)
	{
		string message;
		if (p_playerWin) 
		{
			// Win and lose texts are taken straight from ContentDictionary rather than through
			// ids, so this returns finished text with a fresh four-entry array built on each call.
			message = RandomMessages(new string[] { 
								ContentDictionary.MESSAGE_MATCH_RESULT_WIN_1,
		                        ContentDictionary.MESSAGE_MATCH_RESULT_WIN_2, 
		                        ContentDictionary.MESSAGE_MATCH_RESULT_WIN_3, 
		                        ContentDictionary.MESSAGE_MATCH_RESULT_WIN_4 });
		}
		else
		{
			message = RandomMessages(new string[] { 
								ContentDictionary.MESSAGE_MATCH_RESULT_LOSE_1,
		                        ContentDictionary.MESSAGE_MATCH_RESULT_LOSE_2, 
		                        ContentDictionary.MESSAGE_MATCH_RESULT_LOSE_3, 
		                        ContentDictionary.MESSAGE_MATCH_RESULT_LOSE_4 });
		}

		message = message.Replace ("{1}", p_opponentName);
		return message;
	}
}
