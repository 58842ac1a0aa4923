/*
 * Data for one purchasable ability set: its experience requirement, price kind and amount, and the
 * ability slots it fills.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AbilitySet : MonoBehaviour {
    public int id;
    public string setname;
    public int expRequired;
    public enum PriceType {soft, hard, iap}
    public PriceType priceType;
    public ObscuredInt price;
    public string iapId;
    public AbilitySlot[] slots;

    [System.Serializable]
    public class AbilitySlot {
        public AbilityBase ability;
        public float cooldown = 5f;
        /// <summary>
        /// A limit of -1 means unlimited uses, which AbilityActionButton shows as ∞.
        /// </summary>
        public int limit = -1;
    }

    public string GetLocilizedName()
    {
        return I2.Loc.ScriptLocalization.Get("Ability/SET_" + setname);
    }
}
