using System;
using UnityEngine;
using Xunit;

// The chat panel against the game server stand-in: the channel joined as ChatManager connects (EFGetChannelIdx, then
// EFChannelJoin over the WebSocket), a line typed into the panel's input and sent with Return, relayed back by the
// stand-in as EFChannelMsgRecv, shown in the panel's list.
public class ChatJobsTests : JobTests
{
	[Fact]
	public void ChatPanelSendsALineAndShowsItRelayed()
	{
		ChatManager kChat = Singleton<GameManager>.instance.ChatManager;
		kChat.ConnectChannel();
		World.Pump(() => kChat.ChannelID == 1);

		kUI.ShowPanel(UI_PANEL.CHAT_PANEL);
		World.Pump(() => kUI.GetPanel(UI_PANEL.CHAT_PANEL) != null);
		ChatPanel kPanel = kUI.GetPanel(UI_PANEL.CHAT_PANEL).GetComponent<ChatPanel>();
		Assert.Equal("1", kPanel.channelLabel.text);

		Assert.True(UICamera.Type(kPanel.ChatInput.gameObject, "hello there"));
		Input.SimulateKeyDown(KeyCode.Return);
		World.Pump(() => kPanel.ChatInput.value == string.Empty);
		Input.SimulateKeyUp(KeyCode.Return);

		// A row of the list shows the sender's nick and the decoded line.
		Common_ChatLabel kRow = null;
		World.Pump(() => (kRow = Array.Find(kPanel.chatListRoot.GetComponentsInChildren<Common_ChatLabel>(), c => c.ChatLabel.text == "hello there")) != null);
		Assert.EndsWith(Singleton<GameManager>.instance.NetdataManager.GetAccount().nick + " : ", kRow.NickLabel.text);
	}

	// The login's last step (the heroes' details, then the lobby) joins the general channel; a line sent from the
	// chat's general tab, opened over the lobby, comes back, and the chat closes back to the lobby.
	[Fact]
	public void LoginJoinsTheChatWhichClosesBackToTheLobby()
	{
		ChatManager kChat = Singleton<GameManager>.instance.ChatManager;
		Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
		World.Pump(() => kUI.GetPanel(UI_PANEL.MAIN_PANEL) != null && kChat.ChannelID == 1);

		ChatPanel kPanel = kUI.ShowPanel(UI_PANEL.CHAT_PANEL).GetComponent<ChatPanel>();
		Assert.True(UICamera.Click(kPanel.tabButton[1]));
		Assert.True(UICamera.Type(kPanel.ChatInput.gameObject, "hello lobby"));
		Assert.True(UICamera.Click(kPanel.inputGroup.transform.Find("SendButton").gameObject));
		World.Pump(() => kChat.messageNormalList.Exists(o => o is LD.EFChannelMsgRecv));
		kPanel.OnEscape();
		World.Pump(() => kUI.GetPanel(UI_PANEL.CHAT_PANEL) == null);
		Assert.NotNull(kUI.GetPanel(UI_PANEL.MAIN_PANEL));
	}
}
