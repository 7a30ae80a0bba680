/*
 * Drives one training-slot row. Set reads the slot level and its assigned character from
 * NetdataManager and picks one of three layouts: locked, guild-closed or open. Update then grants
 * experience, either on a timer or, while the training button is held, by spending tickets at a
 * rising rate. UpdateExp is where gained experience is applied: it caps the character at the
 * account level and drives the level-up and max-level visuals on the shared Common_Character icon.
 * Opening a slot and buying tickets go through popups and server requests. Their acknowledgements
 * store the returned data and call Set again to redraw. Within this class only Set assigns
 * character, so Update does nothing until Set has found a character in the slot.
 */
using UnityEngine;
using System;

using LD;
using LitJson;
using JsonFx.Json;
using WebSocket4Net;

using RowDataContainer;
using TextInterpretor;

public class TrainingListItem : BaseUIObject
{
	public	GameObject	lockGroup	= null;
	public	GameObject	normalGroup	= null;
	public	GameObject	vipGroup	= null;
	
	public	GameObject	openButton	= null;
	public	UISprite	openCurrencyIcon	= null;
	public	UILabel		openCurrencyLabel	= null;
	public	UILabel		vipLabel	= null;
	
	public	GameObject	openGroup	= null;
	
	public	UISprite	background0 = null;
	public	UISprite	background1 = null;
	public	GameObject	upgradeButton	= null;
	public	GameObject	upgradeToolTipGroup	= null;
	public	UILabel		upgradeToolTipLabel	= null;
	public	GameObject	upgradeDescGroup	= null;
	public	UILabel		upgradeDescLabel	= null;
	
	public	GameObject	trainingEffectPref	= null;
	public	UISprite	trainingIcon	= null;
	public	UILabel		levelLabel		= null;
	public	UILabel		expLabel		= null;
	public	UILabel		descLabel		= null;
	
	public	GameObject	emptyGroup	= null;
	public	GameObject	selectGroup	= null;
	
	public	GameObject	charIconRoot	= null;
	public	GameObject	commonCharacterPref		= null;
	
	public	GameObject	husuabiGroup			= null;
	public	GameObject	common_LabelPref		= null;
	
	public	GameObject	changeSprite			= null;	
	
	public	GameObject	trainingButton			= null;
	public	UILabel		trainingButtonLabel		= null;
	
	/// <summary>
	/// Slot number. It picks the slot's server data and its shop goods row. The value 99 takes the
	/// clan-gated path in Set and is refused by SelectOpen.
	/// </summary>
	public	int			index			= 0;
	/// <summary>
	/// Slot level read in Set. 0 selects the locked layout, and any other value picks the Training
	/// table row used for the passive and ticket experience amounts.
	/// </summary>
	private	int			trainingLevel	= 0;
	
	[HideInInspector]
	public	Character	character		= null;
	[HideInInspector]
	public	Common_Character	commonCharacter		= null;
	
	/// <summary>
	/// Time of the last experience tick. The passive timer and the held-button timer share it, so
	/// Set and OnPressTraining reset it to make the next interval count from that moment.
	/// </summary>
	private	float	fSecondUpdateTime				= 0.0f;
	/// <summary>
	/// Current interval between held-button ticks. 0 means the hold has just started, so the first
	/// tick fires at once. Later ticks shrink the interval, as traced in Update.
	/// </summary>
	private	float	fSecondUpdateTraningCountTime	= 0.0f;
	/// <summary>
	/// True between a press with tickets available and the release that Update notices. While it is
	/// set, the passive timer is paused.
	/// </summary>
	private	bool	traningPress					= false;
	
	public	int	traningCount					= 0;
	/// <summary>
	/// Counts tickets spent by the current hold. OnClickTraining uses it so that a press which
	/// already spent tickets does not spend one more on click.
	/// </summary>
	private	int	PressedAddCount					= 0;
	
