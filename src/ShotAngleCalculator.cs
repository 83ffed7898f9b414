using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Gives the launch angle that carries the ball from one point to another, read from angle tables
/// measured with the AngleFinderMachine, one table per launch height. A table's data is
/// "fromZ,toZ,sideDistance,angle" entries joined by ';', the first three rounded to whole metres.
/// </summary>
public class ShotAngleCalculator : MonoBehaviour
{
	[SerializeField] private ShotAngleSettingData[] settingsData = new ShotAngleSettingData[0];
	/// <summary>
	/// The angle used for a shot no table holds.
	/// </summary>
	[SerializeField] private float defaultAngle = 10f;

	private List<ShotAngleSetting> settings;

	/// <summary>
	/// Looks the shot up in the table whose height is nearest p_from's.
	/// </summary>
	public float GetOptimumAngle(Vector3 p_from, Vector3 p_to)
	{
		if (settings == null)
			LoadSettings();

		ShotAngleSetting l_setting = null;
		foreach (ShotAngleSetting l_candidate in settings)
		{
			if (l_setting == null || Mathf.Abs(l_candidate.height - p_from.y) < Mathf.Abs(l_setting.height - p_from.y))
				l_setting = l_candidate;
		}

		Dictionary<float, Dictionary<float, float>> l_byTo;
		Dictionary<float, float> l_bySide;
		float l_angle;
		if (l_setting != null
			&& l_setting.shotAngles.TryGetValue(Key(p_from.z), out l_byTo)
			&& l_byTo.TryGetValue(Key(p_to.z), out l_bySide)
			&& l_bySide.TryGetValue(Key(Mathf.Abs(p_to.x - p_from.x)), out l_angle))
			return l_angle;

		return defaultAngle;
	}

	/// <summary>
	/// Table keys are whole metres, so lookups and tables round the same way.
	/// </summary>
	public static float Key(float p_value)
	{
		return Mathf.Round(p_value);
	}

	/// <summary>
	/// One table entry as written in the data.
	/// </summary>
	public static string Entry(Vector3 p_from, Vector3 p_to, float p_angle)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Key(p_from.z), Key(p_to.z), Key(Mathf.Abs(p_to.x - p_from.x)), p_angle);
	}

	private void LoadSettings()
	{
		settings = new List<ShotAngleSetting>();
		foreach (ShotAngleSettingData l_data in settingsData)
		{
			ShotAngleSetting l_setting = new ShotAngleSetting();
			l_setting.height = l_data.height;
			l_setting.shotAngles = new Dictionary<float, Dictionary<float, Dictionary<float, float>>>();

			foreach (string l_entry in l_data.data.Split(new char[] {';'}, System.StringSplitOptions.RemoveEmptyEntries))
			{
				string[] l_values = l_entry.Split(',');
				if (l_values.Length < 4)
					continue;

				float l_from = Key(float.Parse(l_values[0], CultureInfo.InvariantCulture));
				float l_to = Key(float.Parse(l_values[1], CultureInfo.InvariantCulture));
				if (!l_setting.shotAngles.ContainsKey(l_from))
					l_setting.shotAngles[l_from] = new Dictionary<float, Dictionary<float, float>>();
				if (!l_setting.shotAngles[l_from].ContainsKey(l_to))
					l_setting.shotAngles[l_from][l_to] = new Dictionary<float, float>();
				l_setting.shotAngles[l_from][l_to][Key(float.Parse(l_values[2], CultureInfo.InvariantCulture))] = float.Parse(l_values[3], CultureInfo.InvariantCulture);
			}

			settings.Add(l_setting);
		}
	}
}
