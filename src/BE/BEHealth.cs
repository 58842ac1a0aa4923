using UnityEngine;

namespace BE
{
	// Hit points of a unit: healthMax times HPScale when reset. The hit that takes them to 0 marks it
	// dead and sends DeadNotifier to its object; its owner then calls Dead when the death is done.
	// A health bar (prefHealthBar) follows the unit from Reset to Dead.
	public class BEHealth : MonoBehaviour
	{
		public float healthMax = 100;
		public float HPScale = 1;
		public float health;
		public bool dead;
		public string DeadNotifier;
		public TargetOrder categoty;
		public GameObject prefHealthBar;
		public Vector3 healthBarOffset = new Vector3(0, 3, 0);

		UIHealthBar healthBar;

		public void OnDamage(float amount, Vector3 fromDirection, DamageType damageType)
		{
			if (dead)
				return;

			health = Mathf.Max(0, health - amount);
			if (healthBar)
				healthBar.Health.value = health / (healthMax * HPScale);
			if (health <= 0)
			{
				dead = true;
				SendMessage(DeadNotifier);
			}
		}

		public void Dead()
		{
			dead = true;
			if (healthBar)
			{
				UIInGame.instance.RemoveHealthBar(healthBar);
				healthBar = null;
			}
		}

		public void Reset()
		{
			health = healthMax * HPScale;
			dead = false;
			if (prefHealthBar && !healthBar)
			{
				healthBar = UIInGame.instance.AddHealthBar(prefHealthBar, transform, healthBarOffset);
				healthBar.Underwater.gameObject.SetActive(getMoveType() == MovType.Submarine);
			}
			if (healthBar)
				healthBar.Health.value = 1;
		}

		public MovType getMoveType()
		{
			return GetComponent<BEEnemy>().eMovType;
		}
	}
}
