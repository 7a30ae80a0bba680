/*
 * Character tooltip that fills its labels and icons from an LDCharacterProperty, built from either
 * a character gid or a standard character index. The Params layout is: [0] clickable flag, [1] gid
 * flag, [2] a long gid or an int index, and [4] an int level; [3] is not read. In clickable mode a
 * close button and a back collider appear. Escape or Backspace destroys the tooltip in any mode.
 */
using UnityEngine;

using LD;

public class LDCharacterTooltip : LDBaseTooltip
{
	public UILabel nameLabel;
	public UISprite charIconSprite;
	public UILabel levelLabel;
	public UILabel levelBaseLabel;
	public UISprite attIconSprite;
	public UILabel attLabel;
	
	public UISprite heroTypeIconSprite;
	public UILabel heroTypeLabel;
	public UISprite posTypeIconSprite;
	public UILabel posTypeLabel;
	
	public UILabel descTitleLabel;
	public UILabel descLabel;


	public GameObject CloseButton;
	public GameObject backColliderButton;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		
		long CharId = 0;
		int StdCharIdx = 0;
		int Level = 0;
		
		// These unboxing casts need the exact boxed types. For example, an int in slot 2 while the
		// gid flag is set makes the long cast throw.
		bool IsClickable = (bool)Params[0];
		bool IsGid = (bool)Params[1];
		
		if (IsGid) {
			CharId = (long)Params[2];
			Level = (int)Params[4];
		} else {
			StdCharIdx = (int)Params[2];
			Level = (int)Params[4];
		}

		// Both buttons are hidden first and shown only in clickable mode. The close button
		// destroys the whole tooltip object.
		CloseButton.SetActive(false);
		backColliderButton.SetActive(false);

		if (IsClickable) {
			CloseButton.SetActive(true);

			UIEventListener.Get(CloseButton).onClick = delegate(GameObject go) {
				Destroy(gameObject);
			};
			backColliderButton.SetActive(true);
		}
		
		LDCharacterProperty prop = null;
		if (!IsGid) {
			prop = new LDCharacterProperty(StdCharIdx);
		} else {
			prop = new LDCharacterProperty(CharId);
		}
		
		nameLabel.text = Util.GetCharacterName(prop);
		Singleton<GameManager>.instance.UIManager.SetIcon(charIconSprite, prop.CharacterIcon_Sq);
		levelLabel.text = Level.ToString();
		levelBaseLabel.text = TableManager.ParseUICode("N_D_UI_17", true);
		Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)prop.Attribute));
		attLabel.text = Util.GetAttriduteString((ATTRIBUTE)prop.Attribute, false);
		Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)prop.Hero));
		heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)prop.Hero);
		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)prop.Position));
		posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)prop.Position);
		
		descLabel.text = prop.Type_Explain;
		descTitleLabel.text = TableManager.ParseUICode("Spirit_UI_13", true);
	}


	/// <summary>
	/// Polled every frame. Releasing Escape or Backspace destroys the tooltip whether or not it is
	/// clickable.
	/// </summary>
	private void Update() {
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
		{
			Destroy(gameObject);
		}
	}
}
