// All parts of an avatar where a component may be attached
// Order is important to retain the backwards compatibility
// Lint:ignore
public enum AvatarParts
{
	Face = -1,
	Hair = 0,
	HeadAccessory = 1,
	FaceAccessory = 2,
	Shirts = 3,
	ArmAccessory = 4,
	Pants = 5,
	LegAccessory = 6,
	Shoes = 7,
	Racket = 8,
	Ball = 9,
	
	Body = 10,
	Costume = 11,
	FacialHair = 12,
	
	/// <summary>
	/// MAX is 13, a count of Hair through FacialHair; Face at -1 falls outside it.
	/// </summary>
	MAX
}
