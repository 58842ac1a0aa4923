using UnityEngine;

// The player's energy, kept in PlayerPrefs: a retry of a mission spends one.
public class EnergySystem
{
	public static int Energy { get { return PlayerPrefs.GetInt("Energy", 10); } set { PlayerPrefs.SetInt("Energy", value); PlayerPrefs.Save(); } }
}
