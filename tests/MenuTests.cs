using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MenuTests
{
	public MenuTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
	}

	[Fact]
	public void StartLoadsStageAndEscapeOpensQuitMessage()
	{
		Player.Host.Start("Menu");
		Player.Host.Exec("key Escape");
		Assert.True(GameObject.Find("Canvas").transform.Find("UIMessage").gameObject.activeSelf);
		Player.Host.Exec("click Canvas/UIMessage/ButtonNo");
		Assert.False(GameObject.Find("Canvas").transform.Find("UIMessage").gameObject.activeSelf);
		Player.Host.Exec("click Canvas/ButtonStart");
		Player.Host.Exec("wait 0.1");
		Assert.Equal("Stage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
