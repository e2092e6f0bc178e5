extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SettingsTests
{
	[Fact]
	public void MusicSwitchedOffInTheSettingsStaysOffAtTheNextStart()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "listener");
			Assert.True(SwitchMusic());
			// A new start: a new world and audio system, the city loaded again.
			MoveTests.EnterCity(gameServer, "listener");
			Assert.True(IcAudioSystem.Instance.GetMute(eAudioType.Music));
			Assert.False(SwitchMusic());
		}
	}

	// The city menu's system button, the music checkbox and the panel's close; whether it was on.
	static bool SwitchMusic()
	{
		IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
		EngineLoop.Frame(0.05f);
		GameObject music = GameObject.Find("GameWorld/UI Root/systempanel/m_backgroundMusic");
		bool on = music.GetComponent<UICheckbox>().isChecked;
		UICamera.Notify(music, "OnClick", null);
		GameObject.Find("GameWorld/UI Root/systempanel").SendMessage("OnClickClose", null);
		return on;
	}
}
