/*
 * Holds a player's tactic, style, toughness and a list of data strings, and converts them to one
 * comma-separated line and back. Save writes four fields and Load expects the same four in the
 * same order.
 */
using UnityEngine;

[System.Serializable]
public class PlayerPlayingStyle {

	public PlayTactic tactic = PlayTactic.AllCourt;
	public PlayStyle style = PlayStyle.Defensive;
	/// <summary>
	/// 100% is 1 value
	/// </summary>
	public float toughness = 1f;
	public string[] data;

	/// <summary>
	/// Save data to string
	/// string[0][1][2] - tactic, style and tough
	/// string[3] - data
	/// </summary>
	public string Save(){
		string str = string.Empty;
		str += System.Enum.GetName(typeof(PlayTactic), tactic) + ",";
		str += System.Enum.GetName(typeof(PlayStyle), style) + ",";
		// Invariant culture keeps the decimal point a '.', so a culture that writes ',' would not
		// split toughness across two fields.
		str += toughness.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
		if (data != null){
			str += string.Join(";", data);
		}
		return str;
	}

	/// <summary>
	/// First loaded
	/// </summary>
	/// <param name="p_data">P_data.</param>
	public void Load( string p_data ){
		string[] arr = p_data.Split(',');
		tactic = (PlayTactic)System.Enum.Parse( typeof(PlayTactic), arr[0]);
		style = (PlayStyle)System.Enum.Parse( typeof(PlayStyle), arr[1]);
		toughness = float.Parse(arr[2], System.Globalization.CultureInfo.InvariantCulture);

		// Save always ends the third field with a comma, so a profile with no data still yields an
		// empty fourth field. For example, "AllCourt,Defensive,1," loads with data set to null.
		if( arr[3] == null  || arr[3] == string.Empty)
			data = null;
		else
			data = arr[3].Split(';');

	}

	/// <summary>
	/// loaded when last play ended and this is the player record
	/// </summary>
	/// <param name="p_data">P_data.</param>
	public void LoadPlayData( string p_data ){
		if (p_data == null || p_data.Length == 0)
			return;
		data = p_data.Split(';');
	}

	public PlayerPlayingStyle Clone(){
		PlayerPlayingStyle newPps = new PlayerPlayingStyle ();
		newPps.tactic = tactic;
		newPps.style = style;
		newPps.toughness = toughness;
		// The clone refers to the same data array as this instance.
		newPps.data = data;
		return newPps;
	}

	public string GetPlayerTaticName ()
	{
		switch (tactic) {
		case PlayTactic.Baseline:
			return "Baseline player";
		case PlayTactic.AttackNet:
			return "Net player";
		case PlayTactic.AllCourt:
			return "All Court player";
		case PlayTactic.CounterAttack:
			return "Counter Attacker";
		case PlayTactic.JunkBall:
			return "Junk Baller";
		default:
			return "Baseline player";
		}
	}
}
