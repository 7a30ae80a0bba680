/*
 * One row of the ruins member list, showing a participant's portrait, level, name, best score and
 * rank, with a visit button that opens that user's summary.
 */
using UnityEngine;

public class MainMemberListItem : BaseUIObject {
	public UILabel				kRankMajorLabel;
	public UILabel				kRankMinorLabel;
	public UILabel				kPortraitLevelLabel;
	public UISprite				kPortraitSprite;
	public UISprite				kPortraitBackColorSprite;
	public UISprite				kReEnterSprite;
	public UILabel				kUserNameLabel;
	public UILabel				kUserPointLabel;
	public UIButton				kVisitButton;
	/// <summary>
	/// Set in InitializeWidgets and read by Callback_VisitToUser.
	/// </summary>
	protected long				lUserID;				// 방문할 유저의 ID



	public void InitializeWidgets(LD.EFFriendBossList.Join kMember, int iRankNumber)
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(kPortraitSprite, kPortraitBackColorSprite, kMember.delegatee);
		// The re-entry marker shows when num is above 1.
		kReEnterSprite.gameObject.SetActive((kMember.num > 1));
		SetRankLabel(iRankNumber);
		kUserNameLabel.text = kMember.nick;
		kUserPointLabel.text = kMember.max.ToString();
		kPortraitLevelLabel.text = kMember.level.ToString();
		lUserID = kMember.uid;

		// The visit button is disabled on the player's own row.
		kVisitButton.isEnabled = (lUserID != Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
	}

	private void SetRankLabel(int rank)
	{
		// The style is reset first so a reused row does not keep the gradient or width of an
		// earlier rank.
		kRankMajorLabel.text = string.Empty;
		kRankMinorLabel.applyGradient = false;
		kRankMinorLabel.color = Variable.GetColor(253, 204, 137);
		kRankMinorLabel.width = 40;

		// Rank 0 shows only a dash.
		if (rank == 0)
		{
			kRankMinorLabel.text = "-";
		}
		else if (rank == 1)
		{
			// Ranks 1 to 3 put the digit in the major label and only the ordinal suffix, with a
			// gradient, in the minor label.
			kRankMajorLabel.gradientBottom = Variable.GetColor(216, 127, 38);
			kRankMinorLabel.applyGradient = true;
			kRankMinorLabel.color = Variable.GetColor(255, 255, 255);
			kRankMinorLabel.gradientBottom = Variable.GetColor(216, 127, 38);

			kRankMajorLabel.text = "1";
			kRankMinorLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 2)
		{
			kRankMajorLabel.gradientBottom = Variable.GetColor(186, 186, 186);
			kRankMinorLabel.applyGradient = true;
			kRankMinorLabel.color = Variable.GetColor(255, 255, 255);
			kRankMinorLabel.gradientBottom = Variable.GetColor(186, 186, 186);

			kRankMajorLabel.text = "2";
			kRankMinorLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 3)
		{
			kRankMajorLabel.gradientBottom = Variable.GetColor(57, 132, 255);
			kRankMinorLabel.applyGradient = true;
			kRankMinorLabel.color = Variable.GetColor(255, 255, 255);
			kRankMinorLabel.gradientBottom = Variable.GetColor(57, 132, 255);

			kRankMajorLabel.text = "3";
			kRankMinorLabel.text = Util.GetOrdinal(rank);
		}
		else
		{
			// From rank 4 up, the minor label holds the number and suffix together and is widened
			// to 80; for example, 12 gives "12" followed by Util.GetOrdinal(12).
			kRankMinorLabel.text = rank.ToString() + Util.GetOrdinal(rank);
			kRankMinorLabel.width = 80;
		}
	}

	public void Callback_VisitToUser()
	{
		// 방문 요청
		Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(lUserID);
	}
}
