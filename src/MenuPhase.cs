/// <summary>
/// Menu steps from body part to category to part; None is -1 and Max counts three.
/// </summary>
public enum MenuPhase { None = -1, SelectBodyPart, SelectCategory, SelectPart, Max }
