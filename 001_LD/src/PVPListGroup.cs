/*
 * Fills one opponent row in a PVP list: account icon with its background sprite, level, nickname,
 * team battle power, and rating points shown after a plus sign. The single-PVP overload keeps the
 * member in the member field. The multi-PVP overload does not store the member and reads the multi
 * PVP points instead.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class PVPListGroup : MonoBehaviour {
	public UISprite			accountIcon;
	public UILabel			accountLevelLabel;
	public UILabel			nameLabel;
	public UILabel			teamStrength;
	public UILabel			ratingLabel;
	
	[HideInInspector]
	public EFPvPBattleList.Member member;

	/// <summary>
	/// 리스트 정보 입력
	/// </summary>
	/// <param name="member">Member.</param>
	public void Set(EFPvPBattleList.Member member) {
		this.member = member;
		
		// The background sprite is found as a child named Background under the icon's parent.
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIcon, accountIcon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
		accountLevelLabel.text = member.level.ToString();
		nameLabel.text = member.nick;
		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), member.teamBP.ToString());
		// Rating comes from Util.GetPVPRatingPoint, given the player's own single PVP points and
		// the member's points.
		ratingLabel.text = "+" + Util.GetPVPRatingPoint(Singleton<GameManager>.instance.NetdataManager.GetPvP().points, member.points).ToString() + TableManager.ParseUICode("PVP_UI_26", true);
	}

	/// <summary>
	/// 멀티용 팀 정보 입력
	/// </summary>
	/// <param name="member">Member.</param>
	public void Set(EFMultiPvPBattleList.Ack.Member member) {
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIcon, accountIcon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
		accountLevelLabel.text = member.level.ToString();
		nameLabel.text = member.nick;
		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), member.teamBP.ToString());
		ratingLabel.text = "+" + Util.GetTeamPVPRatingPoint(Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points, member.points).ToString() + TableManager.ParseUICode("PVP_UI_26", true);
	}
}
