using BE;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
[Collection("engine")]
public class ScratchBuild
{
	ITestOutputHelper o; public ScratchBuild(ITestOutputHelper o) { this.o = o; System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.GetTempFileName()); }
	[Fact] public void Dbg()
	{
		Player.Host.Start("Mission1");
		o.WriteLine("gold " + SceneGame.Gold.Target());
		o.WriteLine(Player.Host.Exec("wait 0.1"));
		o.WriteLine("gold " + SceneGame.Gold.Target());
		Vector3 p = Camera.main.WorldToScreenPoint(Engine.FindPath("Platforms/Platform1").position);
		o.WriteLine(Player.Host.Exec("tap " + (int)p.x + " " + (int)p.y));
		o.WriteLine(Player.Host.Exec("wait 0.2"));
		Vector3 from = Engine.FindPath("Canvas/UICirclePopup/Band/damDrag240").position;
		Vector3 to = Camera.main.WorldToScreenPoint(new Vector3(-10, 0, -1));
		o.WriteLine(from + " " + to + " " + p);
		o.WriteLine(Player.Host.Exec("drag " + (int)from.x + " " + (int)from.y + " " + (int)to.x + " " + (int)to.y));
		o.WriteLine(Player.Host.Exec("ls Canvas/UICirclePopup/Band"));
	}
}
