/// <summary>
/// Gives each of the seven abilities a fixed number, 0 to 6.
/// </summary>
public enum AbilityEnum
{
	Airstrike = 0,
	Area = 1,
	Fence = 2,
	Finance = 3,
	Laser = 4,
	Mine = 5,
	Seeker = 6,
}
