/*
 * Fills one row of the immortal step jump list. A null goods row becomes the "no jump" entry named
 * "00000". Any other row is named by its zero-padded ID, for example 12 gives "00012", and
 * labelled with that ID. SetNoneJumpItem makes an info row named "99999" that shows a step number.
 */
using UnityEngine;

public class ImmortalJumpItem : MonoBehaviour 
{
	public UILabel label;
	public UISprite bgSprite;

	[HideInInspector]
	public RowDataContainer.Goods.DataSegment goodsData;

	public void SetJumpItem(RowDataContainer.Goods.DataSegment _goodsData)
	{
		goodsData = _goodsData;

		bgSprite.gameObject.SetActive(false);

		if(goodsData == null)
		{
			name = "00000";
			
			label.text = TableManager.ParseUICode("Immortal_UI_21");

		}
		else
		{
			name = goodsData.ID.ToString("00000");

			label.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_34", false), new object[] { goodsData.ID.ToString() });

			int StageOrder = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder;
			// Steps above the max level allowed for the last selected stage's order are struck
			// through with NGUI [s] tags.
			if(Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(StageOrder) < goodsData.ID)
			{
				label.text = "[s]" + label.text + "[/s]";
			}
		}
	}

	public void SetNoneJumpItem(int Step)
	{
		bgSprite.gameObject.SetActive(false);

		name = "99999";

		label.text = "(" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_35", false), new object[] { Step.ToString() }) + ")";
	}
}
