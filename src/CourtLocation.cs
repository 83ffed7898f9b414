using UnityEngine;

public enum CourtLocation
{
    /// <summary>
    /// None is 0, so an unset CourtLocation field defaults to no bounce.
    /// </summary>
    None = 0,        // no bounce
    LeftAlley = 1,      // missed ad court doubles alley
    RightAlley = 2,     // missed deuce court doubles alley
    LeftServiceCourt = 3,      // missed ad court
    RightServiceCourt = 4,      // missed deuce court
    BackCourt = 5,            // deep but in bounds.
    OOB = 6            // out of bounds (no chance to intercept / checked like a let)
}
