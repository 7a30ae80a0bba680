/*
 * Shows a monster's class name and level, its position icon, a colored grade name and its
 * description. All of these come from the LinkInfo row in Params[0] and the LDCharacterProperty
 * built from that row's MonsterID.
 */
using UnityEngine;

public class LDMonsterTooltip : LDBaseTooltip
{
	public UILabel titleLabel;
	public UISprite posIconSprite;
	public UILabel gradeLabel;

	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);

		var data =  Params[0] as RowDataContainer.LinkInfo.DataSegment;
		var cp = new LDCharacterProperty(data.MonsterID);

		titleLabel.text = cp.ClassName + " Lv. " + data.MonsterLevel;
		Singleton<GameManager>.instance.UIManager.SetIcon(posIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)cp.Position));

		//2은 노멀, 3은 비전등급
		if (data.Monster_Grade <= 2)
			gradeLabel.color = Variable.GetColor(156, 255, 50);
		else if (data.Monster_Grade <= 3)
			gradeLabel.color = Variable.GetColor(255, 200, 50);
		else
			gradeLabel.color = Variable.GetColor(255, 98, 50);

		// The color above is picked by threshold: green for grade 2 or below, amber above 2 up to
		// 3, and orange-red above 3.
		gradeLabel.text = Util.GetMonsterGradeName(data.Monster_Grade);
        descLabel.text = cp.Type_Explain;
	}
}
