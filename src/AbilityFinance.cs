/*
 * Instant ability that reports its use to AbilityManager and then adds lifeCount lives and
 * goldCount gold; zero or negative amounts are skipped.
 */
using UnityEngine;
using BE;

public class AbilityFinance : AbilityBase {
	public int lifeCount = 1;
	public int goldCount = 1;
    public override void Use()
    {
        if (activeSound != null)
            BEAudioManager.SoundPlay(activeSound);

        AbilityManager.Instance.UseAbility();

        if (lifeCount > 0)
        {
            SceneGame.Life.ChangeDelta(lifeCount);
        }
        if (goldCount > 0)
        {
            SceneGame.Gold.ChangeDelta(goldCount);
        }
    }
}
