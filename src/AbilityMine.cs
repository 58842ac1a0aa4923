/*
 * Mine ability whose Start scatters each child by up to 0.3 units, raises it by 0.25, starts a
 * looping up-and-down bob, and copies the damage values into any LandMine on it. Sub-mines get
 * both values scaled by submineMult, e.g. direct damage 100 × 0.3 gives 30.
 */
using UnityEngine;

public class AbilityMine : AbilityBase {

	const float offset = 0.3f;
	public float damageСoefficient = 0.2f;
	public float damageDirect;
	public float submineMult = 0.3f;
	public float moveSlowTime;
	public float moveSlowСoefficient;
	
	protected virtual void Start()
	{
		foreach (Transform child in transform)
		{
			child.localPosition = new Vector3(child.localPosition.x + Random.Range(-offset, offset), 0, child.localPosition.z + Random.Range(-offset, offset));
			child.localPosition += Vector3.up * 0.25f;
			LeanTween.moveLocalY(child.gameObject, -0.5f, 2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
			
			var lm = child.GetComponent<LandMine>();
			if (lm)
			{
				lm.damageDirect = damageDirect;
				lm.damageСoefficient = damageСoefficient;
				
				if (lm.isSubMine) 
				{
					lm.damageDirect *= submineMult;
					lm.damageСoefficient *= submineMult;
				}
				
			}
			
		}
	}
}
