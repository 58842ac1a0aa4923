/*
 * Drives the ability bar through Exec commands and checks what each ability does: it spawns pooled
 * enemies, clicks bar buttons, drags target markers onto world points and waits game time.
 * DropPoint turns a world point into the screen point where a drag must end, so Use can aim any
 * slot at a spot on the ground. Each test starts a mission on Player.Host, then reads slot counts,
 * button state, time scale and enemy health. Health is compared to one decimal place wherever the
 * damage is a sum of a direct part and a fractional part.
 */
using System;
using System.Globalization;
using BE;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel with each other, which these tests need
/// because time, input, prefs and scenes are static engine state.
/// </summary>
[Collection("engine")]
public class AbilityTests : PlayerTest
{
	/// <summary>
	/// Enemy definition ids passed to TDDatabase.GetEnemyDef.
	/// </summary>
	const int Jeep = 0, Tank = 1, Helicopter = 2, Submarine = 3;
	/// <summary>
	/// Path prefix of the bar's buttons. The buttons are named from Ability1 upward, so slot i is
	/// button Ability(i + 1).
	/// </summary>
	const string Bar = "Canvas/PanelInGame/Abilities/Bar/";

	/// <summary>
	/// Spawns the definition's prefab through the pool at pos with no rotation, and calls Init
	/// before any test uses the enemy.
	/// </summary>
	static BEEnemy Enemy(int id, Vector3 pos)
	{
		BEEnemy enemy = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(id).prefab, pos, Quaternion.identity).GetComponent<BEEnemy>();
		enemy.Init();
		return enemy;
	}

	static float Health(BEEnemy enemy) { return enemy.GetComponent<BEHealth>().health; }

	static AbilityActionButton Slot(int i) { return AbilityManager.Instance.abilityButtons[i]; }

	// AbilityBase puts a dragged marker on the ground at the screen point's depth from camera height
	// times (1 + y / screen height): the screen point that lands it on p.
	static string DropPoint(Vector3 p)
	{
		Camera cam = Camera.main;
		Func<float, float, Vector3> drop = (x, y) => cam.ScreenToWorldPoint(new Vector3(x, y, cam.transform.position.y * (1 + y / Screen.height)));
		// Bisects y over a band that runs from one screen height below the screen to twice its
		// height, 2160 pixels in all. Forty halvings leave about 2e-9 of a pixel. The search
		// treats drop's z as rising with y, so a z short of p.z moves lo up.
		float lo = -Screen.height, hi = 2 * Screen.height;
		for (int i = 0; i < 40; i++)
			if (drop(640, (lo + hi) / 2).z < p.z) lo = (lo + hi) / 2; else hi = (lo + hi) / 2;
		// At a fixed y the depth is also fixed, so world x is linear in screen x. The step from x
		// 640 to 641 gives world x per pixel, and sx is 640 plus the pixels needed to reach p.x.
		// The value p.y is not used.
		float sx = 640 + (p.x - drop(640, lo).x) / (drop(641, lo).x - drop(640, lo).x);
		// Invariant culture writes the numbers with a dot as the decimal mark in any locale.
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", sx, lo);
	}

	static void Use(int slot, Vector3 p)
	{
		Exec("click " + Bar + "Ability" + (slot + 1));
		Exec("drag 100 650 " + DropPoint(p));
	}

	[Fact]
	public void DraggedAirstrikeHurtsTheEnemiesAndFinanceFiresOnClick()
	{
		Player.Host.Start("Mission1");
		BEEnemy tank = Enemy(Tank, new Vector3(3, 0, 8));
		Exec("click " + Bar + "Ability1");
		// While a marker is being placed, game time runs at a quarter of normal speed.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.True(AbilityManager.Instance.stopTargetArea.activeSelf);
		Exec("drag 100 650 " + DropPoint(new Vector3(3, 0, 8)));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(2, Slot(0).GetCount());
		Assert.False(Slot(0).button.interactable);
		Exec("wait 2.5");
		// Each rocket: damageDirect 30 plus 0.2 of the tank's 200.
		Assert.Equal(130, Health(tank), 1);
		Exec("wait 4");
		// By 6.5 seconds the later damage has killed the tank, and the count text still shows the
		// 2 uses left.
		Assert.True(tank.GetComponent<BEHealth>().dead);
		Assert.Equal("x2", Slot(0).countText.text);

		// Released over the stop area, the marker goes back and nothing is spent.
		Exec("click " + Bar + "Ability1");
		Exec("drag 100 650 1130 70");
		Assert.Equal(2, Slot(0).GetCount());
		Assert.True(Slot(0).button.interactable);
		Assert.True(AbilityManager.Instance.abilitysObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// Ability2 pays out as soon as it is clicked, with no drag: 50 gold and 1 life.
		double gold = SceneGame.Gold.Target(), life = SceneGame.Life.Target();
		Exec("click " + Bar + "Ability2");
		Assert.Equal(gold + 50, SceneGame.Gold.Target());
		Assert.Equal(life + 1, SceneGame.Life.Target());
		Assert.Equal(1, Slot(1).GetCount());
		// Off at 5 seconds and on at 10.1, so its cooldown ends between 5 and 10.1 seconds after
		// the click.
		Exec("wait 5");
		Assert.False(Slot(1).button.interactable);
		Exec("wait 5.1");
		Assert.True(Slot(1).button.interactable);
		Exec("click " + Bar + "Ability2");
		Assert.Equal("x0", Slot(1).countText.text);
		// With the count at 0, the button stays off after 11 seconds, which is longer than the
		// cooldown seen above.
		Exec("wait 11");
		Assert.False(Slot(1).button.interactable);

		// A slot without a cooldown is ready again at once; a rocket whose collider is on is in its own
		// blast and goes off once.
		Player.Host.Start("Mission1");
		Slot(1).Init(2, 0);
		Exec("click " + Bar + "Ability2", "wait 0.1");
		Assert.True(Slot(1).button.interactable);
		tank = Enemy(Tank, new Vector3(3, 0, 8));
		Exec("click " + Bar + "Ability1");
		// The rockets are reached through the ability instance that the click created, before the
		// drag fires them.
		foreach (GameObject rocket in GameObject.Find("Airstrike(Clone)").GetComponent<AbilityAirstrike>().bullets)
			rocket.GetComponent<Collider>().enabled = true;
		Exec("drag 100 650 " + DropPoint(new Vector3(3, 0, 8)));
		Exec("wait 2.5");
		// The result is the same 130 as before, 200 − (30 + 0.2 × 200), so one rocket's 70 lands
		// only once.
		Assert.Equal(130, Health(tank), 1);
	}

	[Fact]
	public void SlotsFollowTheModeAndTheForcedSetAndPauseIgnoresClicks()
	{
		Player.Host.Start("Mission1");
		Assert.False(Slot(2).gameObject.activeSelf);
		// Mode 1 is stored before the next Start, and that Start then shows the third slot with an
		// unlimited count.
		PlayerPrefs.SetInt("Mode", 1);
		PlayerPrefs.Save();
		Player.Host.Start("Mission1");
		Assert.True(Slot(2).gameObject.activeSelf);
		Assert.Equal("∞", Slot(2).countText.text);
		Player.Host.Start("Mission3");
		// Mission3 forces its own set of abilities onto the bar, listed in slot order.
		Assert.Equal(new[] { "Laser", "Mine", "Fence" }, Array.ConvertAll(AbilityManager.Instance.abilityButtons, b => b.targetAreaPrefab.name));
		// While the time machine is frozen, the click neither closes the bar nor creates a laser.
		TimeMachine.Instance.SetEvent(TimeMachine.EventState.freeze);
		Exec("click " + Bar + "Ability1");
		Assert.True(AbilityManager.Instance.abilitysObject.activeSelf);
		Assert.Null(GameObject.Find("Laser(Clone)"));
	}

	[Fact]
	public void SeekerLocksOnAllowedTargetsAirFirstAndWithoutOneSpendsNothing()
	{
		Player.Host.Start("Mission2");
		BEEnemy submarine = Enemy(Submarine, new Vector3(0, 0, 8));
		// With only a submarine on the field, the seeker finds no target it accepts, so the use is
		// refused.
		Use(1, new Vector3(0, 0, 8));
		Assert.Equal(3, Slot(1).GetCount());
		Assert.True(Slot(1).button.interactable);
		Assert.Null(GameObject.Find("Seeker(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		BEEnemy tank = Enemy(Tank, new Vector3(3, 0, 8)), helicopter = Enemy(Helicopter, new Vector3(-3, 4, 8));
		Use(1, new Vector3(0, 0, 8));
		Assert.Equal(2, Slot(1).GetCount());
		// After 3 seconds the helicopter and the tank have both taken damage, and the submarine
		// still has its 150.
		Exec("wait 3");
		Assert.Equal(20, Health(helicopter), 1);
		Assert.Equal(140, Health(tank), 1);
		Assert.Equal(150, Health(submarine));
	}

	[Fact]
	public void AreaSlowsTheEnemiesInsideOnly()
	{
		Player.Host.Start("Mission2");
		Use(0, new Vector3(0, 0, 0));
		GameObject area = GameObject.Find("Area(Clone)");
		Assert.True(area.transform.Find("Range").gameObject.activeSelf);
		BEEnemy submarine = Enemy(Submarine, new Vector3(-20, 0, -10));
		// Puts the submarine on the level's path so that it moves through the area placed at the
		// origin.
		submarine.GetComponent<BEPathFollower>().Init(GameObject.Find("PathAstar").GetComponent<BEPath>(), 0);
		AIPath ai = submarine.GetComponent<AIPath>();
		Assert.Equal(4, ai.speed);
		Exec("wait 6");
		// Inside the area its speed is 4 × 0.4 = 1.6, checked to three decimals. Once it has left,
		// the speed is back to 4.
		Assert.Equal(1.6f, ai.speed, 3);
		Exec("wait 12");
		Assert.Equal(4, ai.speed);
	}

	[Fact]
	public void LaserBurnsWhereItAimsAndFollowsItsDraggedTarget()
	{
		Player.Host.Start("Mission3");
		BEEnemy first = Enemy(Tank, new Vector3(0, 0, 8)), second = Enemy(Tank, new Vector3(8, 0, 8));
		// Fired with the sound off, and the sound switched on while it burns.
		string[] sound = { "click Canvas/PanelInGame/ButtonPause", "click Canvas/UIOption/Dialog/ToggleSound", "click Canvas/UIOption/Dialog/ButtonContinue" };
		Exec(sound);
		Use(0, new Vector3(0, 0, 8));
		Exec("wait 2.5");
		Exec(sound);
		// Only the aimed tank burns. The second tank, 8 units to the side, is untouched.
		Assert.True(Health(first) < 200);
		Assert.Equal(200, Health(second));
		// The drag starts over the first tank, where the beam aims, and ends over the second, so
		// the beam moves to burn there.
		Vector3 from = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 8)), to = Camera.main.WorldToScreenPoint(new Vector3(8, 0, 8));
		Exec(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
		Exec("wait 2");
		Assert.True(Health(second) < 200);
		Exec("wait 3");
		// After the beam's time runs out, its target marker is gone.
		Assert.Null(GameObject.Find("BeamTarget"));
	}

	[Fact]
	public void MinesGoOffOnTouchAndFenceStuns()
	{
		Player.Host.Start("Mission3");
		Use(1, new Vector3(0, 0, 8));
		GameObject mines = GameObject.Find("Mine(Clone)");
		// Tanks are placed on the main mine and on one sub-mine, so that each mine goes off on
		// touch.
		BEEnemy onMain = Enemy(Tank, mines.transform.Find("Mine").position), onSub = Enemy(Tank, mines.transform.Find("SubMine1").position);
		Exec("wait 0.5");
		// damageDirect 40 and 0.2 of 200; a sub-mine scales both by 0.3.
		Assert.Equal(120, Health(onMain), 1);
		// Sub-mine: 0.3 × (40 + 40) = 24, so 200 − 24 = 176. Main mine: 200 − 80 = 120.
		Assert.Equal(176, Health(onSub), 1);
		// The main mine is removed once it has gone off.
		Assert.Null(mines.transform.Find("Mine"));

		Use(2, new Vector3(0, 0, 14));
		// The jeep is placed on the fence's first barrier.
		BEEnemy jeep = Enemy(Jeep, GameObject.Find("Fence(Clone)").transform.Find("Barrier1").position);
		Exec("wait 0.5");
		// The stun turns the path follower off within 0.5 seconds and back on by 1.7 seconds.
		Assert.False(jeep.GetComponent<BEPathFollower>().enabled);
		Exec("wait 1.2");
		Assert.True(jeep.GetComponent<BEPathFollower>().enabled);
	}
}
