/*
 * Shows a popup list of immortal step jumps the player can pick, placed near a position passed in.
 * SetGrid adds a "no jump" row, then the IMMORTAL_STEP goods in ID order while each is within the
 * player's max level for the last selected stage order. The first step above that level is added
 * without a click handler and followed by a disabled info row, and the list ends there. Clicking a
 * row fires "ChangeStepValue" with 0 or the goods Index and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImmortalJumpPanel : BasePanel 
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject immortalJumpItem;
	public UISprite bgSprite;

	public GameObject alphaBgButton;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init (panel, data);
	
		SetGrid();
		SetBgSpriteSize();

		if(data != null)
		{
			// data must be a boxed Vector3 world position. The panel moves there, keeps its own z,
			// and is then raised 45 local units.
			Vector3 pos = (Vector3)data;
			
			this.gameObject.transform.position = Variable.GetVector3(pos.x,pos.y,this.gameObject.transform.position.z);
			this.gameObject.transform.localPosition += Variable.GetVector3(0,45,0);
		}

		// Tapping the background closes the panel.
		UIEventListener.Get(alphaBgButton).onClick = delegate(GameObject go) {
			CloseClick();
		};
	}

	private void SetGrid()
	{
		Util.RemoveAllChild(grid.gameObject);

		List<RowDataContainer.Goods.DataSegment> goodsList = new List<RowDataContainer.Goods.DataSegment>();
		goodsList.AddRange(TableManager.GetGoodsByCategory(GOODS_CATEGORY.IMMORTAL_STEP));
		goodsList.Sort((x,y) => x.ID.CompareTo(y.ID));

		GameObject noneJumpBtn = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
		noneJumpBtn.GetComponent<ImmortalJumpItem>().SetJumpItem(null);
		UIEventListener.Get(noneJumpBtn).onClick = JumpItemClick;

		int MaxLevel = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder;

		for(int i=0; i<goodsList.Count; i++)
		{
			RowDataContainer.Goods.DataSegment goodsData = goodsList[i];

			GameObject go = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
			go.GetComponent<ImmortalJumpItem>().SetJumpItem(goodsData);

			// Once a step is out of reach, the list stops. With a max level of 30 and IDs 10, 20,
			// 40 and 50, the rows are: none, 10, 20, 40 (not clickable) and an info row for 40.
			if(Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(MaxLevel) >= goodsData.ID)
			{
				UIEventListener.Get(go).onClick = JumpItemClick;
			}
			else
			{
				UIEventListener.Get(go).onClick = null;

				GameObject nonejump = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
				nonejump.GetComponent<ImmortalJumpItem>().SetNoneJumpItem((int)goodsData.ID);
				nonejump.collider.enabled = false;
				
				UIEventListener.Get(nonejump).onClick = null;
				break;
			}
		}

		scrollView.ResetPosition();
		grid.Reposition();
	}

	private void SetBgSpriteSize()
	{
		// 5 is max line
		if(grid.GetChildList().Count <= 5 )
		{
			// The height is the child count times cellHeight plus 20, so 3 rows at 60 give 200.
			// With more than five rows, the sprite keeps its current height.
			bgSprite.height = (int)((grid.transform.childCount * grid.cellHeight) + 20);
		}
	}


	private void JumpItemClick(GameObject go)
	{
		RowDataContainer.Goods.DataSegment readyToEvent = go.GetComponent<ImmortalJumpItem>().goodsData;
		if(readyToEvent == null)
		{
			// The "no jump" row carries null goods and is sent as step 0.
			EventListener.TriggerEvent("ChangeStepValue", 0);
		}
		else
		{
			EventListener.TriggerEvent("ChangeStepValue", readyToEvent.Index);
		}

		CloseClick();
	}

	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick();
	}
}
