/*
 * Shows a visited player's profile and lobby team. Init stores the passed UserSummary in a static
 * field, tells the app state to switch groups, and rebuilds the header and the 3D models of team
 * "1". Each model load calls LoadDoneCharacter, which counts down LoadCharacterCount. After the
 * last load it orders the models, adds their name and strength labels and wires their drag and
 * click input. SelectCharacter hands userSummary.characters to VisitCharacterListPanel, and Hide
 * destroys the models and may switch the app state back.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using LD;

public class VisitPanel : BasePanel
{
	public UISprite accountIcon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UIProgressBar expBar;
	public UILabel expLabel;
	public GameObject addFriendButton;
	public GameObject characterGroupFront;
	public GameObject characterGroupBack;

	public GameObject MainPlayerInfoObj;
	public GameObject MainFocusPlayerInfoObj;
	private GameObject MakedMainFocusPlayerObj;
	public GameObject common_3dCharactetObj;

	List<Common_3dCharacter> com3dCharList = new List<Common_3dCharacter>();

	/// <summary>
	/// Static, so SetFocusInfo and the other methods read the summary given to the latest Init.
	/// </summary>
	[HideInInspector]
	public static UserSummary userSummary;
	private int LoadCharacterCount = 0;
	private static System.Action ani;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		userSummary = (UserSummary)data;

		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetMainGroup");
		SetCharaterList();
		(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()as APP_STATE_LOBBY).OnInitCharacterList = OnCharacterListInit;
	}

	private void SetCharaterList()
	{
		// Destroys the models of an earlier build before the list is cleared, so repeated calls do
		// not stack models.
		for(int k=0; k < com3dCharList.Count; k++)
		{
			if(com3dCharList[k].gameObject != null)
			{
				Destroy(com3dCharList[k].gameObject);
			}
		}
		com3dCharList.Clear();

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIcon, accountIcon.transform.parent.FindChild("IconBack").GetComponent<UISprite>(), userSummary.delegatee);
		nameLabel.text = userSummary.nick;
		levelLabel.text = userSummary.level.ToString();
		// The experience percentage is scaled to 0..1 for the bar and printed with two decimals
		// for the label, so 45.678 gives 0.45678 and "45.68%".
		expBar.value = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent(userSummary.level, userSummary.exp)/100f;
		expLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent(userSummary.level, userSummary.exp).ToString("0.00") + "%";	
		// The add-friend button shows only when the visited uid is not a key in the friend list.
		addFriendButton.SetActive(!Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(userSummary.uid.ToString()));

		characterGroupFront.SetActive(true);
		characterGroupBack.SetActive(true);

		// Counts every slot; slots skipped below with no owned character are taken off again,
		// so LoadDoneCharacter can drop to zero and make the info labels.
		LoadCharacterCount = userSummary.team["1"].slots.Count;

		int i=0;
		foreach (Account.Team.Character chr in userSummary.team["1"].slots)
		{
			// Slots whose character is missing from userSummary.characters are skipped; i counts
			// only placed models, so the lobby position index has no gaps.
			LD.Character character = GetCharacter(chr.charGrp);
			if(character == null )
			{
				LoadCharacterCount--;
				continue;
			}
			GameObject levelUpTargetPosition = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()as APP_STATE_LOBBY).CharacterPosition[i].gameObject;
			
			GameObject char3DModelObj 		 = ResourceManager.LoadPrefap(common_3dCharactetObj);
			char3DModelObj.transform.parent  = this.transform;
			com3dCharList.Add(char3DModelObj.GetComponent<Common_3dCharacter>());
			char3DModelObj.GetComponent<Common_3dCharacter>().CharRoot = levelUpTargetPosition.gameObject;
			// Each model calls LoadDoneCharacter when its load finishes, and that callback does
			// the label and input setup.
			char3DModelObj.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, character.charGrp, character.grade, character.level, character.spirit, LoadDoneCharacter);
			i++;
		}

		// Turns off the colliders on lobby positions from index 4 down to the slot count; for
		// example, 3 slots disable positions 4 and 3.
		for(int j=4; j>=userSummary.team["1"].slots.Count; j--)
		{
			(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()as APP_STATE_LOBBY).CharacterPosition[j].collider.enabled = false;
		}
		// Orders the models and attaches them to the front-group children named "1", "2" and so
		// on; LoadDoneCharacter repeats this once all loads are done.
		com3dCharList.Sort( new CompareOf3dChar() );
		for(int j=0; j<com3dCharList.Count; j++)
		{
			Util.AttatchChild(com3dCharList[j].gameObject, characterGroupFront.transform.FindChild((j+1).ToString()).gameObject , Vector3.one);
		}	
	}
	public void SetFocusInfo(GameObject playerObj, LDCharacterProperty charData, int Level)
	{
		// Only one focus info object exists at a time, so the previous one is destroyed first.
		if( MakedMainFocusPlayerObj != null)
			Destroy(MakedMainFocusPlayerObj);
		MakedMainFocusPlayerObj	= NGUITools.AddChild(gameObject, MainFocusPlayerInfoObj);
		
		string groupName = Util.GetCharacterName(charData);
		// Strength stays 0 when userSummary is null or holds no character with the focused group
		// index.
		int strength = 0;
		{
			LD.Character myCharacter = null;
			
			if(userSummary != null)
			{
				foreach(LD.Character chr in userSummary.characters)
				{
					if(charData.Evolution_Group_Index == chr.charGrp)	
					{
						myCharacter = chr;		break;
					}
				}
				if(myCharacter != null)
				{
					LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, myCharacter);
					strength = Util.GetCharacterStatStrength(myCharacter, charData, statInfo);
				}
			}
		}
		MakedMainFocusPlayerObj.GetComponent<MainFocusPlayerInfo>().SetInfo(playerObj, groupName, charData.Evolution_Grade, Level, strength, charData.Attribute);
	}
	/// <summary>
	/// Registered on the lobby state in Init; it removes the focus info object.
	/// </summary>
	private void OnCharacterListInit()
	{
		if( MakedMainFocusPlayerObj != null)
			Destroy(MakedMainFocusPlayerObj);
	}
	private void LoadDoneCharacter()
	{
		LoadCharacterCount--;
		// Runs only after the last model has finished, so sorting and label placement see every
		// model.
		if(LoadCharacterCount <= 0)
		{
			com3dCharList.Sort( new CompareOf3dChar() );
			for(int i=0; i<com3dCharList.Count; ++i)
			{
								Util.AttatchChild(com3dCharList[i].gameObject, characterGroupFront.transform.FindChild((i+1).ToString()).gameObject , Vector3.one);
								GameObject mainPlayerInfoObj = NGUITools.AddChild(gameObject, MainPlayerInfoObj);
								string charName = Util.GetCharacterName(com3dCharList[i].charData);
								int eachStrength = 0;
								{
									LD.Character myCharacter = null;
									
									if(userSummary != null)
									{
										foreach(LD.Character chr in userSummary.characters)
										{
											if(com3dCharList[i].charData.Evolution_Group_Index == chr.charGrp)	
											{
												myCharacter = chr;		break;
											}
										}
										if(myCharacter != null)
										{
											LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(com3dCharList[i].charData, myCharacter);
											eachStrength = Util.GetCharacterStatStrength(myCharacter, com3dCharList[i].charData, statInfo);
										}
									}
								}
								mainPlayerInfoObj.GetComponent<MainPlayerInfo>().SetInfo(com3dCharList[i].modelGameObject, charName, com3dCharList[i].charData.Evolution_Grade, 0, eachStrength);
								// Routes drag and click on the model's parent InputObject to that
								// model's own handlers.
								com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnDrag = com3dCharList[i].UI3DOnDrag;
								com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnClick = com3dCharList[i].UI3DOnClick;
			}
		}
	}

	
	public void SelectCharacter()
	{
		// This character list is the data that VisitCharacterListPanel.Init casts to
		// List<LD.Character>.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VISIT_CHARACTER_LIST_PANEL, userSummary.characters);
	}

	public void SelectAddFriend()
	{
		// The friend request is sent from the callback given to the message popup.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Add_Friend", ()=>
                    {
                        Singleton<GameManager>.instance.UIManager.FriendAddRequest(userSummary.uid); 
                    });
	}

	LD.Character GetCharacter(int charGrp)
	{
		// Linear search by group index; null means the visited player does not own that character.
		foreach(var c in userSummary.characters)
		{
			if(c.charGrp == charGrp)
				return c;
		}
		
		return null;
	}

	public override void Hide()
	{
		base.Hide();

		for(int i=0; i<com3dCharList.Count; i++)
		{
			if(com3dCharList[i].gameObject != null)
			{
				Destroy(com3dCharList[i].gameObject);
			}
		}


		com3dCharList.Clear();
		// Switches the app state to the UI group only while GameManager still exists and is live,
		// and none of the visit, main or lucky box panels is present.
		if(	Singleton<GameManager>.HasReferences() && GameManager.bLive &&
		   null == Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) &&
		   null == Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) &&
		   null == Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL))
			Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
	}
}
