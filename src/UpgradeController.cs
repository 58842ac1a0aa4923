/*
 * Drives the tower upgrade screen: one cloned button per tower in TDDatabase, a header and six
 * upgrade slots for the selected tower, an info panel, and a buy button. Two fields hold all
 * selection state, the selected tower and the selected upgrade type, and every change to either
 * one ends in a full repaint by UpdateUpgradeInfo. SelectTower, SelectUpgradeType, OnEnable, Start
 * and a successful purchase all trigger that repaint. Each repaint reads learned upgrades, unlock
 * missions and credits from PlayerInfo, then rewires the buy button. A purchase deducts credits,
 * marks the upgrade as learned and repaints.
 */
using System.Collections.Generic;
using UnityEngine;
using BE;
using UnityEngine.UI;
using System.Linq;
using I2.Loc;

public class UpgradeController : MonoBehaviour
{
    /// <summary>
    /// Inspector-set pairs of stat and icon. When a tower's upgrade stat matches an entry,
    /// UpdateUIElement shows that entry's icon instead of the upgrade's own icon, and the first
    /// matching entry wins.
    /// </summary>
    [System.Serializable]
    public class StatIcons
    {
        public WeaponBuff.Stat stat;
        public Sprite icon;
    }

    public Button UpgradeBuyButton;
    public StatIcons[] statIconses;

    /// <summary>
    /// None means only the tower itself is selected. UpdateUpgradeInfo may advance this field along
    /// the upgrade chain, so after a repaint it can differ from the value SelectUpgradeType set.
    /// </summary>
    private TowerUpgradeType selectedTowerUpgradeType;
    /// <summary>
    /// Holds the default TowerID value until a tower button is clicked, and the first repaint from
    /// FillTowersList shows that tower.
    /// </summary>
    private TowerID selectedTower;

    /// <summary>
    /// Template that FillTowersList clones once per tower under the same parent, then deactivates.
    /// </summary>
    public GameObject towerElement;

    public Sprite ButtonSelectedSprite;
    public Sprite ButtonNotSelectedSprite;

    public Sprite UpgradeSelectedSprite;
    public Sprite UpgradeNotSelectedSprite;

    public GameObject priceGroup;

    /// <summary>
    /// Pairs each cloned button with its tower id so UpdateUpgradeInfo can highlight the selected
    /// one.
    /// </summary>
    private class UITowerElementType
    {
        public GameObject go;
        public TowerID id;
    }
    private List<UITowerElementType> UITowerElements = new List<UITowerElementType>();

    public Text upgradeName;
    public Text upgradeDesc;
    public Text upgradePrice;

    public GameObject selectedTowerElement;

    public GameObject type1UpgradeElement;
    public GameObject overdriveUpgradeElement;
    public GameObject type2UpgradeElement;

    public GameObject type1DamageUpgradeElement;
    public GameObject overdriveDamageUpgradeElement;
    public GameObject type2DamageUpgradeElement;

    public Color selectedColor;
    public Color notSelectedColor;
    public Color learnedColor;
    public Color defaultUpgradeColor;
    public Color notLearnedUpgradeColor;

    public GameObject towerUpgradesPanel;
    public GameObject upgradeInfoPanel;
    public GameObject upgradeButton;
    public GameObject towerUnlockByMissionPanel;
    public Text towerUnlockByMissionName;
    public Text towerUnlockByMissionRequirement;

    /// <summary>
    /// Indexed by the result of GetUpgradeLevel, so it needs one more entry than the longest
    /// upgrade chain.
    /// </summary>
    public Sprite[] unlockLevelsSprites;

    // Use this for initialization
    public void Start()
    {
        FillTowersList();
    }

    public void OnEnable()
    {
        // OnEnable runs before Start on the first enable, so at that point the tower list is still
        // empty and only the panels are painted; later enables pick up anything that changed while
        // the screen was hidden.
        UpdateUpgradeInfo();
    }

    public TowerID GetSelectedTower()
    {
        return selectedTower;
    }

