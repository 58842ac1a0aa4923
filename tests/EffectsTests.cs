/*
 * Checks camera control, the menu's showcase camera, scene-loading actions and visual effects
 * against numbers read straight from the running scene. The camera test feeds scroll steps and
 * two-finger touches, then reads the field of view and the pitch. The effect test calls a wave,
 * kills an enemy, and reads shader values, texture offsets and mesh vertex counts. The path test
 * edits a BEPath with Application.isPlaying off and restores it in finally, then shows that edits
 * do nothing once play mode is back.
 */
using System.Linq;
using BE;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class EffectsTests : PlayerTest
{
	[Fact]
	public void WheelAndPinchZoomAndTiltTheCameraAndTheHudButtonResetsIt()
	{
		Player.Host.Start("Mission1");
		Camera cam = Camera.main;
		Vector3 start = cam.transform.position;
		Exec("scroll 1");
		// One scroll step narrows the view by 2.5 degrees, from 60 to 57.5, and lowers the pitch
		// by a third of that, to 60 - 0.833.
		Assert.Equal(57.5f, cam.fieldOfView, 3);
		Assert.Equal(60 - 2.5f / 3, cam.transform.rotation.eulerAngles.x, 2);
		// Fingers 180 px apart move to 200: zoom in by 20 * 0.5 degrees, tilt by a third of that.
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(500, 360), deltaPosition = new Vector2(-10, 0), phase = TouchPhase.Moved },
			new Touch { fingerId = 1, position = new Vector2(700, 360), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved });
		// One frame processes the touches; then they are cleared so that later frames see no
		// fingers.
		Engine.Frame();
		Input.SetTouches();
		Assert.Equal(47.5f, cam.fieldOfView, 3);
		// 57.5 - 10 = 47.5, and the pitch drops by another 10 / 3 ≈ 3.33, to about 55.83.
		Assert.InRange(cam.transform.rotation.eulerAngles.x, 55.8f, 55.9f);
		Exec("scroll 10");
		// Ten more steps would pass both limits (47.5 - 25 = 22.5), so the view stops at 30
		// degrees and the pitch at 50.
		Assert.Equal(30, cam.fieldOfView, 3);
		Assert.Equal(50, cam.transform.rotation.eulerAngles.x, 2);
		Exec("click Canvas/PanelInGame/ButtonResetCamera");
		Assert.Equal(60, cam.transform.rotation.eulerAngles.x, 2);
		Assert.Equal(start, cam.transform.position);
	}

	[Fact]
	public void FollowCameraTrailsItsTargetAndEscapeQuitsTheMainMenu()
	{
		Player.Host.Start("Stage");
		Transform cam = Camera.main.transform, model = GameObject.Find("Showcase/Model").transform;
		Exec("wait 1.5");
		// The showcase model bobs on sin(time), and the camera trailing it sits between 10.2 and
		// 10 plus the model's height.
		Assert.Equal(Mathf.Sin(Time.time), model.localPosition.y, 3);
		Assert.InRange(cam.position.y, 10.2f, 10 + model.position.y);
		Exec("key Escape");
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TapOnTheSignLoadsItsSceneAndADestroyedExecutorRunsItsActionsUnlessQuitting()
	{
		Player.Host.Start("Mission1");
		// where returns the sign's screen point, which is trimmed and passed to tap.
		Exec("tap " + Exec("where SignMenu").Trim());
		Exec("wait 0.1");
		Assert.Equal("Stage", SceneManager.GetActiveScene().name);

		// A destroyed object carrying a LoadLevelAction loads Stage, except after quit, when the
		// scene stays Mission1.
		foreach (bool quit in new[] { false, true })
		{
			Player.Host.Start("Mission1");
			GameObject go = GameObject.Find("StopCamera");
			go.AddComponent<LoadLevelAction>().levelName = "Stage";
			if (quit)
				Exec("quit");
			// At quit the player destroys every object, as Unity does.
			UnityEngine.Object.Destroy(go);
			// Destruction and the scene load each take effect at a frame boundary, hence two
			// frames.
			Engine.Frame();
			Engine.Frame();
			Assert.Equal(quit ? "Mission1" : "Stage", SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void WakeFadesInAndStaysBehindADeadEnemyTrailEasesItsTintAndFogAndPathScroll()
	{
		Player.Host.Start("Mission1");
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		Exec("wait 1");
		// Two clicks on the first indicator call the first wave; its first enemy under Spawn is
		// taken as the jeep.
		BEEnemy jeep = GameObject.Find("Spawn").GetComponentsInChildren<BEEnemy>()[0];
		WaveParticles wake = jeep.GetComponentInChildren<WaveParticles>();
		float dissolve = wake.particlesRend[0].material.GetFloat(Shader.PropertyToID("_DissolveIntensity"));
		// One second in, the wake's dissolve is part way (0.1 to 0.9), and it rises over the next
		// half second.
		Assert.InRange(dissolve, 0.1f, 0.9f);
		Exec("wait 0.5");
		Assert.True(wake.particlesRend[0].material.GetFloat(Shader.PropertyToID("_DissolveIntensity")) > dissolve);

		// A killing hit detaches the wake and stops its particles; after 3.1 seconds it is back
		// under the jeep and playing again.
		jeep.GetComponent<BEHealth>().OnDamage(10000, Vector3.zero, DamageType.Normal);
		Assert.Null(wake.transform.parent);
		Assert.False(wake.GetComponent<ParticleSystem>().isPlaying);
		Exec("wait 3.1");
		Assert.Equal(jeep.transform, wake.transform.parent);
		Assert.True(wake.GetComponent<ParticleSystem>().isPlaying);

		float fog = Shader.GetGlobalFloat("fogUV");
		Material road = GameObject.Find("Paths/PathRoad").GetComponent<Renderer>().materials[0];
		float uv = road.GetTextureOffset("_MainTex").y;
		Exec("wait 1");
		// In one second fogUV rises by 0.03 and the road texture scrolls 4 units down.
		Assert.Equal(fog + 0.03f, Shader.GetGlobalFloat("fogUV"), 2);
		Assert.Equal(uv - 4, road.GetTextureOffset("_MainTex").y, 1);
		Assert.Equal(12, GameObject.Find("Paths/PathRoad").GetComponent<MeshFilter>().sharedMesh.vertices.Length);

		Player.Scenes.PlaceTower(TowerID.Rocket, new Vector3(-5, 0, 5));
		TrailRenderer trail = null;
		// Polls every half second, for up to 15 seconds, for an active root whose name starts with
		// BulletRocket, and takes its trail.
		for (int i = 0; i < 30 && trail == null; i++)
		{
			Exec("wait 0.5");
			trail = Engine.Roots().Where(r => r.name.StartsWith("BulletRocket") && r.activeSelf).Select(r => r.GetComponentInChildren<TrailRenderer>()).FirstOrDefault();
		}
		Color tint = trail.material.GetColor("_TintColor");
		Exec("wait 0.2");
		Color later = trail.material.GetColor("_TintColor");
		// Over 0.2 seconds the trail's green and alpha fall while red stays at 1.
		Assert.True(later.g < tint.g && later.a < tint.a && later.r == 1);
	}

	[Fact]
	public void PathEditingWorksOutOfPlayModeOnlyAndBuildsLineAndCurveMeshes()
	{
		Player.Host.Start("Mission1");
		BEPath path = new GameObject("PathNew", typeof(BEPath)).GetComponent<BEPath>();
		try
		{
			Application.isPlaying = false;
			// AddPoint on a new path leaves four points, Point0001 to Point0004, and a line mesh
			// of 8 vertices, two per point.
			path.AddPoint();
			Assert.Equal(new[] { "Point0001", "Point0002", "Point0003", "Point0004" }, path.Points.Select(p => p.name));
			Assert.Equal(8, path.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
			path.InsertPoint(2);
			// The inserted point sits halfway between its neighbours, at x 0.5, and the last point
			// stays at x 1.
			Assert.Equal(new Vector3(0.5f, 0, 0), path.Points[2].localPosition);
			Assert.Equal(new Vector3(1, 0, 0), path.GetStart().parent.Find("Point0004").localPosition);
			path.InsertPoint(0);
			Assert.Equal(new Vector3(-1.1f, 0, 0), path.Points[0].position);
			// RemovePoint(3) returns 1; after another removal the x values are -1.1, -1, 0 and 1,
			// and a further removal still leaves 4 points.
			Assert.Equal(1, path.RemovePoint(3));
			path.RemovePoint();
			Assert.Equal(new[] { -1.1f, -1, 0, 1 }, path.Points.Select(p => p.position.x));
			Assert.Equal(4, path.transform.childCount);
			path.RemovePoint();
			Assert.Equal(4, path.Points.Count);

			path.splineMode = BEPath.SplineMode.CatmulRom;
			path.Build();
			// Catmull-Rom gives 20 steps per segment plus one end point, with two vertices each: 3
			// segments give 2 * 61 = 122.
			Assert.Equal(2 * (3 * 20 + 1), path.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
			path.Loop = true;
			path.Build();
			Mesh mesh = path.GetComponent<MeshFilter>().sharedMesh;
			// Looping adds the segment back to the start, 2 * 81 = 162 vertices, and the last
			// pair's first vertex repeats the first.
			Assert.Equal(2 * (4 * 20 + 1), mesh.vertices.Length);
			Assert.Equal(mesh.vertices[0], mesh.vertices[mesh.vertices.Length - 2]);
		}
		finally
		{
			Application.isPlaying = true;
		}
		// With play mode back on, InsertPoint and RemovePoint change nothing: RemovePoint returns
		// 0 and the count stays 4.
		path.InsertPoint(1);
		Assert.Equal(0, path.RemovePoint(1));
		Assert.Equal(4, path.Points.Count);
	}
}
