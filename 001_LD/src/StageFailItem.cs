using UnityEngine;

/// <summary>
/// One piece of advice on the defeat screen (the stage's AdviceType/AdviceValue rows): its text is
/// the UI code "Stage_Advice_&lt;type&gt;", and its button leaves the battle for the lobby screen
/// that helps (AdvicePanel of each kind).
/// </summary>
public class StageFailItem : MonoBehaviour
{
	public UILabel		DescLabel;
	public GameObject	GoButton;

	protected int								iAdviceType;
	protected int								iAdviceValue1;
	protected int								iAdviceValue2;
	protected LD.GameEnd.Ack					kEndAck;
	protected RowDataContainer.StageInfo.DataSegment	kStageData;

	protected virtual UI_PANEL AdvicePanel { get { return UI_PANEL.MAIN_PANEL; } }

	public virtual void Set(int adviceType, int adviceValue1, int adviceValue2, LD.GameEnd.Ack endAck, RowDataContainer.StageInfo.DataSegment stageData)
	{
		iAdviceType = adviceType;
		iAdviceValue1 = adviceValue1;
		iAdviceValue2 = adviceValue2;
		kEndAck = endAck;
		kStageData = stageData;

		if (DescLabel != null)
			DescLabel.text = TableManager.ParseUICode("Stage_Advice_" + adviceType.ToString());

		if (GoButton != null)
			UIEventListener.Get(GoButton).onClick = GoClick;
	}

	protected virtual void GoClick(GameObject go)
	{
		StageFailPanel.SetEndInfo(kEndAck, kStageData);

		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", AdvicePanel, GameLoadingPanel.LoadType.TYPE_LOBBY);
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}
}

public class StageFailTrainningItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.TRAINING_PANEL; } }
}

public class StageFailReforgeItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.CHARACTER_LIST_PANEL; } }
}

public class StageFailMakeItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.CHARACTER_LIST_PANEL; } }
}

public class StageFailAttributeItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.STAGE_MAP_PANEL; } }
}

/// <summary>
/// Hero advice: the heroes list, the lucky box, or the team screen, by advice type.
/// </summary>
public class StageFailCharacterItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel
	{
		get
		{
			switch (iAdviceType)
			{
				case STAGE_ADVICE_TYPE.DEALER_ADVICE_LUCKYBOX:
				case STAGE_ADVICE_TYPE.TANKER_ADVICE_LUCKYBOX:
					return UI_PANEL.LUCKY_BOX_PANEL;
				case STAGE_ADVICE_TYPE.DEALER_ADVICE_TEAMPANEL:
				case STAGE_ADVICE_TYPE.TANKER_ADVICE_TEAMPANEL:
					return UI_PANEL.STAGE_MAP_PANEL;
				default:
					return UI_PANEL.CHARACTER_LIST_PANEL;
			}
		}
	}
}

public class StageFailJewelItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.JEWEL_ADMIN_PANEL; } }
}

public class StageFailPackageItem : StageFailItem
{
	protected override UI_PANEL AdvicePanel { get { return UI_PANEL.SHOP_PANEL; } }
}
