/*
 * Mine marker that holds the damage values AbilityMine assigns at start, and whether it is a
 * sub-mine.
 */
using UnityEngine;


public class LandMine : MonoBehaviour {

    public bool isSubMine = false;

    public float damageСoefficient { get; set; }
    public float damageDirect { get; set; }
}
