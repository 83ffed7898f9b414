/*
 * Defines the string keys used in the Hashtable responses that the wrapper passes to
 * OnFacebookCallback for login, user, friends, request and story results.
 */
namespace com.weldezo.facebook
{
	/// <summary>
	/// Facebook response parameters.
	/// </summary>
	public class FacebookResponseParams
	{
		public const string ERROR			= "error";
		public const string IS_LOGGED_IN	= "isLoggedIn";
		public const string USER			= "user";
		public const string USER_ID			= "userId";
		public const string FRIENDS			= "friends";
		public const string CANCEL			= "cancel";
		public const string STORY_ID		= "storyId";
	}
}
