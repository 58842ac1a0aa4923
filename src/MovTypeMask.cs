// One bit for each BE.MovType value: bit n is MovType n.
[System.Flags]
public enum MovTypeMask
{
	Ground = 1,
	Air = 2,
	Both = 4,
	Submarine = 8,
}
