/*
 * Shows one attribute's name and colour and a diagram of the attribute cycle it belongs to.
 * SetAttribute hides both layout groups and writes the name and colour to both labels. It then
 * turns on only the group for that attribute, rotates that group's frame sprite and fills its icon
 * slots through the game manager's UIManager. FIRE, WIND, EARTH and AQUA use the four-slot group.
 * LIGHT and DARK use the two-slot group.
 */
using UnityEngine;

public class Common_AttributeInfo : MonoBehaviour
{
	public GameObject fourGroup;
	public UISprite fourTopIconSprite;
	public UISprite fourRightIconSprite;
	public UISprite fourBotIconSprite;
	public UISprite fourLeftIconSprite;
	public UISprite fourframeSprite;
	public UILabel fourAttLabel;
	
	public GameObject twoGroup;
	public UISprite twoLeftIconSprite;
	public UISprite twoRightIconSprite;
	public UISprite twoframeSprite;
	public UILabel twoAttLabel;
	
	void Init ()
	{
	}

	public void SetAttribute(int AttributeType)
	{
		// Both groups are hidden first so a reused component never keeps the previous layout. A
		// value outside the six cases leaves both groups hidden, though the labels still get text
		// and colour.
		fourGroup.SetActive(false);
		twoGroup.SetActive(false);
		
		// Both labels are filled whatever the case, because only the active group's label is seen.
		fourAttLabel.text = Util.GetAttriduteString((ATTRIBUTE)AttributeType, false);
		fourAttLabel.color = Util.GetAttriduteColor((ATTRIBUTE)AttributeType);
		twoAttLabel.text = Util.GetAttriduteString((ATTRIBUTE)AttributeType, false);
		twoAttLabel.color = Util.GetAttriduteColor((ATTRIBUTE)AttributeType);
		
		switch((ATTRIBUTE)AttributeType)
		{
		case ATTRIBUTE.FIRE :
			fourGroup.SetActive(true);
			fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,0);
			Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
			break;
			
		case ATTRIBUTE.WIND :
			fourGroup.SetActive(true);
			fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,90);
			Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
				break;
				
		case ATTRIBUTE.EARTH :
			fourGroup.SetActive(true);
			fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,180);
			Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
				break;
							
		case ATTRIBUTE.AQUA :
			fourGroup.SetActive(true);
			fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,270);
			Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
			Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
				break;
				
		// The two-slot group puts the given attribute on the left and the other one of the pair on
		// the right. The frame is at 0 for LIGHT and turned 180 for DARK.
		case ATTRIBUTE.LIGHT :
			twoGroup.SetActive(true);
			twoframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,0);
			Singleton<GameManager>.instance.UIManager.SetIcon(twoLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.LIGHT));
			Singleton<GameManager>.instance.UIManager.SetIcon(twoRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.DARK));
			break;
			
		case ATTRIBUTE.DARK :
			twoGroup.SetActive(true);
			twoframeSprite.transform.localEulerAngles = Variable.GetVector3(0,0,180);
			Singleton<GameManager>.instance.UIManager.SetIcon(twoLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.DARK));
			Singleton<GameManager>.instance.UIManager.SetIcon(twoRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.LIGHT));
				break;
		}
	}

}
