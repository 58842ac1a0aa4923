/*
 * Runs a radial build menu. _Show centers a ring of pooled buttons on a world point: tower and
 * platform buttons in Create mode, or upgrade and sell buttons for the selected turret in Upgrade
 * mode. Hide tweens the ring away. Clicks go through ButtonClicked. A first click selects a button
 * and shows its text, stats and a turret preview. A second click on the same button runs the
 * button's stored action and closes the menu. Each frame Update passes the current platform's
 * build price to every button and adds a dam-build confirm button once that price is positive. The
 * static helpers all act on the one instance set in Awake.
 */
using TDTK;
using System;
using System.Collections.Generic;
using OrbCreationExtensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BE
{

public class UICirclePopup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by every static member below; if several popups woke, the last one
    /// wins.
    /// </summary>
    private static UICirclePopup instance;

    [SerializeField]public GameObject prefButton;                                       //prefab of the radial button
    /// <summary>
    /// Spawned for towerBuild, towerUpgrade and locked buttons; prefButton is used for every other
    /// type.
    /// </summary>
    [SerializeField]public GameObject prefButton2;

    [SerializeField]public GameObject goBand;                                           //the gameobject to hold all the buttons as child
    [SerializeField]public GameObject goBuildInfo;
    /// <summary>
    /// The "StatsTable" child of goBuildInfo, found in Start; every click hides it and only the
    /// turret branches show it again.
    /// </summary>
    GameObject goBuildInfoStats;

    /// <summary>
    /// Kept disabled from _Show until the opening tween ends in ShowAfter, so the backdrop cannot
    /// close the menu while it is still scaling in.
    /// </summary>
    [SerializeField]public Button buttonBand;                                           //the BIG invisible button that acts as a backdrop for closing the radialmenu

    /// <summary>
    /// The type picks the prefab, the rotation, the click wiring and the info text that
    /// ButtonClicked shows.
    /// </summary>
    public enum ButtonType
    {
        towerBuild,
        towerDestroy,
        towerUpgrade,
        towerMark,
        locked,
        platformBuild,
        platformDestroy,
        damBuild,
        damDrag,
        flag,
        filler,
    }

    /// <summary>
    /// Mode from the last _Show; ButtonClicked and Hide branch on it.
    /// </summary>
    CircleMenuType eType;

    /// <summary>
    /// Temporary turret made by TurretPreviewCreate and destroyed by TurretPreviewReset.
    /// </summary>
    GameObject goTurretPreview;
    /// <summary>
    /// Turret being upgraded; set only in Upgrade mode and cleared by Hide.
    /// </summary>
    GameObject goTurretSelected;

    private Text titleText;
    private Text infoText;
    private Transform circle;
    CanvasGroup canvasGroup;

    /// <summary>
    /// A button's index in this list equals its id and the id its click listener captured; Reset
    /// empties the list so ids restart at 0.
    /// </summary>
    List<CircleButton> Buttons = new List<CircleButton>();
    /// <summary>
    /// -1 means no button is selected.
    /// </summary>
    int ButtonSelected = -1;

    /// <summary>
    /// Radius of the outer ring used by platform, dam and sell buttons; tower and upgrade buttons
    /// use the default radius of 120.
    /// </summary>
    float offsetRadius2 = 220;


    /// <summary>
    /// Horizontal distance of the info panel from its parent's origin; UpdateInfoPos picks the
    /// side.
    /// </summary>
    public int goBuildInfoOffset = 350;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The popup stays inactive until _Show turns it on.
        gameObject.SetActive(false);

        canvasGroup = GetComponent<CanvasGroup>();

        // Each path must exist under goBuildInfo, otherwise Find returns null and the chained call
        // throws.
        titleText = goBuildInfo.transform.Find("Header/Title").GetComponent<Text>();
        infoText = goBuildInfo.transform.Find("Info").GetComponent<Text>();
        circle = goBuildInfo.transform.Find("Header/Circle");
        goBuildInfoStats = goBuildInfo.transform.Find("StatsTable").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Stays 0 when no platform is current, so no dam button is added then.
        int platformPrice = 0;
        if (BEBuildRoot.instance.CurrenPlatform)
        {
            platformPrice = BEBuildRoot.instance.CurrenPlatform.GetBuildPrice();
        }
        if (platformPrice > 0)
        {
            // Runs every frame, so the confirm button is added at most once; an existing
            // platformBuild button, which also sits at angle 60, blocks it too. Reset in _Show
            // removes it.
            if (Buttons.Find(x => x.type == ButtonType.platformBuild || x.type == ButtonType.damBuild) == null)
            {
                AddButton(60, 0, 0, Resources.Load<Sprite>("Icons/CheckedMark"), delegate
                {
                    // The price is read again at click time, and building finishes only if the
                    // gold deduction succeeds.
                    if(BEBuildRoot.instance.GoldDeduct(BEBuildRoot.instance.CurrenPlatform.GetBuildPrice()))
                        {
                                BEBuildRoot.instance.CurrenPlatform.FinishBuilding(false);
                            if (SoundTemplate.Instance.damBuild)
                            {
                                SoundManager.Instance.PlaySound(SoundTemplate.Instance.damBuild, 1);
                            }
                        }
                    }, ButtonType.damBuild, offsetRadius2);
            }
        }

        // Every button gets the current platform price before its own per-frame update.
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].AddPlatformPrice(platformPrice);
            Buttons[i].Update();
        }
    }

    /// <summary>
    /// Returns every button object to the pool and clears the selection; pooled objects keep their
    /// old click listeners, which AddButton removes on reuse.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            BEObjectPool.Unspawn(Buttons[i].go);
        }
        Buttons.Clear();
        ButtonSelected = -1;
    }

    /// <summary>
    /// Writes damage, range and rate of fire into text fields found by name anywhere under
    /// goBuildInfo, then shows the stats table.
    /// </summary>
    void DrawStats(BETurret turretPreview)
    {
        GameObjectExtensions.FindFirstChildWithName(goBuildInfo, "DmgVal").GetComponent<Text>().text = turretPreview.GetStat(WeaponBuff.Stat.damage).ToString();
        GameObjectExtensions.FindFirstChildWithName(goBuildInfo, "RadVal").GetComponent<Text>().text = turretPreview.GetStat(WeaponBuff.Stat.range).ToString();
        GameObjectExtensions.FindFirstChildWithName(goBuildInfo, "CoolVal").GetComponent<Text>().text = turretPreview.GetStat(WeaponBuff.Stat.rateOfFire).ToString();
        goBuildInfoStats.SwitchActive(true);
    }

    /// <summary>
    /// Prices the tower through BEBuildRoot by prefab type, uses BuildIcon or falls back to Icon,
    /// puts the button on the inner ring at radius 120, and stores the def for the preview in
    /// ButtonClicked.
    /// </summary>
    void AddButton(int Angle, TowerDef def, UnityAction call, ButtonType type)
    {
        var price = BEBuildRoot.instance.GetTurretBuildPrice(def.prefab.Type);
        CircleButton newButton = AddButton(Angle, price, 0, def.BuildIcon != null ? def.BuildIcon : def.Icon, call, type, 120);
        newButton.towerDef = def;
    }

    /// <summary>
    /// Places a pooled button on a ring around goBand and records it in Buttons. For example, Angle
    /// 0 with shift 120 puts it at (0, 120, 0), and Angle 90 rotates that counter-clockwise to
    /// (-120, 0, 0).
    /// </summary>
    public CircleButton AddButton(int Angle, int BuyPrice, int SellPrice, Sprite Symbol, UnityAction call, ButtonType type, float shift = 120)
    {
        GameObject NewButton;
        if (type == ButtonType.towerBuild || type == ButtonType.towerUpgrade || type == ButtonType.locked)
        {
            NewButton = BEObjectPool.Spawn(prefButton2, Vector3.zero, Quaternion.identity);
        }
        else
        {
            NewButton = BEObjectPool.Spawn(prefButton, Vector3.zero, Quaternion.identity);
        }
        NewButton.transform.SetParent(goBand.transform);

        // SetParent keeps world scale by default, which would change the local scale under the
        // tweened band; resetting it keeps buttons at full size.
        NewButton.transform.localScale = Vector3.one;

        
        NewButton.transform.localPosition = Quaternion.Euler(0, 0, Angle) * Vector3.up * shift;
        // Inner-ring and filler buttons face along their angle; every other type is turned a
        // further 180 degrees.
        if (type == ButtonType.towerBuild || type == ButtonType.towerUpgrade || type == ButtonType.locked || type == ButtonType.filler)
        {
            NewButton.transform.rotation = Quaternion.Euler(0, 0, Angle);
        }
        else
        {
            NewButton.transform.rotation = Quaternion.Euler(0, 0, 180 + Angle);
        }

        CircleButton circleButton = new CircleButton(NewButton, BuyPrice, SellPrice, Symbol, call, type, Angle);
        Buttons.Add(circleButton);
        // The listener below captures this id, so it stays valid only until the next Reset.
        int buttonId = Buttons.Count - 1;
        circleButton.id = buttonId;

        // A pooled object may still carry a DragableButton from an earlier damDrag use; removing
        // it leaves dragging to damDrag buttons only.
        DragableButton db = NewButton.GetComponent<DragableButton>();
        if (db)
        {
            Destroy(db);
        }

        if (type != ButtonType.damDrag)
        {
            Button myButton = NewButton.GetComponent<Button>();
            // Clears handlers left over from earlier spawns of the same pooled object.
            myButton.onClick.RemoveAllListeners();
            myButton.onClick.AddListener(() => ButtonClicked(buttonId, type));
        }
        else
        {
            // damDrag buttons bypass ButtonClicked: a fresh DragableButton gets the button's price
            // text, and a click that was not a drag only shows dragTooltip.
            db = NewButton.AddComponent<DragableButton>();
            db.price = circleButton.text;
            db.ForComponent<Button>(component => 
            component.SetOnClickListener(() =>
            {
                if (!db.wasDragged)
                {
                    dragTooltip.Show();
                }
            }));
        }

        return circleButton;
    }

    /// <summary>
    /// Shown when the dam drag button is clicked without being dragged.
    /// </summary>
    public Tooltip dragTooltip;

    /// <summary>
    /// Two-step selection. A click on an unselected button selects it and fills the info panel. A
    /// second click on the selected button checks gold, platform and build restriction, then runs
    /// its action and hides the menu.
    /// </summary>
    public void ButtonClicked(int id, ButtonType type)
    {
        BEAudioManager.SoundPlay(6);

        // Hidden on every click; only the branches that draw stats show it again.
        goBuildInfoStats.SwitchActive(false);
        
        // Locked and filler buttons are Disabled, so clicks on them do nothing; id -1 skips this
        // lookup and clears the selection below.
        if (id != -1 && Buttons[id].Disabled)
        {
            return;
        }

        //if there's an item selected
        if (ButtonSelected != -1)
        {
            // A click on a different button deselects the old one and then falls through to select
            // the new one.
            if (ButtonSelected != id) // selecting another item
            {                
                Buttons[ButtonSelected].State(false); //de-select the old state
            }
            else // select the setting menu again to "build/upgrade/destroy"                             //second click, apply effect
            {              
                // A BuyPrice of 0 skips the gold check. With price 150 and 100 gold, it returns
                // and the button stays selected.
                if (Buttons[id].BuyPrice != 0 && SceneGame.Gold.Target() < Buttons[id].BuyPrice)
                {
                    return;
                }
                // With no current platform, the second click returns, so second-click actions need
                // a platform.
                if (BEBuildRoot.instance.CurrenPlatform == null)
                {
                    return;
                }                    
                Platform.BuildRestrictions restriction = Platform.BuildRestrictions.None;
                if (BEBuildRoot.instance.CurrenPlatform != null)
                {
                    restriction = BEBuildRoot.instance.CurrenPlatform.CanFinishBuild();                    
                }

                // Any restriction blocks every type except platformDestroy. The text key is the
                // prefix plus the enum name, shown in red until UpdateInfoPos turns the text white
                // again.
                if (restriction != Platform.BuildRestrictions.None && type != ButtonType.platformDestroy)
                {
                    infoText.text = I2.Loc.ScriptLocalization.Get("PLATFORM_BUILD_RESTRICTION_" + restriction);
                    infoText.color = Color.red;
                    BEAudioManager.SoundPlay(8);
                    return;
                }

                    // Runs the action of the selected button, which equals id here.
                    if (Buttons[ButtonSelected].call != null)
                    {
                        Buttons[ButtonSelected].call.Invoke();
                    }
                    Hide();
                    return;
            }
        }

        ButtonSelected = id;
        if (ButtonSelected != -1)
        {
            if (eType == CircleMenuType.Create)
            {
                // Any earlier preview is removed, and only tower buttons get a new one at the
                // build position with level 0.
                TurretPreviewReset();
                if (type == ButtonType.towerBuild)
                {
                    BETurret preview = TurretPreviewCreate(BEBuildRoot.instance.BuildPosition, Buttons[id].towerDef.prefab.Type, 0);
                    DrawStats(preview);
                }
            }
            else if (eType == CircleMenuType.Upgrade)
            {
                if (type == ButtonType.towerUpgrade)
                {
                    BETurret selectedTurret = goTurretSelected.GetComponent<BETurret>();
                    // The button id indexes Extands. This works because the upgrade slots are the
                    // first buttons added after Reset, so their ids 0 to 5 match slot indexes.
                    TowerDef upgrade = TDDatabase.GetTowerDef(selectedTurret.Type, selectedTurret.Level).Extands[id];
                    TurretPreviewReset();
                    // Placed 1000 units up, out of view; it is used only for its stats and its
                    // AttackRange, which the selected turret shows as an alternate range.
                    BETurret preview = TurretPreviewCreate(Vector3.up * 1000, upgrade.prefab.Type, upgrade.prefab.Level);

                    selectedTurret.SetAltRange(preview.AttackRange);

                    if (preview.Weapon)
                    {
                        // Damage 12 with burstCount 3 reads "12 x 3"; a burstCount of 1 shows the
                        // damage alone.
                        string dmgStr = preview.GetStat(WeaponBuff.Stat.damage).ToString() + (preview.Weapon.burstCount > 1 ? " x " + preview.Weapon.burstCount : string.Empty);

                        GameObjectExtensions.FindFirstChildWithName(
                            goBuildInfo,
                            "DmgVal")
                            .GetComponent<Text>()
                            .text = dmgStr
                            ;
                    }

                    GameObjectExtensions.FindFirstChildWithName(
                        goBuildInfo,
                        "RadVal")
                        .GetComponent<Text>()
                        .text = preview.GetStat(WeaponBuff.Stat.range).ToString()
                        ;

                    GameObjectExtensions.FindFirstChildWithName(
                        goBuildInfo,
                        "CoolVal")
                        .GetComponent<Text>()
                        .text = preview.GetStat(WeaponBuff.Stat.rateOfFire).ToString()
                        ;
                    
                    goBuildInfoStats.SwitchActive(true);
                }
                else if (type == ButtonType.towerDestroy)
                {
                    TurretPreviewReset();
                }
                else if (type == ButtonType.flag)
                {
                    TurretPreviewReset();
                    if (Buttons[ButtonSelected].call != null)
                    {
                        Buttons[ButtonSelected].call.Invoke();
                    }
                    Hide();
                    return;
                }
            }
            else
            {

            }

            // Highlights the newly selected button.
            Buttons[ButtonSelected].State(true); //the actual call of select an item occurs here
            
            // Also turns the info text white after a restriction message.
            UpdateInfoPos();

            if (eType == CircleMenuType.Create)
            {
                if (type == ButtonType.platformBuild)
                {
                    titleText.text = I2.Loc.ScriptLocalization.Get("PLATFORM_CAPTION");
                    infoText.text = I2.Loc.ScriptLocalization.Get("PLATFORM_BUILD_CONFIRM_TEXT");
                    goBuildInfo.SetActive(true);
                    // Marks the "PlatformCreate" event done with MissionEvents.
                    MissionEvents.instance.setEventDone("PlatformCreate");
                }
                else if (type == ButtonType.platformDestroy)
                {
                    titleText.text = I2.Loc.ScriptLocalization.Get("DESTROY");
                    infoText.text = I2.Loc.ScriptLocalization.Get("DESTROY_PLATFORM_TEXT");
                    goBuildInfo.SetActive(true);
                }
                else if (type == ButtonType.towerBuild)
                {
                    TowerDef def = Buttons[id].towerDef;
                    circle.gameObject.SetActive(true);
                    circle.transform.Find("Icon").GetComponent<Image>().overrideSprite = def.BuildIcon;
                    // The tower's name and description fill the title and info text.
                    TDDatabase.instance.ForTower((TowerID)def.prefab.Type, (TowerType tower) =>
                    {
                        titleText.text = tower.GetName();
                        infoText.text = tower.GetDesc();
                    });
                    
                    goBuildInfo.SetActive(true);
                }
            }
            else if (type == ButtonType.towerUpgrade)
            {
                BETurret selectedTurret = goTurretSelected.GetComponent<BETurret>();
                TowerDef upgrade = TDDatabase.GetTowerDef(selectedTurret.Type, selectedTurret.Level).Extands[id];

                circle.gameObject.SetActive(true);
                circle.transform.Find("Icon").GetComponent<Image>().overrideSprite = upgrade.BuildIcon;
                TDDatabase.instance.ForTower((TowerID)selectedTurret.Type, (TowerType tower) =>
                {
                    titleText.text = tower.GetUpgradeName(upgrade.upgradeType);
                    infoText.text = tower.GetUpgradeDesc(upgrade.upgradeType);
                });

                goBuildInfo.SetActive(true);
            }
            else if (type == ButtonType.towerDestroy)
            {
                circle.gameObject.SetActive(false);
                titleText.text = I2.Loc.ScriptLocalization.Get("SELLTOWER_CAPTION");
                infoText.text = I2.Loc.ScriptLocalization.Get("SELLTOWER_TEXT");
                goBuildInfo.SetActive(true);
            }
            else
            {

            }

            // Applies in both modes.
            if (type == ButtonType.damBuild)
            {
                titleText.text = I2.Loc.ScriptLocalization.Get("DAMS");
                infoText.text = I2.Loc.ScriptLocalization.Get("DAMS_BUILD_CONFIRM_TEXT");
                goBuildInfo.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Puts the info panel on the side opposite the band: band local x of -200 puts the panel at
    /// +350, any x of 0 or more puts it at -350.
    /// </summary>
    void UpdateInfoPos()
    {
        Vector3 bandPos = goBand.transform.localPosition;
        goBuildInfo.transform.localPosition = new Vector3(
            bandPos.x < 0 ? goBuildInfoOffset : -goBuildInfoOffset,
            0, 0);
        infoText.color = Color.white;
    }

    /// <summary>
    /// Always clears the selected turret's alternate range first; when no preview exists it does
    /// nothing more.
    /// </summary>
    public void TurretPreviewReset()
    {
        if (goTurretSelected != null)
        {
            goTurretSelected.GetComponent<BETurret>().ResetAltRange();
        }
        if (goTurretPreview == null)
        {
            return;
        }
        Destroy(goTurretPreview);
        goTurretPreview = null;
    }

    /// <summary>
    /// Callers reset first, because this overwrites goTurretPreview without destroying the old
    /// preview; the preview shows its range.
    /// </summary>
    public BETurret TurretPreviewCreate(Vector3 pos, int type, int level) 
    {
        goTurretPreview = BEBuildRoot.instance.TurretCreate(pos, type, level, true);
        var turret = goTurretPreview.GetComponent<BETurret>();
        turret.SetRangeShow(true);
        return turret;
    }

    /// <summary>
    /// Opens the menu at a world position. It builds the buttons for the given mode, adds the dam
    /// drag button when allowed, then scales the band in and hides the in-game UI.
    /// </summary>
    public void _Show(CircleMenuType type, Vector3 posWorld)
    {
        TimeMachine.Instance.SetEvent(TimeMachine.EventState.building);

        var centerOfMenu = Camera.main.WorldToScreenPoint(posWorld);


        // Keeps the center inside a margin of 20% of the width and 30% of the height. On a 1920 by
        // 1080 screen, x is clamped to 384..1536 and y to 324..756.
        centerOfMenu.z = 0;
        float borderByX = Screen.width * 0.2f;
        float borderByY = Screen.height * 0.3f;

        if (centerOfMenu.x < borderByX) { centerOfMenu.x = borderByX; }
        if (centerOfMenu.x > Screen.width - borderByX) { centerOfMenu.x = Screen.width - borderByX; }
        if (centerOfMenu.y < borderByY) { centerOfMenu.y = borderByY; }
        if (centerOfMenu.y > Screen.height - borderByY) { centerOfMenu.y = Screen.height - borderByY; }
        goBand.transform.position = centerOfMenu;

        FadeIn();

        buttonBand.enabled = false;
        BEAudioManager.SoundPlay(6);

        eType = type;

        // Must run before the buttons are added, so that ids start at 0.
        Reset();

        var scene = SceneGame.instance;
        if (eType == CircleMenuType.Create)
        {
            int totalTowers = TDDatabase.instance.Towers.Count;
            // With 5 towers the step is 72, giving angles 0, 72, 144, 216 and 288. With 7 towers,
            // (int)51.43 gives 51, so the last gap is wider.
            int angleStep = (int)(360f / totalTowers);
            int startAngle = 0;
            int counter = 0;

            TDDatabase.instance.Towers.ForEach(tower =>
            {
                int angle = startAngle + angleStep * counter;
                ++counter;

                // A tower whose None upgrade type is not yet available gets a disabled lock button
                // instead.
                if (!scene.HaveTowerUpgradeType((int)tower.id, TowerUpgradeType.None))
                {
                    var button = AddButton(angle, 0, 0, Resources.Load<Sprite>("Icons/Lock"), null, ButtonType.locked);
                    button.Disabled = true;
                    button.Locked = true;
                }
                else
                {
                    AddButton(angle, tower.Defs, () =>
                    {
                        // Adds the turret, then finishes the current platform.
                        BEBuildRoot.instance.TurretAdd((int)tower.id);
                        BEBuildRoot.instance.CurrenPlatform.FinishBuilding(false);
                    }, ButtonType.towerBuild);
                }
            });

            if (BEBuildRoot.instance.CurrenPlatform != null)
            {
                // An inactive platform gets a confirm button at 60 degrees on the outer ring; gold
                // is deducted only when it is clicked.
                if (!BEBuildRoot.instance.CurrenPlatform.IsActive)
                {
                    AddButton(60, 0, 0, Resources.Load<Sprite>("Icons/CheckedMark"), delegate
                    {
                            if (BEBuildRoot.instance.GoldDeduct(BEBuildRoot.instance.CurrenPlatform.GetBuildPrice()))
                            {
                                BEBuildRoot.instance.CurrenPlatform.FinishBuilding(false);
                                if (SoundTemplate.Instance.platformBuild)
                                {
                                    SoundManager.Instance.PlaySound(SoundTemplate.Instance.platformBuild, 1);
                                }
                            }
                        }, ButtonType.platformBuild, offsetRadius2);
                }

                // The platform destroy button is passed a sell price of 0; prebuilt platforms get
                // no destroy button.
                int sellAmount = 0;

                if (!BEBuildRoot.instance.CurrenPlatform.IsPrebuilded)
                {
                    AddButton(-60, 0, sellAmount,
                        Resources.Load<Sprite>("Icons/prohibition"), delegate
                        {
                            BEBuildRoot.instance.CurrenPlatform.Destroy();
                            if (SoundTemplate.Instance.platformSell)
                            {
                                SoundManager.Instance.PlaySound(SoundTemplate.Instance.platformSell, 1);
                            }
                        }, ButtonType.platformDestroy, offsetRadius2);
                }
            }
        }
        else if (eType == CircleMenuType.Upgrade)
        {
            // Upgrade mode opens the info panel at once with the selected turret's current stats,
            // name and description.
            goTurretSelected = SceneGame.goTowerSelected;
            BETurret selectedTurret = SceneGame.goTowerSelected.GetComponent<BETurret>();
            TowerDef def = TDDatabase.GetTowerDef(selectedTurret.Type, selectedTurret.Level);
            TowerDef[] upgrades = def.Extands;

            DrawStats(selectedTurret);
            goBuildInfo.SwitchActive(true);
            goBuildInfoStats.SwitchActive(true);

            UpdateInfoPos();

            circle.transform.Find("Icon").GetComponent<Image>().overrideSprite = def.BuildIcon;
            TDDatabase.instance.ForTower((TowerID)selectedTurret.Type, (TowerType tower) =>
            {
                titleText.text = tower.GetName();
                infoText.text = tower.GetDesc();
            });

            // Six slots at angles -60, 0, 60, 120, 180 and 240. Missing upgrades become disabled
            // fillers, and upgrades past the sixth are not shown.
            for (int i = 0; i < 6; i++)
            {
                int angle = 60 * i - 60;
                if (i >= upgrades.Length)
                {
                    var button = AddButton(angle, 0, 0, null, null, ButtonType.filler);
                    button.Disabled = true;
                    button.Locked = true;
                }
                else
                {
                    var upgrade = upgrades[i];
                    if (!scene.HaveTowerUpgradeType(selectedTurret.Type, upgrade.upgradeType))
                    {
                        var button = AddButton(angle, 0, 0, Resources.Load<Sprite>("Icons/Lock"), null, ButtonType.locked);
                        button.Disabled = true;
                        button.Locked = true;
                    }
                    else
                    {
                        AddButton(angle, upgrade.UpgradePrice, 0, upgrade.BuildIcon != null ? upgrade.BuildIcon : upgrade.Icon, () =>
                        {
                            BEBuildRoot.instance.TurretUpgrade(upgrade);
                        }, ButtonType.towerUpgrade, 120);
                    }
                }
            }

            // Prebuilt turrets get no sell button; others get one at -60 degrees on the outer
            // ring, priced at def.SellPrice.
            if (!selectedTurret.IsPrebuilded)
            {
                AddButton(-60, 0, def.SellPrice,
                    Resources.Load<Sprite>("Icons/Dollar"), delegate
                    {
                        BEBuildRoot.instance.TurretSell();
                    }, ButtonType.towerDestroy, offsetRadius2);
            }
        }
        else
        {

        }

        // The dam drag button appears at 240 degrees in either mode when a platform is current and
        // the scene allows dams.
        if (BEBuildRoot.instance.CurrenPlatform != null && SceneGame.instance.CanBuildDams)
        {
            AddButton(240, BEBuildRoot.instance.CurrenPlatform.GetOneDamPrice(), 0,
                Resources.Load<Sprite>("Icons/Links"), delegate
                {
                    
                    BEBuildRoot.instance.CurrenPlatform.Destroy();
                }, ButtonType.damDrag, offsetRadius2);
        }

        gameObject.SetActive(true);
        SceneGame.isModalShow = true;

        // Scales from half to full size in 0.1 seconds; ShowAfter re-enables the backdrop at the
        // end.
        BETween anim = BETween.scale(goBand, 0.1f, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1, 1, 1));
        anim.method = BETweenMethod.easeOutBack;
        anim.onFinish = delegate { ShowAfter(); };


        UIInGame.instance.Hide();

        MissionEvents.instance.setEventDone("ShowMenu");
    }

    public void ShowAfter()
    {
        buttonBand.enabled = true;
    }

    /// <summary>
    /// Ignored while inactive or already closing. Deselection, preview cleanup and restoring the
    /// in-game UI happen at once; deactivation waits for the closing tween.
    /// </summary>
    public void Hide()
    {
        if (!gameObject.activeSelf || inClosingProcess)
        {
            return;
        }

        goBuildInfo.SetActive(false);

        inClosingProcess = true;

        BETween anim = BETween.scale(goBand, 0.1f, new Vector3(1, 1, 1), new Vector3(0.5f, 0.5f, 0.5f));
        anim.method = BETweenMethod.easeInBack;
        anim.onFinish = delegate {
            HideProcess();
            // CurrenPlatform is cleared only after the tween, so actions invoked just before Hide
            // still see the platform.
            BEBuildRoot.instance.CurrenPlatform = null;
            inClosingProcess = false;
        };

        // Tower selection is kept while BEBuildRoot is setting a destination.
        if (!BEBuildRoot.instance.InSetDestination)
        {
            SceneGame.instance.TowerSelect(null);
        }
        TurretPreviewReset();

        if (eType == CircleMenuType.Upgrade)
        {
            goTurretSelected = null;
        }


        UIInGame.instance.Show();

        TimeMachine.Instance.SetEvent(TimeMachine.EventState.normal);

        MissionEvents.instance.setEventDone("HideMenu");
    }

    /// <summary>
    /// Final step of closing; it also clears the modal flag set in _Show.
    /// </summary>
    public void HideProcess()
    {
        gameObject.SetActive(false);
        SceneGame.isModalShow = false;        
    }

    /// <summary>
    /// Set from the start of Hide until its tween finishes, so repeated Hide calls are ignored.
    /// </summary>
    bool inClosingProcess;

    #region static_members

    /// <summary>
    /// Static wrappers need Awake to have run, since they dereference instance.
    /// </summary>
    public static void Show(CircleMenuType type, Vector3 posWorld)
    {
        instance._Show(type, posWorld);
    }

    public static void HideMenu()
    {
        instance.Hide();
    }

    /// <summary>
    /// FadeIn sets the popup's alpha to 1 and FadeOut dims it to 0.3; neither changes
    /// interactivity.
    /// </summary>
    public static void FadeIn()
    {
        instance.canvasGroup.alpha = 1;
    }

    public static void FadeOut()
    {
        instance.canvasGroup.alpha = 0.3f;
    }

    /// <summary>
    /// Returns the first button of the type, or null when none exists.
    /// </summary>
    public static GameObject GetButton(ButtonType type)
    {
        foreach (var button in instance.Buttons)
        {
            if (button.type == type)
            {
                return button.go;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches towerBuild buttons only. In Create mode the tower buttons are added first, so id
    /// equals the tower's index in TDDatabase.Towers; a locked tower's slot returns null.
    /// </summary>
    public static GameObject GetButtonTurret(int id)
    {
        foreach (var button in instance.Buttons)
        {
            if (button.type == UICirclePopup.ButtonType.towerBuild && button.id == id)
            {
                return button.go;
            }
        }
        return null;
    }

    #endregion
}

}
