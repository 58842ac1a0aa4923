/*
 * Singleton that sets up the in-game ability bar and tracks which ability is being targeted. Start
 * picks the forced ability set or the player's selected one, enables at most three buttons for its
 * slots, configures each button from its slot and pre-pools the slot's ability prefab.
 * StartUseAbility hides the bar, shows the stop area and switches TimeMachine to its ability
 * state. UseAbility reloads the current button, and StopUseAbility restores the bar and the normal
 * state; after HideAll, both of these start and stop calls do nothing.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using BE;

public class AbilityManager : MonoBehaviour {
	public AbilityActionButton[] abilityButtons;
	public GameObject abilitysObject;
	public GameObject stopTargetArea;
    public Text infoText;
	AbilitySet set;
	public bool hideAll;

    public static AbilityManager Instance { get; private set; }
    public AbilityActionButton CurrentAbility { get; set; }
    /// <summary>
    /// Rect.zero marks the rectangle as not yet computed; it is built on first access and then
    /// cached.
    /// </summary>
    Rect stopRect = Rect.zero;
    public Rect StopTargetAreaRect
    {
        get
        {
            if (stopRect == Rect.zero)
            {
                Vector3[] corners = new Vector3[4];
                (stopTargetArea.transform as RectTransform).GetWorldCorners(corners);
                // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so
                // corners 0 and 2 span the rectangle.
                stopRect = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
            }
            return stopRect;
        }
    }

    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () {

        if (SceneGame.instance.forcedAbilitySet != null)
        {
            set = SceneGame.instance.forcedAbilitySet;
        }
        else
        {
            set = TDDatabase.instance.AbilitySets.Find(abilitySet => abilitySet.id == PlayerInfo.Instance.GetAbilitySetSelected);
        }
        // The bar and time state are reset before the buttons are configured.
        StopUseAbility();
		foreach (var ab in abilityButtons){
			ab.gameObject.SwitchActive(false);
		}
		
		int abilitySlotsAvailable = SceneGame.instance.abilitySlotsAvailable;

		// A mode above zero grants one extra slot, and the total is capped at three; e.g. 3
		// available slots in mode 1 gives 4, capped to 3.
		if (PlayerInfo.Instance.Mode > 0) abilitySlotsAvailable++;
		abilitySlotsAvailable = Mathf.Min(abilitySlotsAvailable, 3);

		// Buttons are filled in slot order until the set's slots or the available count run out,
		// so abilityButtons needs at least that many entries.
		for (int i = 0; i < set.slots.Length && i < abilitySlotsAvailable; i++){
			var currentButton = abilityButtons[i];
			currentButton.gameObject.SwitchActive(true);

			currentButton.targetAreaPrefab = set.slots[i].ability;
			currentButton.icon.sprite = set.slots[i].ability.icon;
			currentButton.Init(set.slots[i].limit, set.slots[i].cooldown);
			currentButton.UpdateCount();
			
            // One pooled instance is created per ability so the button's Spawn can reuse it.
            BEObjectPool.CreatePool(set.slots[i].ability.gameObject, 1);
		}
	}

    public void StartUseAbility(AbilityActionButton ability)
    {
		if (hideAll) return;
        abilitysObject.SetActive(false);
        stopTargetArea.SetActive(true);
        infoText.text = ability.targetAreaPrefab.getLocalizedDesc();
        CurrentAbility = ability;
        TimeMachine.Instance.SetEvent(TimeMachine.EventState.ability);
    }

    public void UseAbility()
    {
        MissionEvents.instance.setEventDone("UseAbility");
        // CurrentAbility must be one of the buttons; First throws when none matches, including
        // when it is null.
        abilityButtons.First(x => x == CurrentAbility).StartReloading();
        StopUseAbility();
    }

    public void StopUseAbility()
    {
		if (hideAll) return;
        CurrentAbility = null;
        abilitysObject.SetActive(true);
        
        stopTargetArea.SetActive(false);
        TimeMachine.Instance.SetEvent(TimeMachine.EventState.normal);
    }
	
	public void HideAll()
	{
		hideAll = true;
		abilitysObject.SetActive(false);
		
		stopTargetArea.SetActive(false);
	}

    private void UpdateCounts()
    {
        foreach (var ab in abilityButtons)
        {
            ab.UpdateCount();
        }
    }
}
