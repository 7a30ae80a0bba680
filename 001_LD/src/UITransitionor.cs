/// <summary>
/// Hands in-game events of the battle code to the battle HUD (BaseGamePanel). Calls made while no
/// HUD is open (outside a battle, or before it is shown) are dropped.
/// </summary>
public static class UITransitionor
{
	/// <summary>
	/// Looks the HUD up again on every call instead of caching it, so each method below sees
	/// whether the panel exists at that moment. Returns null when there is no GameManager, no
	/// UIManager, GetPanel gives null, or the object found has no BaseGamePanel component.
	/// </summary>
	private static BaseGamePanel GetGamePanel()
	{
		// The || short-circuits, so UIManager is read only once HasReferences reports a
		// GameManager.
		if (Singleton<GameManager>.HasReferences() == false || Singleton<GameManager>.instance.UIManager == null)
			return null;

		UnityEngine.GameObject kPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);
		return kPanel != null ? kPanel.GetComponent<BaseGamePanel>() : null;
	}

	/// <summary>
	/// Like every method below, this fetches the panel fresh and passes its arguments unchanged to
	/// one BaseGamePanel method, here AddPlayerInfoUI. Nothing is returned, so a caller cannot tell
	/// a dropped call from a handled one.
	/// </summary>
	public static void AddPawnInfoUI(UI_OBJECT enUIObject, LDPawn ldPawn)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.AddPlayerInfoUI(enUIObject, ldPawn);
	}

	/// <summary>
	/// Goes to AttachSkillGroupUI, a separate panel call from the InitSkillGroupUI that the next
	/// method reaches. This class keeps no state and enforces no order between the two.
	/// </summary>
	public static void AddActiveSkillGroupUI(UI_OBJECT enUIObject, LDPlayerController ldPlayerController)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.AttachSkillGroupUI(enUIObject, ldPlayerController);
	}

	public static void InitSkillGroupUI()
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.InitSkillGroupUI();
	}

	/// <summary>
	/// Neither iValue nor iHitAttributeType is checked here; any int reaches ShowDamageInfoUI as
	/// given.
	/// </summary>
	public static void AddDamageInfoUI(DamageInfoUI.Damage enType, LDPawn ldPawn, int iValue, int iHitAttributeType)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowDamageInfoUI(enType, ldPawn, iValue, iHitAttributeType);
	}

	/// <summary>
	/// The default of 0 for iValue is compiled into each caller, so changing it only takes effect
	/// once callers are rebuilt. The same holds for fDelayTime in ShowInGameMainMessage.
	/// </summary>
	public static void AddNoneDamageInfoUI(DamageInfoUI.NoneDamage enType, LDPawn ldPawn, int iValue = 0)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowNoneDamageInfoUI(enType, ldPawn, iValue);
	}

	public static void AddDamageInfoStringUI(LDPawn ldPawn, string strValue)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowDamageInfoString(ldPawn, strValue);
	}

	public static void AddSkillUseDirectionUI(long lClassID, string strSkillName, bool bAttackSkill, bool bComboSkill)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.AddSkillUseDirectionUI(lClassID, strSkillName, bAttackSkill, bComboSkill);
	}

	public static void ShowInGameMainMessage(BaseGamePanel.MESSAGE enMessage, float fDelayTime = 0.0f)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowMainMessage(enMessage, fDelayTime);
	}

	public static void ShowInGameBuffMessage(LDBuffProperty kBuff, float fDelayTime)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowBuffMessage(kBuff, fDelayTime);
	}

	public static void ShowBossInfoGroup(LDPlayerController playerController)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowBossInfoGroup(playerController);
	}

	public static void ShowBossAppear()
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowBossAppear();
	}

	public static void ShowCharAuraDirection()
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.ShowCharacterAuraDirection();
	}

	/// <summary>
	/// Neither minimap value is checked here, and no count from SetMiniMap is kept to bound the
	/// argument of MoveMiniMap.
	/// </summary>
	public static void SetMiniMap(int iLinkCount)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.SetMiniMap(iLinkCount);
	}

	public static void MoveMiniMap(int iMoveLink)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.MoveMiniMap(iMoveLink);
	}

	public static void SetDirectionUI(bool status)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.SetDirectionUI(status);
	}

	public static void SetDirectionDamageUI(bool status)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.SetDirectionDamageUI(status);
	}

	public static void SetTotalPointUpdate(long lTotalDamage)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.SetTotalPointUpdate(lTotalDamage);
	}

	/// <summary>
	/// The event name goes to UIDirectionNotify unchecked, so a null or unknown name reaches the
	/// panel as it is.
	/// </summary>
	public static void NotifyUIEvent(string strEventName)
	{
		BaseGamePanel kPanel = GetGamePanel();
		if (kPanel != null)
			kPanel.UIDirectionNotify(strEventName);
	}
}
