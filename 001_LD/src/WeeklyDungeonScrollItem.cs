/*
 * Displays one weekly dungeon row and keeps its dungeon data and day so the map panel can read
 * them back.
 */
using UnityEngine;
using LitJson;
using LD;



public class WeeklyDungeonScrollItem : MonoBehaviour 
{
	public UISprite				bgSprite;
	public UISprite				posTypeSprite;
	public UILabel				titleLabel;
	public UILabel				descLabel;
	public UISprite				selectSprite;

	[HideInInspector]
	public RowDataContainer.DungeonInfo.DataSegment dungeonData;

	[HideInInspector]
	public int dayOfWeek = -1;

	public void Set(RowDataContainer.DungeonInfo.DataSegment _dungeonData, int _dayOfWeek)
	{
		dungeonData = _dungeonData;
		dayOfWeek	= _dayOfWeek;
		
		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeSprite, dungeonData.Thumbnail);
		titleLabel.text			= TableManager.ParseUICode("DAY_OF_WEEK_" + dayOfWeek);
		descLabel.text			= dungeonData.Name;
		
		// Even days get the first color and odd days the second, so day 2 and day 3 differ.
		bgSprite.color			= dayOfWeek % 2 == 0 ? Variable.GetColor(100, 168, 62) : Variable.GetColor(62, 151, 168);

	}


	public void SelectSpriteActive(bool isActive)
	{
		selectSprite.gameObject.SetActive(isActive);
	}
}
