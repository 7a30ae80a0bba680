using UnityEngine;

/// <summary>
/// Reward of a single skipped run; the OK button shows once its reward animation ends.
/// </summary>
public class SkipResultOnePanel : BasePanel
{
	public SkipRewardScrollItem	RewardItem;
	public GameObject			OkButton;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		LD.EFGameSkip.Ack ack = data as LD.EFGameSkip.Ack;

		OkButton.SetActive(false);
		UIEventListener.Get(OkButton).onClick = (GameObject go) => { CloseClick(); };

		if (ack == null || ack.rewards.Count == 0)
		{
			OkButton.SetActive(true);
			return;
		}

		RewardItem.name = "0";
		RewardItem.SetReward(ack.rewards[0], GetComponent<UIPanel>().depth + 1);
		RewardItem.StartDirection();
	}

	public void EndDirection(int iIndex)
	{
		OkButton.SetActive(true);
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}