    public TowerUpgradeType GetSelectedTowerUpgradeType()
    {
        return selectedTowerUpgradeType;
    }

    /// <summary>
    /// Paints one upgrade slot: background sprite and name, then, for real upgrades, a pulse on the
    /// selected slot, an icon tinted by learned state, and either a check mark or a level
    /// indicator. With None it stops after the name, which is how the tower header is drawn.
    /// </summary>
    private void UpdateUIElement(GameObject UIElement, TowerUpgradeType upgradeType, Sprite icon, TowerType tower )
    {
        bool isUpgradeLearned = PlayerInfo.Instance.HaveTowerUpgradeType(tower.id, upgradeType);

        UIElement.GetComponentInChildren<Image>().sprite = selectedTowerUpgradeType == upgradeType ? UpgradeSelectedSprite : UpgradeNotSelectedSprite;

        UIElement.GetComponentInChildren<Text>().text = tower.GetUpgradeName(upgradeType);

        if (upgradeType == TowerUpgradeType.None)
            return;

        UIElement.GetComponentInChildren<Text>().color = notSelectedColor;
        UIElement.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f);

        UIElement.GetComponentInChildren<UIAnimationAlpha>().enabled = selectedTowerUpgradeType == upgradeType;

        var iconImage = UIElement.transform.Find("Icon").gameObject;

        // A matching stat icon overrides the passed icon, which may be null for a slot with no
        // defs.
        var statIcons = statIconses.FirstOrDefault(x => x.stat == tower.GetUpgradeStat(upgradeType));

        if (statIcons != null)
            iconImage.GetComponentInChildren<Image>().sprite = statIcons.icon;
        else
            iconImage.GetComponentInChildren<Image>().sprite = icon;

        iconImage.GetComponentInChildren<Image>().color = isUpgradeLearned ? defaultUpgradeColor : notLearnedUpgradeColor;

