namespace com.weldezo.server
{
	using UnityEngine;
	
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	/// <summary>
	/// One request to the game server: the fields of p_data are posted as a form to the url. The
	/// action is the "a" field.
	/// </summary>
	public class ServerRequest
	{
		public string url {get; private set;}
		public Hashtable data {get; private set;}
		public string action {get; private set;}
		
		public ServerRequest(string p_url, Hashtable p_data)
		{
			this.url = p_url;
			this.data = (p_data != null) ? p_data : new Hashtable();
			this.action = this.data.ContainsKey("a") ? Convert.ToString(this.data["a"]) : null;
		}
		
		/// <summary>
		/// The url with the fields as a query string, keys sorted, e.g. "http://host/game?a=getTime&amp;ct=1".
		/// </summary>
		public override string ToString()
		{
			if (data == null)
			{
				return url;
			}
			List<string> pairs = new List<string>();
			foreach (string key in GetSortedKeys())
			{
				pairs.Add(key + "=" + Convert.ToString(data[key]));
			}
			return url + "?" + string.Join("&", pairs.ToArray());
		}
		
		/// <summary>
		/// Starts the POST of every field with a non-null value, as text.
		/// </summary>
		public WWW ToRequest()
		{
			WWWForm form = new WWWForm();
			foreach (string key in GetSortedKeys())
			{
				if (data[key] != null)
				{
					form.AddField(key, Convert.ToString(data[key]));
				}
			}
			return new WWW(url, form);
		}
		
		public void Dispose()
		{
			data = null;
		}
		
		private List<string> GetSortedKeys()
		{
			List<string> keys = new List<string>();
			foreach (object key in data.Keys)
			{
				keys.Add(Convert.ToString(key));
			}
			keys.Sort(StringComparer.Ordinal);
			return keys;
		}
	}
}
