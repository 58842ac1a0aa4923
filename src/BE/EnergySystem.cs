public class EnergySystem
{
	public static int Energy;
}
