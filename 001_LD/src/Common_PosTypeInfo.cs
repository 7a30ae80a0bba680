/*
 * Shows a character position's icon and name, both looked up from the integer position value cast
 * to CHARACTER_POSITION.
 */
using UnityEngine;

public class Common_PosTypeInfo : MonoBehaviour 
{
	public UISprite iconSprite;
	public UILabel  label;

	#region Initialize Function
	private void Init()
	{
		
	} // Init
	#endregion

	public void SetPosType(int posType)
	{
		GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)posType));

		label.text = Util.GetPositionString((CHARACTER_POSITION)posType);
	} // SetPosType
}
