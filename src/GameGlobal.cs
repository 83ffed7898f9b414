/// <summary>
/// Process-wide static state shared across scenes.
/// </summary>
public class GameGlobal
{
    //Custom Member Variables
    public static bool training = false;

    /// <summary>
    /// Stays null until something assigns it.
    /// </summary>
    public static TennisBallMachine trainingBallMachine = null;
}