        // Upgrades where IsFirstUp holds start a chain and show a level count instead of a check
        // mark.
        if (!upgradeType.IsFirstUp())
        {
            UIElement.transform.Find("CheckedIcon").gameObject.SetActive(isUpgradeLearned);
        }
        else
        {
            UIElement.transform.Find("CheckedIcon").gameObject.SetActive(false);
            var levelsProgress = UIElement.transform.Find("Levels");
            levelsProgress.gameObject.SetActive(true);
            levelsProgress.GetComponentInChildren<Image>().sprite = unlockLevelsSprites[GetUpgradeLevel(tower, upgradeType)];
        }

    }

    /// <summary>
    /// Returns 0 for types where IsFirstUp does not hold. For a chain start it adds 1 if the start
    /// is learned, then walks GetNextUpgrade and adds 1 per learned step until it reaches an
    /// unlearned step or None. For example, with the start and its next step learned and the third
    /// step not learned, the result is 2.
    /// </summary>
    private int GetUpgradeLevel(TowerType tower, TowerUpgradeType type)
    {
        int result = 0;
        if(type.IsFirstUp())
        {
            var prevType = type;
            if (PlayerInfo.Instance.HaveTowerUpgradeType(tower.id, type))
                result += 1;
            while (true)
            {
                var next = tower.GetNextUpgrade(prevType);
                if (next != TowerUpgradeType.None)
                {
                    prevType = next;
                    var isUpgradeLearned = PlayerInfo.Instance.HaveTowerUpgradeType(tower.id, prevType);
                    if (isUpgradeLearned)
                        result += 1;
                    else
                        break;
                }
                else
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Central repaint. It highlights the tower list, fills the header and slots, and then settles
    /// the info panel and the buy button.
    /// </summary>
    private void UpdateUpgradeInfo()
    {

        foreach(var uiELement in this.UITowerElements)
        {
            uiELement.go.GetComponentInChildren<Text>().color = uiELement.id == selectedTower ? selectedColor : notSelectedColor;
            uiELement.go.GetComponentInChildren<Image>().sprite = uiELement.id == selectedTower ? ButtonSelectedSprite : ButtonNotSelectedSprite;
        }

        TDDatabase.instance.ForTower(this.selectedTower, delegate (TowerType tower)
        {
            // A locked tower hides the upgrade panels and shows only the name of its unlocking
            // mission.
            var isLockedTower = !PlayerInfo.Instance.isUnlockedTower(tower.id);

            towerUpgradesPanel.SetActive(!isLockedTower);
            upgradeInfoPanel.SetActive(!isLockedTower);
            upgradeButton.SetActive(!isLockedTower);
            towerUnlockByMissionPanel.SetActive(isLockedTower);

            UpdateUIElement(selectedTowerElement, TowerUpgradeType.None, null, tower);
            
            if (isLockedTower)
            {
                towerUnlockByMissionName.text = tower.GetName();
                // Cleared first, so the requirement stays empty if no chapter lists the mission.
                towerUnlockByMissionRequirement.text = string.Empty;
                string missionId = tower.Defs.missionUnlockRequirement;
                if(!string.IsNullOrEmpty(missionId))
                {
                    // The break only leaves the inner loop, so if several chapters list the
                    // mission, the last one visited sets the text.
                    ChapterSelector.Instance.ForEachChapter(delegate (GameObject chapter)
                    {
                        var missionsProperty = chapter.GetComponentInChildren<Properties>().getArrayPropertyValue("missions");
                        foreach (string chapterMissionId in missionsProperty)
                            if (chapterMissionId == missionId)
                            {
                                var chapterUnlock = chapter.GetComponentInChildren<Properties>().getPropertyValueAsInt("chapter");
                                towerUnlockByMissionRequirement.text = string.Format(
                                    ScriptLocalization.Get("TOWER_UNLOCK_BY_MISSION"),
                                    ScriptLocalization.Get("Missions/"+missionId),
                                    ScriptLocalization.Get("CHAPTER_" + chapterUnlock)
                                    );
                                break;
                            }
                    });
                }
                return;
            }

            bool isUpgradeLearned;

            // None counts as learned, so with only the tower selected the price is hidden and the
            // buy button is disabled.
            if (selectedTowerUpgradeType == TowerUpgradeType.None)
                isUpgradeLearned = true;
            else
                isUpgradeLearned = PlayerInfo.Instance.HaveTowerUpgradeType(tower.id, selectedTowerUpgradeType);

            // Stays true unless the selection is a first damage upgrade whose base upgrade is not
            // yet learned.
            bool isPrevLearned = true;

            selectedTowerElement.transform.Find("Icon").gameObject.GetComponentInChildren<Image>().sprite = tower.Defs.Icon;
            selectedTowerElement.GetComponentInChildren<Text>().text = tower.GetName();
            selectedTowerElement.GetComponentInChildren<Text>().color = notSelectedColor;

            // Type1 and Type2 are dereferenced below without a null check, so every tower's
            // Extands must contain both. Overdrive is optional, and its two slots are hidden when
            // it is missing.
            var type1 = tower.Defs.Extands.FirstOrDefault(x => x.upgradeType == TowerUpgradeType.Type1);
            var overdrive = tower.Defs.Extands.FirstOrDefault(x => x.upgradeType == TowerUpgradeType.Overdrive);
            var type2 = tower.Defs.Extands.FirstOrDefault(x => x.upgradeType == TowerUpgradeType.Type2);

            UpdateUIElement(type1UpgradeElement, TowerUpgradeType.Type1, type1.Icon, tower);

            overdriveUpgradeElement.SwitchActive(overdrive != null);
            if (overdrive != null)
                UpdateUIElement(overdriveUpgradeElement, TowerUpgradeType.Overdrive, overdrive.Icon, tower);

            UpdateUIElement(type2UpgradeElement, TowerUpgradeType.Type2, type2.Icon, tower);

            UpdateUIElement(type1DamageUpgradeElement, TowerUpgradeType.Type1_Up1, type1.DamageUpgradeIcon, tower);

            overdriveDamageUpgradeElement.SwitchActive(overdrive != null);
            if (overdrive != null)
                UpdateUIElement(overdriveDamageUpgradeElement, TowerUpgradeType.Overdrive_Up1, overdrive.DamageUpgradeIcon, tower);

            UpdateUIElement(type2DamageUpgradeElement, TowerUpgradeType.Type2_Up1, type2.DamageUpgradeIcon, tower);

            // A base upgrade shows a lock while its mission is incomplete. A damage upgrade also
            // stays locked until its base upgrade is learned.
            this.type1UpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower,TowerUpgradeType.Type1 ));
            this.overdriveUpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower,TowerUpgradeType.Overdrive ));
            this.type2UpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower,TowerUpgradeType.Type2 ));

            this.type1DamageUpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Type1) || !PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower, TowerUpgradeType.Type1_Up1 ));
            this.overdriveDamageUpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Overdrive) || !PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower, TowerUpgradeType.Overdrive_Up1));
            this.type2DamageUpgradeElement.transform.Find("LockIcon").gameObject.SetActive(!PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Type2) || !PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower, TowerUpgradeType.Type2_Up1));

            // If the selected upgrade is already learned, the selection moves to the first
            // unlearned step after it, so the panel offers the next purchase. For example,
            // selecting Type1_Up1 with it and the next step learned moves the selection to the
            // third step. If the whole chain is learned, the selection stays on the last step,
            // which is learned.
            if (selectedTowerUpgradeType.IsUp() && isUpgradeLearned)
            {
                while (true)
                {
                    var next = tower.GetNextUpgrade(selectedTowerUpgradeType);
                    if (next != TowerUpgradeType.None)
                    {
                        selectedTowerUpgradeType = next;
                        isUpgradeLearned = PlayerInfo.Instance.HaveTowerUpgradeType(tower.id, selectedTowerUpgradeType);
                        if (!isUpgradeLearned)
                            break;
                    }
                    else
                        break;
                }
            }

            // Cost of the selection after any advance along the chain.
            int upgradmentCostCredits = tower.GetUpgradeCost(selectedTowerUpgradeType);

            // Only the first damage step checks for its base upgrade here. Later steps are reached
            // only by advancing from learned steps.
            switch(selectedTowerUpgradeType)
            {
                case TowerUpgradeType.Type1_Up1:
                    isPrevLearned = PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Type1);
                    break;
                case TowerUpgradeType.Overdrive_Up1:
                    isPrevLearned = PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Overdrive);
                    break;
                case TowerUpgradeType.Type2_Up1:
                    isPrevLearned = PlayerInfo.Instance.HaveTowerUpgradeType(selectedTower, TowerUpgradeType.Type2);
                    break;
            }

            bool isMissionRequirementLearned = PlayerInfo.Instance.isCompletedTowerUpgradeMissionRequirement(selectedTower, selectedTowerUpgradeType);
            
            priceGroup.SetActive(!isUpgradeLearned);

            upgradeName.text = tower.GetUpgradeName(selectedTowerUpgradeType);
            // The upgrade value fills the description template's first placeholder.
            upgradeDesc.text = string.Format(tower.GetUpgradeDesc(selectedTowerUpgradeType), tower.GetUpgradeValue(selectedTowerUpgradeType));
            upgradePrice.text = string.Empty + upgradmentCostCredits;

            // The order of checks matters: a missing base upgrade takes priority over an unmet
            // mission, and the mission check comes before any purchase wiring.
            if (!isPrevLearned)
            {
                UpgradeBuyButton.interactable = false;
                upgradeDesc.text = ScriptLocalization.Get("NEED_PREVIOUS_UPGRADE");
                return;
            }

            if (!isMissionRequirementLearned)
            {
                UpgradeBuyButton.interactable = false;
                // Cleared so the chapter search below can use a non-empty text as its stop signal.
                upgradeDesc.text = string.Empty;
                tower.ForUpgrade(selectedTowerUpgradeType, delegate (TowerDef upgrade)
                {
                    string missionId = upgrade.missionUnlockRequirement;
                    if (!string.IsNullOrEmpty(missionId))
                    {
                        ChapterSelector.Instance.ForEachChapter(delegate (GameObject chapter)
                        {
                            var missionsProperty = chapter.GetComponentInChildren<Properties>().getArrayPropertyValue("missions");
                            // Once a chapter has set the text, the remaining chapters are skipped,
                            // so here the first matching chapter wins.
                            if (!string.IsNullOrEmpty(upgradeDesc.text))
                                return;
                            foreach (string chapterMissionId in missionsProperty)
                                if (chapterMissionId == missionId)
                                {
                                    var chapterUnlock = chapter.GetComponentInChildren<Properties>().getPropertyValueAsInt("chapter");
                                    upgradeDesc.text = string.Format(
                                        ScriptLocalization.Get("UPGRADE_UNLOCK_BY_MISSION"),
                                        ScriptLocalization.Get("Missions/" + missionId),
                                        ScriptLocalization.Get("CHAPTER_" + chapterUnlock)
                                        );
                                    break;
                                }
                        });
                    }
                });
                return;
            }

            if (isUpgradeLearned)
            {
                UpgradeBuyButton.interactable = false;
            }
            else
            {
                UpgradeBuyButton.interactable = true;
                // Every repaint rewires the button. Without clearing, stale listeners would pile
                // up and one click would buy several times.
                UpgradeBuyButton.onClick.RemoveAllListeners();
                // Affordability is judged at repaint time, and the cost is captured in the
                // closure.
                if (PlayerInfo.Instance.Credits >= upgradmentCostCredits)
                {
                    UpgradeBuyButton.onClick.AddListener(delegate ()
                    {
                        // The tower and upgrade type are read from the fields at click time, and
                        // the repaint afterwards moves the selection to the next unlearned step.
                        PlayerInfo.Instance.Credits -= upgradmentCostCredits;
                        PlayerInfo.Instance.SetTowerUpgradeTypeLearned(this.selectedTower, this.selectedTowerUpgradeType);
                        UpdateUpgradeInfo();
                    });
                }
                else
                {
                    UpgradeBuyButton.onClick.AddListener(delegate ()
                    {
                        // When credits are short, the exchange window opens if Hard is above 50,
                        // otherwise the donate window.
                        if (PlayerInfo.Instance.Hard > 50)
                            MenuLogic.Instance.WindowExchangeOpen();
                        else
                            MenuLogic.Instance.WindowDonateOpen();
                    });
                }
            }

        });
    }

    private void FillTowersList()
    {
        foreach (TowerType tower in TDDatabase.instance.Towers)
        {
            var towerInfo = Instantiate<GameObject>(towerElement, towerElement.transform.parent);

            towerInfo.GetComponentInChildren<Text>().text = tower.GetName();
            towerInfo.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            // Each iteration's tower variable is captured separately, so each button selects its
            // own tower.
            towerInfo.GetComponentInChildren<Button>().onClick.AddListener(delegate () { SelectTower(tower.id); });

            var uiTowerElement = new UITowerElementType();
            uiTowerElement.go = towerInfo;
            uiTowerElement.id = tower.id;

            UITowerElements.Add(uiTowerElement);
        }
        // The template is hidden only after cloning, so the clones stay active.
        towerElement.SetActive(false);
        UpdateUpgradeInfo();
    }

    public void SelectTower(TowerID index)
    {
        this.selectedTower = index;
        // Switching towers resets the selection to the tower header.
        this.selectedTowerUpgradeType = TowerUpgradeType.None;
        UpdateUpgradeInfo();
    }

    public void SelectUpgradeType(int upgradeType)
    {
        // Cast without a range check, so callers must pass the enum's numeric values.
        this.selectedTowerUpgradeType = (TowerUpgradeType)upgradeType;
        UpdateUpgradeInfo();
    }
}
