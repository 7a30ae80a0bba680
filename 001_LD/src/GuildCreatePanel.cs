/*
 * Lists recommended guilds and opens the find and create popups. Init calls SelectRefresh, which
 * clears the grid and sends a recommendation request, and RecommendClanGetAck then adds one list
 * item per returned clan summary.
 */
using UnityEngine;
using TextInterpretor;

public class GuildCreatePanel : BasePanel
{
	public UIScrollView			scrollView;
	public UIGrid				grid;

	public GameObject			scrollListItemPref;
	
	public override void Init( UI_PANEL panel, object data )
	{		
		base.Init( panel, data );
		
		SelectRefresh();
	}
	
	//! 새로 고침.
	public void SelectRefresh()
	{
		NGUITools.RemoveAllChild(grid.gameObject);
		
		LD.EFRecommendClanGet.Req   req   = new LD.EFRecommendClanGet.Req();			
		req.SetCallBack( RecommendClanGetAck );
			
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	
	//! 추천 세력 리스트 요청 응답. 
	private void RecommendClanGetAck(string data)
	{
		LD.EFRecommendClanGet.Ack	ack   = NJson.Decode<LD.EFRecommendClanGet.Ack>(data);
		
		// A null list leaves the grid empty, as SelectRefresh already cleared it.
		if(ack.clans == null)
			return;
		
		foreach( LD.ClanSummary info in ack.clans )
		{		
			GameObject obj		= NGUITools.AddChild(grid.gameObject, scrollListItemPref);			
			obj.GetComponent<GuildInfoListItem>().Set( info );
		}
	
		// Resets the scroll view and lays out the grid once, after every item has been added.
		scrollView.ResetPosition();
		grid.Reposition();					
	}
	
	//! 찾기 선택. 
	public void SelectFind()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_FIND_POPUP_PANEL, null);	
	}
	
	//! 생성 선택. 
	public void SelectCreate()
	{		
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL, null);
	}
}