	void Awake()
	{
		// Replaces the label's text with the UI string that its current text looks up.
		trainingButtonLabel.text = TableManager.ParseUICode(trainingButtonLabel.text, true);
		
		// Builds the character icon under charIconRoot once, at 0.9 scale. Set and UpdateExp later
		// reuse it for every character placed in this slot.
		commonCharacter	= NGUITools.AddChild(charIconRoot, commonCharacterPref).GetComponent<Common_Character>();
		commonCharacter.gameObject.transform.localScale = Variable.GetVector3(0.9f, 0.9f, 0.9f);
		UIEventListener.Get(commonCharacter.gameObject).onPress = commonCharacter.CharInfoOnPress;
		
		// Both handlers are needed: onPress arms the held mode that Update runs, and onClick
		// spends a single ticket on a quick tap.
		UIEventListener.Get(trainingButton).onPress = OnPressTraining;
		UIEventListener.Get(trainingButton).onClick = OnClickTraining;
	}
	
	void Update()
	{
		// Without slot data or an assigned character there is nothing to train.
		if(Singleton<GameManager>.instance.NetdataManager.GetTraining(index) == null || character == null)
			return;
		
		LDCharacterProperty				charProperty	= new LDCharacterProperty(character.charGrp, character.grade);
		// Row for the level after the current one. It is null when the table has no higher level,
		// which stops training below.
		RowDataContainer.Char_EXP.DataSegment	current_exp		= TableManager.GetCharExpData(charProperty.EXPGroup, character.level + 1);
		
		// if levelUp was Max level or accountLevel then ignore training logic
		if(current_exp != null && (character.level != Singleton<GameManager>.instance.NetdataManager.GetAccLevel() || current_exp.AccEXP > character.exp))
		{
			// Passive mode: every Training_EXP_Period seconds, the current training level's
			// Training_EXP is added.
			if(traningPress == false)
			{
				if(Time.time - fSecondUpdateTime >= TableManager.GetTraingByLevle(trainingLevel).Training_EXP_Period)
				{
					fSecondUpdateTime	= Time.time;
					UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_EXP);
				}
			}
			else
			{
				
				// Held mode keeps going only while UICamera still reports the button as pressed.
				// Otherwise the else branch ends the hold.
				if(UICamera.IsPressed(trainingButton) == true)
				{
					if(Time.time - fSecondUpdateTime >= fSecondUpdateTraningCountTime)
					{
						fSecondUpdateTime	= Time.time;
						
						// The interval shortens while held. The first tick fires at once and sets
						// 1.0. Later ticks come after 1.0, 0.7 and 0.4 seconds, and then about
						// every 0.1 seconds, because 0.1 is not above 0.3 and so stops shrinking.
						if(fSecondUpdateTraningCountTime	== 0.0f)
							fSecondUpdateTraningCountTime	= 1.0f;
						else if(fSecondUpdateTraningCountTime	> 0.3f)
							fSecondUpdateTraningCountTime	-= 0.3f;
						
						// A tick spends one ticket only if at least one remains. With none left,
						// the tick passes without experience, and the hold goes on until release.
						if(Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1 >= 0)
						{
							++PressedAddCount;
							++traningCount;
							Singleton<GameManager>.instance.NetdataManager.SetTrainingTicket(
								Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1
							);
							Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().
								SetNOAnimationEtcCurrencyLabel(12);
							// Ticket experience passes true so UpdateExp can apply the guild buff
							// and play the hit effect.
							UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_Ticket_EXP, true);
						}
					}
				}
				else
				{
					// On release, all hold state is cleared, so the next press starts again at the
					// immediate first tick.
					fSecondUpdateTraningCountTime	= 0.0f;
					traningPress					= false;
					PressedAddCount					= 0;
				}
			}
		}
	}
	
	public	void	Set(int index)
	{
		this.index			= index;
		// Restarts the passive timer so a freshly drawn slot waits a full period before its first
		// grant.
		this.fSecondUpdateTime	= Time.time;
		
		// Ordinary slots always go on. Slot 99 goes on only while the joined clan has a nonzero
		// gid and a grade below 9. Otherwise it shows the guild-closed layout in the else branch.
		if(index != 99 || (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid	!= 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade	< 9))
		{
			trainingLevel	= Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotLevel(index);
			switch(trainingLevel)
			{
			// close(enough currency -> open button will show)
			case 0:
				{
					lockGroup.SetActive(true);
					normalGroup.SetActive(true);
					vipGroup.SetActive(false);
					openGroup.SetActive(false);
					trainingButton.SetActive(false);
					
					// The open price comes from the TRAINING_SLOT goods row whose goods ID equals
					// this slot index.
					RowDataContainer.Goods.DataSegment	goods	= TableManager.GetGoodsByCategory_GoodsID(GOODS_CATEGORY.TRAINING_SLOT, index);
					
					Singleton<GameManager>.instance.UIManager.SetIcon(this.openCurrencyIcon, Util.GetCurrencyIconSpriteName(goods.Currency));
					Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(this.openCurrencyLabel, goods.Currency, goods.Price_Min, 0);
					
					// When a VIP grade is tied to opening this slot, the VIP notice replaces the
					// normal price group and shows that grade's name.
					int	openVIPGrade	= OpenVIPGrade(index);
					if(openVIPGrade	!= int.MaxValue)
					{
						this.normalGroup.SetActive(false);
						this.vipGroup.SetActive(true);
						this.vipGroup.transform.FindChild("VIPLabel").GetComponent<UILabel>().text	= TableManager.GetVIPByGrade(openVIPGrade).VIP_Grade_Name;
					}
					else
					{
						this.normalGroup.SetActive(true);
						this.vipGroup.SetActive(false);
					}
					break;
				}
			// open(only open mode show button)
			default:
				{
					lockGroup.SetActive(false);
					openGroup.SetActive(true);
					
					// The button stays hidden here. It is shown again further down only when a
					// character is assigned.
					trainingButton.SetActive(false);
					
					trainingButton.collider.enabled					= true;
					trainingButton.GetComponent<UIButton>().EnableColor(true);
					RowDataContainer.Training.DataSegment	current_training	= TableManager.GetTraingByLevle(trainingLevel);
					RowDataContainer.Training.DataSegment	current_training_up	= TableManager.GetTraingByLevle(trainingLevel + 1);
					
					if(current_training_up != null)
					{
						// Upgrading is offered only if a next training level exists and its
						// Need_A_Level is within the current account level. The tooltip and
						// description show the level number after the upgrade.
						if(current_training_up.Need_A_Level <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
						{
							upgradeButton.gameObject.SetActive(true);
							upgradeToolTipLabel.text	= LDStringParser.Format(TableManager.ParseUICode("Training_UI_41", false), (trainingLevel + 1).ToString());
							upgradeDescLabel.text		= LDStringParser.Format(TableManager.ParseUICode("Training_UI_40", false), (trainingLevel + 1).ToString());
						}
						else
						{
							upgradeButton.gameObject.SetActive(false);
						}
					}
					else
					{
						upgradeButton.gameObject.SetActive(false);
					}
					
					if(index != 99)
						levelLabel.text	= LDStringParser.Format(TableManager.ParseUICode("Training_UI_4", false), trainingLevel.ToString());
					else
						levelLabel.text	= LDStringParser.Format(TableManager.ParseUICode("Training_UI_32", false), trainingLevel.ToString());
					
					expLabel.text	= LDStringParser.Format(TableManager.ParseUICode("Training_UI_23", false), current_training.Training_EXP.ToString());
					// Table colour channels are 0–255, so each is divided by 255f to give the 0–1
					// range that colours expect. For example, 128 becomes about 0.5.
					expLabel.color	= Variable.GetColor(current_training.OutLine_R / 255f, current_training.OutLine_G / 255f, current_training.OutLine_B / 255f);
					
					descLabel.text	= LDStringParser.Format(TableManager.ParseUICode("Training_UI_21", false), current_training.Training_EXP_Period.ToString());
					descLabel.color	= Variable.GetColor(current_training.OutLine_R / 255f, current_training.OutLine_G / 255f, current_training.OutLine_B / 255f);
					
					background0.color	= Variable.GetColor(current_training.OutLine_R / 255f, current_training.OutLine_G / 255f, current_training.OutLine_B / 255f);
					background1.color	= Variable.GetColor(current_training.OutLine_R / 255f, current_training.OutLine_G / 255f, current_training.OutLine_B / 255f);
					
					// has not character
					if(Singleton<GameManager>.instance.NetdataManager.GetTraining(index) == null || Singleton<GameManager>.instance.NetdataManager.GetTraining(index).charGrp == 0)
					{
						emptyGroup.gameObject.SetActive(true);
						selectGroup.gameObject.SetActive(false);
					}
					// has character
					else
					{
						character							= Singleton<GameManager>.instance.NetdataManager.GetCharacter(Singleton<GameManager>.instance.NetdataManager.GetTraining(index).charGrp);
						emptyGroup.gameObject.SetActive(false);
						selectGroup.gameObject.SetActive(true);
						trainingButton.SetActive(true);
						
						commonCharacter.SetMaxLevel(false);
						
						// Removes any spinning rotation left by SetMaxLevelupAnimaion and sets the
						// sprite upright again. It is added back below only if the character is
						// still at the stop point.
						if(changeSprite.GetComponent<TweenRotation>()	!= null)
						{
							ResourceManager.Destroy(changeSprite.GetComponent<TweenRotation>(), 0.0f);
							changeSprite.transform.localRotation	= Quaternion.Euler(Variable.GetVector3(0.0f, 0.0f, 0.0f));
						}
						
						commonCharacter.SetAttribute_Grade_BotInfo_ExpType(character, 0, 0);
						
						LDCharacterProperty				charProperty	= new LDCharacterProperty(character.charGrp, character.grade);
						RowDataContainer.Char_EXP.DataSegment	next_exp		= TableManager.GetCharExpData(charProperty.EXPGroup, character.level + 1);
						
						// next_exp is null when the character is at the last level in the table,
						// as Update also allows.
						if(character.level == Singleton<GameManager>.instance.NetdataManager.GetAccLevel() && next_exp != null && next_exp.AccEXP == character.exp)
						{
							SetMaxLevelupAnimaion();
						}
					}
					break;
				}
			}
		}
		else
		{
			// closed guild mode
			lockGroup.SetActive(true);
			normalGroup.SetActive(true);
			vipGroup.SetActive(false);
			openGroup.SetActive(false);
			
			// Guild-closed layout: the lock text is replaced and the open button and price are
			// hidden, so the slot cannot be bought from here.
			lockGroup.transform.FindChild("Label").GetComponent<UILabel>().text	= TableManager.ParseUICode("Training_UI_31", true);
			lockGroup.transform.FindChild("OpenButton").gameObject.SetActive(false);
			openCurrencyIcon.gameObject.SetActive(false);
			openCurrencyLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Applies exp to the slot's character and returns nothing. Callers must make sure character is
	/// set, because it is used without a check.
	/// </summary>
	public	void	UpdateExp(int exp, bool specilTraining = false)
	{
		LDCharacterProperty				charProperty	= new LDCharacterProperty(character.charGrp, character.grade);
		
		// guild buff
		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 &&
			Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 &&
			Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade < 9 &&
			specilTraining == true)
			exp	= (int)((TableManager.GetGuildBuffByGuildLevel(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level).Guild_Skill_2 + 1.0f) * (float)exp);
		
		// Finds the table row whose range holds the new total. Its Level is what the character
		// would reach without a cap.
		RowDataContainer.Char_EXP.DataSegment	exp_data		= TableManager.GetCharExpDataByInclusionExp(charProperty.EXPGroup, (int)character.exp + exp);
		RowDataContainer.Char_EXP.DataSegment	next_exp_data	= TableManager.GetCharExpData(charProperty.EXPGroup, Singleton<GameManager>.instance.NetdataManager.GetAccLevel() + 1);
		
		// The total would pass the account level, so the character is held at the account level
		// instead of levelling past it.
		if(exp_data.Level > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
		{
			// Clamping sets exp to the AccEXP of the row after the account level, or to the
			// resulting level's own row when no next row exists. Either way the character is held exactly at
			// the stop point that Update checks.
			if(next_exp_data != null)
			{
				// The level-up effect plays only if the level actually changes. A character
				// already at the account level only gets the max-level state.
				if(character.level != Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
					SetLevelupAnimaion();
				
				SetMaxLevelupAnimaion();
				
				character.level	= Singleton<GameManager>.instance.NetdataManager.GetAccLevel();
				character.exp	= next_exp_data.AccEXP;
			}
			else
			{
				if(character.level != Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
					SetLevelupAnimaion();
				
				SetMaxLevelupAnimaion();
				
				RowDataContainer.Char_EXP.DataSegment		stay_exp		= TableManager.GetCharExpData(charProperty.EXPGroup, exp_data.Level);
				
				character.level	= Singleton<GameManager>.instance.NetdataManager.GetAccLevel();
				character.exp	= stay_exp.AccEXP;
			}
		}
		else
		{
			if(character.level != exp_data.Level)
				SetLevelupAnimaion();
			
			character.level	= exp_data.Level;
			// The uncapped path adds exp to the stored value. The capped paths set it to a table
			// value, so any overflow is dropped.
			character.exp	+= exp;
		}
		
		// The hit effect and sound are added only when none is already playing under the icon, so
		// fast held ticks do not stack effect objects.
		if(trainingIcon.transform.childCount == 0 && specilTraining == true)
		{
			NGUITools.AddChild(trainingIcon.gameObject, trainingEffectPref);
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Training_Hit]);
		}
		
		GameObject		expLabel	= NGUITools.AddChild(husuabiGroup, common_LabelPref);
		// The floating text shows exp after the buff. In the capped case this can be more than the
		// character actually gained.
		expLabel.GetComponent<UILabel>().text	= "+" + exp.ToString();
		
		CUSTOM_ANIMATION_DATA	data	= new CUSTOM_ANIMATION_DATA();
		data.ToPosition		= Variable.GetVector3((float)0.0f, (float)70.0f, (float)0.0f);
		// Moves the label toward (0, 70) and destroys it when the animation ends, so each grant
		// leaves no objects behind.
		UIDirectionManager.SetAnimation(expLabel, UIDirectionManager.ANIMAIONTYPE.CUSTOM_MOVE, delegate() {
			UnityEngine.Object.Destroy(expLabel);
		}, data);
		
		// The "UpdateExpCharacterList" event tells listeners to refresh after the character's
		// level and exp have changed.
		commonCharacter.UpdateExpAndLevel(character);
		
		// ReNew Character List
		EventListener.TriggerEvent("UpdateExpCharacterList");
	}
	
	public	void	SetLevelupAnimaion()
	{
		commonCharacter.SetLevelUp();
	}
	
	/// <summary>
	/// Puts the slot into its capped state: the icon shows max level, the training button stops
	/// taking input and looks disabled, and changeSprite spins in a loop. Set undoes the spin when
	/// the slot is redrawn.
	/// </summary>
	public	void	SetMaxLevelupAnimaion()
	{
		commonCharacter.SetMaxLevel(true);
		
		trainingButton.collider.enabled					= false;
		trainingButton.GetComponent<UIButton>().EnableColor(false);
		
		TweenRotation	tweenRot	= changeSprite.AddComponent<TweenRotation>();
		tweenRot.style				= UITweener.Style.Loop;
		tweenRot.from				= Variable.GetVector3(0.0f, 0.0f, 360.0f);
		tweenRot.to					= Variable.GetVector3(0.0f, 0.0f, 0.0f);
	}
	
	public void	SelectUpgrade()
	{
		// The GameObject's name is parsed as the slot number passed to the upgrade panel, so it
		// must be numeric, or int.Parse throws.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL, int.Parse(this.name));
	}
	
	// request to open to server -> response to update my data
	public	void	SelectOpen()
	{
		if(index == 99)
			return;
		
		int		needVIPGrade	= OpenVIPGrade(index);
		RowDataContainer.Goods.DataSegment	goods	= TableManager.GetGoodsByCategory_GoodsID(GOODS_CATEGORY.TRAINING_SLOT, index);
		
		// The currency check comes before the VIP check. The confirming popup's callback opens the
		// shop for that currency.
		if(Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goods.Currency, goods.Price_Min) == false)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(
				"Not_Enough_Move_Shop",
				new object[]{Util.GetCurrencyName(goods.Currency, 0), Util.GetCurrencyName(goods.Currency, 0)},
				delegate() {
					Util.ShowCurrencyShop(goods.Currency);
				},
				null);
		}
		else
		{
			// Blocks opening only when a VIP grade is tied to this slot and the player's grade is
			// below it. The VIP notice on the row is also switched on.
			if(needVIPGrade != int.MaxValue && needVIPGrade > Singleton<GameManager>.instance.NetdataManager.GetVIP().grade)
			{
				this.normalGroup.SetActive(false);
				this.vipGroup.SetActive(true);
				this.vipGroup.transform.FindChild("VIPLabel").GetComponent<UILabel>().text	= TableManager.GetVIPByGrade(needVIPGrade).VIP_Grade_Name;
				
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(
					"Low_VIP_Action",
					new object[]{
						Util.GetVipAbleButtonActionString(VIP_ABLE_BUTTON.TRAINING_OPEN),
						TableManager.GetVIPByGrade(needVIPGrade).VIP_Grade_Name,
						TableManager.GetVIPByGrade(needVIPGrade).VIP_Grade_Name,
						Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(needVIPGrade).ToString()}
					);
			}
			else
			{
				// The open request is sent only after the buy popup is confirmed, and SlotAddAck
				// handles the reply.
				Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Training_Slot_Open", goods.Currency, goods.Price_Min, null, delegate() {
					LD.EFTrainingSlotAdd.Req packet	= new LD.EFTrainingSlotAdd.Req();
					packet.slot						= index;
					packet.SetCallBack(SlotAddAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
				});
			}
		}
	}
	
	private	void	SlotAddAck(string data)
	{
		// Stores the new asset totals and the slot data the server returned, then redraws this row
		// from them.
		EFTrainingSlotAdd.Ack	slotAdd	= NJson.Decode<EFTrainingSlotAdd.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(slotAdd.asset);
		Singleton<GameManager>.instance.NetdataManager.SetTraining(slotAdd.slot);
		
		Set(this.index);
	}
	
	public	void	SelectJoin()
	{
		TrainingPanel_N		trainingPanel	= Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		trainingPanel.ShowCharacterList(true);
		trainingPanel.CharacterSelectMode(this);
	}
	
	public	void	SelectChange()
	{
		TrainingPanel_N		trainingPanel	= Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		trainingPanel.ShowCharacterList(true);
		trainingPanel.CharacterSelectMode(this);
	}
	
	/// <summary>
	/// Returns the lowest VIP Grade whose Training_Slot_Buy equals index. It returns int.MaxValue
	/// when no row matches, or when that lowest grade is 1. For example, matches at grades 3 and 5
	/// give 3, while a match at grade 1 gives int.MaxValue.
	/// </summary>
	private	int	OpenVIPGrade(int index)
	{
		int	returnGrade	= int.MaxValue;
		
		RowDataContainer.VIP		vipSheet	= Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
		
		foreach(RowDataContainer.SheetData.DataUnit unit in vipSheet.GetDataUnitsToArray())
		{
			RowDataContainer.VIP.DataSegment	tempData	= unit as RowDataContainer.VIP.DataSegment;
			if(tempData.Training_Slot_Buy == index)
			{
				if(returnGrade > tempData.Grade)
				{
					returnGrade	= tempData.Grade;
				}
			}
		}
		
		if(returnGrade == 1)
		{
			returnGrade	= int.MaxValue;
		}
		
		return returnGrade;
	}
	
	public	void	OnPressTraining(GameObject go, bool state)
	{
		// Only the press-down is handled here. Release is detected in Update by polling
		// UICamera.IsPressed.
		if(state == true)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() == 0)
			{
				int		buyCount			= Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue(GOODS_CATEGORY.TRAINING_TICKET);
				// The price for the next purchase is the base Price_Min plus Price_Min × rate /
				// 10000. The rate is looked up for purchase buyCount + 1. Example: Price_Min 50
				// and rate 2000 give 50 × 0.2 = 10, so the price is 60.
				float	trainTicketRate		= (float)TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Price_Min * ((float)TableManager.GetPriceRate(PRICE_RATE_TYPE.TRAINING_TICKET, buyCount + 1) / 10000.0f);
				int		trainTicketPrice	= TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Price_Min + (int)trainTicketRate;
				int		trainTicketCurrency	= TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Currency;
				
				Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
					"Training_Add_Buy",
					trainTicketCurrency,
					trainTicketPrice,
					new object[]{
						Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name,
						Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.TRAINING_TICKET),
						Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Training_Ticket_Count},
					delegate(){
						TrainBuyTicket();
					});
			}
			else
			{
				// Arms held mode and resets the timer, so Update gives the first held tick right
				// away.
				traningPress			= state;
				fSecondUpdateTime		= Time.time;
			}
		}
	}
	
	public	void	OnClickTraining(GameObject go)
	{
		// Same purchase prompt as OnPressTraining, so a tap with no tickets also offers to buy.
		if(Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() == 0)
		{
			int		buyCount			= Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue(GOODS_CATEGORY.TRAINING_TICKET);
			float	trainTicketRate		= (float)TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Price_Min * ((float)TableManager.GetPriceRate(PRICE_RATE_TYPE.TRAINING_TICKET, buyCount + 1) / 10000.0f);
			int		trainTicketPrice	= TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Price_Min + (int)trainTicketRate;
			int		trainTicketCurrency	= TableManager.GetGoodsByCategory(GOODS_CATEGORY.TRAINING_TICKET)[0].Currency;
			
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
				"Training_Add_Buy",
				trainTicketCurrency,
				trainTicketPrice,
				new object[]{
					Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name,
					Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.TRAINING_TICKET),
					Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Training_Ticket_Count},
				delegate(){
					TrainBuyTicket();
				});
		}
		else
		{
			// A tap spends a ticket only if the hold did not already spend one. The counter is
			// then cleared for the next press.
			if(PressedAddCount <= 0)
			{
				++traningCount;
				Singleton<GameManager>.instance.NetdataManager.SetTrainingTicket(
					Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1
				);
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().
					SetNOAnimationEtcCurrencyLabel(12);
				UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_Ticket_EXP, true);
			}
			PressedAddCount	= 0;
		}
	}
	
	private	void	TrainBuyTicket()
	{
		// The request is sent only while purchases remain. Otherwise a message says no more
		// tickets can be bought.
		if(Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.TRAINING_TICKET) > 0)
		{
			LD.EFTrainBuyTicket.Req	trainBuyTicket		= new LD.EFTrainBuyTicket.Req();
			
			trainBuyTicket.SetCallBack(TrainBuyTicketAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, trainBuyTicket, false);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("TrainningTicket_cannot_buy");
		}
	}
	
	private void TrainBuyTicketAck(string data)
	{
		// Stores the assets, rewards and VIP data the server returned, then redraws the row.
		EFTrainBuyTicket.Ack	achPacket		= NJson.Decode<EFTrainBuyTicket.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(achPacket.asset);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(achPacket.rewards);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(achPacket.vip);
		
		Set(this.index);
	}
	
	public	void	StartUpgradeAni()
	{
		// not upgrade training
		if(upgradeButton.activeSelf == false)
			return;
		
		for(int i = 0; i < upgradeToolTipGroup.transform.childCount; ++i)
		{
			// Each tooltip child fades from full to zero over 0.5 seconds after a 1-second delay.
			TweenAlpha	ani		= TweenAlpha.Begin(upgradeToolTipGroup.transform.GetChild(i).gameObject, 0.5f, 0.0f);
			ani.delay			= 1.0f;
			ani.from			= 1.0f;
			
			if(i == 0)
			{
				// Only the first child's finish starts the description tweens, so they start once
				// rather than once per child.
				ani.onFinished.Add(
					new EventDelegate(delegate() {
						for(int j = 0; j < upgradeDescGroup.transform.childCount; ++j)
						{
							TweenAlpha	descAni		= TweenAlpha.Begin(upgradeDescGroup.transform.GetChild(j).gameObject, 1.0f, 0.0f);
							descAni.delay			= 1.0f;
							// Curve values map to the alpha range from 1 to 0. Alpha stays near
							// full for the first half of each 1-second cycle, then fades out, and
							// PingPong plays it back and forth.
							descAni.animationCurve	= new AnimationCurve(new Keyframe(0f, 0f, 1f, 0f), new Keyframe(0.5f, 0f, 1f, 0f), new Keyframe(1f, 1f, 1f, 0f));
							descAni.from			= 1.0f;
							descAni.style			= UITweener.Style.PingPong;
						}
					})
				);
			}
		}
	}
}
