/*
 * Drives the menu scene through player commands: Escape opens the quit message, its No button
 * hides it again, and Start loads the Stage scene after a short wait.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MenuTests : PlayerTest
{
	[Fact]
	public void StartLoadsStageAndEscapeOpensQuitMessage()
	{
		Player.Host.Start("Menu");
		Exec("key Escape");
		Assert.True(GameObject.Find("Canvas").transform.Find("UIMessage").gameObject.activeSelf);
		Exec("click Canvas/UIMessage/ButtonNo");
		Assert.False(GameObject.Find("Canvas").transform.Find("UIMessage").gameObject.activeSelf);
		Exec("click Canvas/ButtonStart");
		Exec("wait 0.1");
		Assert.Equal("Stage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
