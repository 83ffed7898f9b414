namespace com.weldezo.server
{
	using System;
	using System.Collections;
	
	/// <summary>
	/// The answer to a ServerRequest. A server reply is a JSON object holding "input" (the fields
	/// the server read) and "output" (its results). It is an error when the reply has a true or
	/// non-empty "error" field, or no output object; the text of "message" (or of "error") becomes
	/// errorMessage.
	/// </summary>
	public class ServerResponse
	{
		public bool error;
		public bool wwwError;
		public string errorMessage;
		public string action;
		public ServerRequest request;
		public Hashtable input;
		public Hashtable output;
		
		public ServerResponse(bool p_error, string p_message)
		{
			this.error = p_error;
			this.errorMessage = p_message;
		}
		
		public ServerResponse(Hashtable p_json)
		{
			this.input = p_json["input"] as Hashtable;
			this.output = p_json["output"] as Hashtable;
			
			object errorValue = p_json["error"];
			this.error = IsSet(errorValue) || this.output == null;
			if (this.error)
			{
				string message = p_json["message"] as string;
				if (message == null && errorValue != null && !(errorValue is bool))
				{
					message = Convert.ToString(errorValue);
				}
				this.errorMessage = (message != null) ? message : "Error: JSON response from server has no output.";
			}
		}
		
		public void Dispose()
		{
			request = null;
			input = null;
			output = null;
		}
		
		/// <summary>
		/// A copy that outlives Dispose: input and output are copied into new tables (nested values
		/// are shared).
		/// </summary>
		public ServerResponse Clone()
		{
			ServerResponse copy = new ServerResponse(this.error, this.errorMessage);
			copy.wwwError = this.wwwError;
			copy.action = this.action;
			copy.request = this.request;
			copy.input = (this.input != null) ? new Hashtable(this.input) : null;
			copy.output = (this.output != null) ? new Hashtable(this.output) : null;
			return copy;
		}
		
		/// <summary>
		/// Reads a number or numeric text from output. Missing keys and values that are not numbers
		/// give p_default.
		/// </summary>
		public int GetOutputInt(string p_key, int p_default)
		{
			if (output == null || output[p_key] == null)
			{
				return p_default;
			}
			object value = output[p_key];
			if (value is string)
			{
				int result;
				return int.TryParse((string)value, out result) ? result : p_default;
			}
			try
			{
				return Convert.ToInt32(value);
			}
			catch (Exception)
			{
				return p_default;
			}
		}
		
		public string GetOutputString(string p_key, string p_default)
		{
			if (output == null || output[p_key] == null)
			{
				return p_default;
			}
			return Convert.ToString(output[p_key]);
		}
		
		/// <summary>
		/// False for null, false, 0 and empty text; true for anything else.
		/// </summary>
		private static bool IsSet(object p_value)
		{
			if (p_value == null)
			{
				return false;
			}
			if (p_value is bool)
			{
				return (bool)p_value;
			}
			if (p_value is string)
			{
				return ((string)p_value).Length > 0;
			}
			try
			{
				return Convert.ToDouble(p_value) != 0;
			}
			catch (Exception)
			{
				return true;
			}
		}
	}
}
