using System.Collections.Generic;
using Xunit;

// The account and character acks, decoded as the login and LDNetworkManager decode them, go into
// NetDataManager; the lobby then reads its team, characters and currencies back from it.
public class NetDataTests
{
	const string strAccountAck = "{\"result\":\"success\",\"account\":{\"uid\":1001,\"nick\":\"Tester\",\"level\":7,\"exp\":1234,"
		+ "\"lastQuestIdx\":3,\"quest\":{\"idx\":3,\"value1\":2},\"charGrps\":[101,102,103],"
		+ "\"lastTeam\":{\"slots\":[{\"charGrp\":102},{\"charGrp\":101}]},\"assets\":{\"1\":5000,\"2\":30}}}";

	const string strCharacterAck = "{\"result\":\"success\",\"characters\":{"
		+ "\"101\":{\"charGrp\":101,\"grade\":2,\"level\":10,\"exp\":500,\"soulStone\":4,\"active\":{\"1001\":{\"level\":3}}},"
		+ "\"102\":{\"charGrp\":102,\"grade\":1,\"level\":8},"
		+ "\"103\":{\"charGrp\":103,\"grade\":0,\"soulStone\":12}}}";

	[Fact]
	public void AccountAndCharacterAcksAreReadBackAsTheLobbyDoes()
	{
		NetDataManager kNetData = new NetDataManager();
		kNetData.Init();

		kNetData.SetAccount(NJson.Decode<LD.EFAccountData.Ack>(strAccountAck).account);

		// LDNetworkManager.CharacterListReq asks for the account's character groups.
		LD.EFCharacterDetail.Req req = new LD.EFCharacterDetail.Req();
		req.charGrps.AddRange(kNetData.GetCharacterGroupIndexList());
		Assert.Equal(new List<int> { 101, 102, 103 }, req.charGrps);

		kNetData.SetCharacterList(NJson.Decode<LD.EFCharacterDetail.Ack>(strCharacterAck).characters);

		Assert.Equal("Tester", kNetData.GetNickName());
		Assert.Equal(1001L, kNetData.GetAccountUID());
		Assert.Equal(3, kNetData.GetQuest().idx);

		// The lobby places the last team; characters with grade 0 stay out of teams.
		Assert.Equal(new[] { 102, 101 }, kNetData.GetAccLastTeamCharGroupArray());
		Assert.Equal(10, kNetData.GetCharacter(101).level);
		Assert.Equal(0, kNetData.GetCharacter(103).grade);
		Assert.Equal(2, kNetData.GetUseAbleCharacterList().Count);
		Assert.Equal(3, kNetData.GetMyCharacterSkillLevel(101, 1001));
		Assert.Equal(0, kNetData.GetMyCharacterSkillLevel(101, 1002));

		// Currency checks compare the account's assets; soul stones are held by the character.
		Assert.Equal(5000, kNetData.GetCurrency(1));
		Assert.True(kNetData.CheckCurrency(2, 30));
		Assert.False(kNetData.CheckCurrency(2, 31));
		Assert.Equal(12, kNetData.GetCurrency(9, 103));
	}
}
