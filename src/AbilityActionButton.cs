/*
 * UI button for one ability slot that tracks remaining uses and a cooldown timer. AbilityManager
 * sets it up through Init and UpdateCount. OnClick or Action either spawns the ability's target
 * area for dragging or uses the ability at once, and AbilityManager calls StartReloading after a
 * use. StartReloading spends one use and, unless uses ran out, disables the button while Update
 * counts the cooldown down and shows the seconds left. A count of -1 means unlimited uses and is
 * never decremented.
 */
using UnityEngine;
using UnityEngine.UI;
using BE;

public class AbilityActionButton : MonoBehaviour {
    public AbilityEnum ability;
    private float cooldown;
    public Text countText;
    public Image icon;
    private float reloadingLeft;
    public bool reloading{get;set;}
    public AbilityBase targetAreaPrefab;
    private int usesLeft;
    public Button button;

    void Awake()
    {
        UpdateCount();
    }

    public void Init(int uses, float cooldown)
    {
        usesLeft = uses;
        this.cooldown = cooldown;
    }

    public void UpdateCount()
    {
        int c = GetCount();
        // The button is enabled when uses remain or the count is -1 (unlimited); a count of 0
        // disables it.
        button.interactable = c > 0 || c == -1;
        if (c != -1)
        {
            countText.text = "x" + c;
        }
        else
        {
            countText.text = "∞";
        }
        
    }

    public void Consume()
    {
        // Only positive counts are decremented, so -1 stays unlimited and 0 never goes negative.
        if (usesLeft > 0)
            usesLeft --;

    }

    public int GetCount()
    {
        return usesLeft;
    }

    public void OnClick()
    {
        if (targetAreaPrefab.immediateUse)
        {
            Action();
        }
    }

    public virtual void Action(){

        if (!button.interactable)
            return;
		
		if (GetCount() <= 0 && GetCount() != -1)
            return;

		// Use is blocked while the game is paused.
		if (Time.timeScale == 0)
            return;

        if (!targetAreaPrefab.immediateUse)
        {
            GameObject o = BEObjectPool.Spawn(targetAreaPrefab.gameObject);
            o.SetActive(true);
            AbilityManager.Instance.StartUseAbility(this);
        }
        else
        {
            AbilityManager.Instance.CurrentAbility = this;
            targetAreaPrefab.GetComponent<AbilityBase>().Use();
        }
    }

    public void StartReloading()
    {
        Consume();
        // With the last use spent, no cooldown starts and the button stays disabled; UpdateCount
        // then shows x0.
        if (usesLeft == 0)
        {
            button.interactable = false;
            UpdateCount();
            return;
        }

        reloadingLeft = cooldown;
        reloading = true;
        button.interactable = false;
    }

    void Update()
    {
        //Run time reloading animation
        if (reloading)
        {
            reloadingLeft -= Time.deltaTime;
            if (reloadingLeft <= 0)
            {
                reloadingLeft = 0;
                reloading = false;
                UpdateCount();
            }
            else
            {
                // Shows the remaining cooldown with one decimal, e.g. 2.36 seconds left shows 2.4.
                countText.text = string.Format ("  {0:0.0}  ", reloadingLeft); // циферка у плашки
            }
        }
    }
}
