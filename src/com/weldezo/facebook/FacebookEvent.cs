/*
 * Eight event kinds numbered zero to seven, starting with INIT.
 */
namespace com.weldezo.facebook
{
	public enum FacebookEvent
	{
		INIT,
		LOGIN,
		MY_INFO,
		FRIEND_LIST,
		INVITE_LIST,
		TAG_LIST,
		SEND_REQUEST,
		SEND_STORY
	}
}
