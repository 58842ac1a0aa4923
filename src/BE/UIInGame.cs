/*
 * Keeps world-anchored health bars over their objects and shows or hides the in-game canvas.
 * AddHealthBar spawns a pooled bar and records its target and offset, and every frame Update moves
 * each active bar to its target's screen point. A RemoveHealthBar overload drops the record. F12
 * toggles the parent canvas between displays 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BE
{
/// <summary>
/// Links a world object and offset to the UI element that follows it; depth is set to 0 and not
/// read here.
/// </summary>
public class DepthUI
{
    public Transform trObject;
    public Vector3 vOffset;
    public Transform trUI;
    public float depth;
}


public class UIInGame : MonoBehaviour {

    public static UIInGame instance;

	List<DepthUI> healthBars = new List<DepthUI>();
    /// <summary>
    /// True while the parent canvas targets display 0.
    /// </summary>
    bool ShowFlag = true;

    public Transform healthRoot;

    void Awake()
    {
        instance = this;
    }



    void Start () {}
	
	void Update () 
	{
		SortHealthBar();

		if (Input.GetKeyDown (KeyCode.F12)) {
			if (ShowFlag) {
                ShowFlag = false;
				transform.parent.GetComponent<Canvas>().targetDisplay = 1;
			} else {
                ShowFlag = true;
				transform.parent.GetComponent<Canvas>().targetDisplay = 0;
			}
		}
    }

	public void SortHealthBar()
	{
		for(int i = 0; i < healthBars.Count; i++)
		{
            // Bars whose target is destroyed or whose UI is inactive are skipped but stay in the
            // list.
            if (healthBars[i].trObject == null || !healthBars[i].trUI.gameObject.activeSelf)
			    continue;
			Vector3 healthBarUIPos = (healthBars[i].trObject.position + healthBars[i].vOffset);
			Vector3 healthbarScreenPos = Camera.main.WorldToScreenPoint(healthBarUIPos);
			healthbarScreenPos.z = 0;
            healthBars[i].trUI.position = healthbarScreenPos;
		}
	}

	public UIHealthBar AddHealthBar(GameObject prefab, Transform trObject, Vector3 vOffset)
	{
        DepthUI depthUI = new DepthUI();
        depthUI.trObject = trObject;
        depthUI.vOffset = vOffset;
        // Spawned at 1000, 1000, 1000 until the next Update moves it over its target.
        depthUI.trUI = BEObjectPool.Spawn(prefab, healthRoot, new Vector3(1000, 1000, 1000), Quaternion.identity).transform;
        depthUI.depth = 0;

		healthBars.Add(depthUI);

		depthUI.trUI.localScale = new Vector3(1,1,1);
		return depthUI.trUI.gameObject.GetComponent <UIHealthBar>();
	}
	
	/// <summary>
	/// The record must be in the list, or FindIndex gives -1 and RemoveAt throws.
	/// </summary>
	public void RemoveHealthBar(DepthUI ui)
	{
		healthBars.RemoveAt(healthBars.FindIndex(x => x == ui));
	}

    public void RemoveHealthBar(UIHealthBar ui)
    {
        // Drops every record for this bar and returns its object to the pool.
        healthBars.RemoveAll(x => x != null && x.trUI != null && x.trUI.gameObject == ui.gameObject);
        BEObjectPool.Unspawn(ui.gameObject);
    }

    public CanvasGroup canvasGroup;
	/// <summary>
	/// Hide and Show only change alpha; the canvas stays active.
	/// </summary>
	public void Hide()
	{
        canvasGroup.alpha = 0;
    }

    public void Show()
    {
        canvasGroup.alpha = 1;
    }
}

}
