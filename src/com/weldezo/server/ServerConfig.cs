namespace com.weldezo.server
{
	using System.Collections;
	
	/// <summary>
	/// Expected response fields per action. Keys are the action name followed by "input" or
	/// "output", values are string arrays of field names, e.g. FIELDS["getProfileoutput"] =
	/// { "uid", "prof" }. ServerConnection.Initialise fills it.
	/// </summary>
	public class ServerConfig
	{
		public static Hashtable FIELDS = new Hashtable();
	}
}
