/*
 * Base for objects that carry unit effects, setting itself as the owner of each effect at Start.
 */
using UnityEngine;

public class EffectSource : MonoBehaviour {
	public BE.BEEnemy.UnitEffect[] effects;
	// Use this for initialization
	protected virtual void Start () {
		foreach (var e in effects) e.owner = gameObject;
	}
}
