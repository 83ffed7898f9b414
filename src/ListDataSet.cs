/// <summary>
/// Ordered stages from NotBegun to Complete, setting higher then lower levels before prefabs.
/// </summary>
public enum ListDataSet
{
	NotBegun,
	SettingHigherLevel,
	SettingLowerLevel,
	ReadyToSetPrefabs,
	SettingPrefabs,
	Complete
};
