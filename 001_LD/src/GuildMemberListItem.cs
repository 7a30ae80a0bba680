/*
 * Shows one guild member row from a ClanMember and keeps that member, so SelectSummary can open
 * the summary panel for its uid.
 */
using UnityEngine;

public class GuildMemberListItem : MonoBehaviour
{
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel nameLabel;
	public UILabel gradeLabel;
	public UILabel dateLabel;
	public UIButton summaryButton;

	LD.ClanMember member;

	public void Set(LD.ClanMember member)
	{
		this.member = member;
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee);
		accLevelLabel.text = "Lv." + member.level.ToString();
		nameLabel.text = member.nick;
		dateLabel.text = Util.ParseDateTimeLastAccess(member.lastAccess);
		gradeLabel.text = Util.GetGuildGradeString(member.grade);
		// The viewer's own row has its summary button disabled.
		if(member.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
		{
			summaryButton.isEnabled = false;
		}
	}

	public void SelectSummary()
	{
		Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(member.uid);
	}
}
