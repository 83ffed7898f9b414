/// <summary>
/// Three launch kinds numbered zero to two, with Normal as the default.
/// </summary>
public enum TrainingBallLaunchType
{
	Normal,
	HalfVolley,
	Volley
}
