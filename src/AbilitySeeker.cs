/*
 * Seeker ability that, when used, gathers enemies within lockRadius whose movement type is in the
 * affected mask and launches every rocket at them. Targets are ordered with air units first, then
 * by highest health, and the rockets cycle through that list. With no target it plays the failure
 * sound and ends targeting without spending a use.
 */
using UnityEngine;
using System.Linq;
using BE;

public class AbilitySeeker : AbilityBase
{
	public BEBulletInterface[] rockets;
	public float damage;
	public float lockRadius;
	public Transform mark;
    [EnumFlags]
	[SerializeField]
	public MovTypeMask affected;
	public AudioClip failed;

	void Start()
	{
		if (mark)
		{
			// The mark is scaled to the lock diameter.
			mark.localScale = Vector3.one * lockRadius * 2;
		}
	}

	public override void Use()
	{
		var cols = Physics.OverlapSphere(transform.position, lockRadius);
		var permissibleTargets = cols.Where(x => x.tag == "Enemy").Select(x => x.gameObject.GetComponent<BE.BEEnemy>()).Where(x => affected.IsIn(x.eMovType)).OrderByDescending(x => x.eMovType == MovType.Air).ThenByDescending(x => x.GetComponent<BE.BEHealth>().health).ToArray();
		
		if (permissibleTargets.Length > 0)
		{
			
			int j = 0;
			for (int i = 0; i < rockets.Length; i++)
			{
				var b = rockets[i];
				// Example: five rockets and two targets hit targets 0, 1, 0, 1, 0.
				if (j >= permissibleTargets.Length) j = 0;
				b.Init(null, permissibleTargets[j].transform, b.transform, permissibleTargets[j].transform.position, damage);
				b.transform.parent = null; 
				
				
				j++;
			}
			base.Use();
			// base.Use only removes the component, so the object itself is destroyed here.
			Destroy(gameObject);
		}
		else
		{
			if (failed != null)
				BEAudioManager.SoundPlay(failed);
			AbilityManager.Instance.StopUseAbility();
            Destroy(gameObject);
        }
	}
}
