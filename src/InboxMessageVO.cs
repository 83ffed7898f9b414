/*
 * Holds one inbox message and converts it to and from the pipe-separated string
 * id|fromId|item|messageId. Setting the message id derives its type and display text.
 */
using UnityEngine;

public class InboxMessageVO
{
	public string id;
	public string fromId;
	public string type;
	public string messageId;
	public string message;
	public string item;
	
	/// <summary>
	/// A null or empty string skips Load and leaves every field unset.
	/// </summary>
	public InboxMessageVO(string p_data)
	{
		if (p_data != null && p_data != string.Empty) {
			Load(p_data);
		}
	}
	
	public InboxMessageVO (string p_id, string p_fromId, string p_messageId, string p_item)
	{
		id = p_id;
		fromId = p_fromId;
		item = p_item;
		
		SetMessageId(p_messageId);
	}
	
	/// <summary>
	/// Type and text come from MessageConfig. For "mresult", the part after the first underscore
	/// sets the flag: "x_1" passes true. Such an id must contain an underscore.
	/// </summary>
	public void SetMessageId(string p_messageId)
	{
		if (p_messageId == null || p_messageId == string.Empty) {
			return;
		}
		
		messageId = p_messageId;
		
		type = MessageConfig.GetMessageType(messageId);
	
		if (type == "minit") {
			message = MessageConfig.GetMatchInitMessage(messageId, item);
		}  else if (type == "mresult") {
			string l_result = messageId.Split(new char[]{'_'})[1];
			message = MessageConfig.GetMatchResultMessage(item, l_result == "1");
		} else {
			message = MessageConfig.GetFullMessage(messageId);
		}
	}
	
	public string Save()
	{
		return id+"|"+fromId+"|"+item+"|"+messageId;
	}
	
	/// <summary>
	/// Expects at least four fields. item is assigned before SetMessageId because the message text
	/// uses it.
	/// </summary>
	public void Load(string p_data)
	{
		string[] l_data = p_data.Split(new char[]{'|'});
		
		id = l_data[0];
		fromId = l_data[1];
		item = l_data[2];
		
		SetMessageId(l_data[3]);
	}
}
