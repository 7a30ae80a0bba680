/*
 * Shows one boss's HP bar, attribute and portrait icons, current skill name and a capped row of
 * buff icons. SetBossInfo binds the panel to a controller. It moves the affector add and remove
 * events over to AddBuff and RemoveBuff, drops the previous boss's icons and draws the starting
 * HP. Update then polls the bound controller: it refreshes HP at most every 0.3 seconds and the
 * skill label every frame. Meanwhile the two event handlers keep buffIconObjDic and the grid's
 * active children in step. OnDestroy drops the subscription so the controller stops calling into a
 * destroyed panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossInfoGroup : MonoBehaviour
{
    public UISprite attributeIconSprite;
    public UISprite characterIconSprite;

    public UISlider hpSlider;
    public UILabel SkillNameLabel;
    public GameObject BuffRoot;
    public UIGrid BuffGrid;

    public GameObject BuffImageItem;

    /// <summary>
    /// Last HP ratio pushed to the slider; Update compares the fresh ratio against it and skips
    /// unchanged values.
    /// </summary>
    private float hpValue;
    private LDPlayerController playerController;


    /// <summary>
    /// One icon item per distinct BuffIcon name. Stat buffs that share an icon share one item, and
    /// that item is told of each buff through its own AddBuff and RemoveBuff.
    /// </summary>
    public Dictionary<string, IngameBuffItem> buffIconObjDic = new Dictionary<string, IngameBuffItem>();

    /// <summary>
    /// Visible icon limit: AddBuff and RemoveBuff leave only the last this-many children of
    /// BuffGrid active. SetBossInfo replaces the default 10 when the table row exists.
    /// </summary>
    public int buffIconMaxCount = 10;

    /// <summary>
    /// Time.time of the last HP refresh, read by the 0.3 second throttle in Update.
    /// </summary>
    private float LastUpdateTime;

    /// <summary>
    /// Call once per boss. It subscribes to the controller's affector events and unsubscribes from
    /// the previous boss's controller, so each event runs the handlers once.
    /// </summary>
    public void SetBossInfo(LDPlayerController _playerController)
    {
        // Only a present table row overrides the limit; a missing row keeps the current value.
        if (TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT_BOSS") != null)
        {
            buffIconMaxCount = (int)TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT_BOSS").Value;
        }
        hpSlider.gameObject.SetActive(true);
        // Unsubscribing from the old controller first keeps a re-bound panel from receiving buff
        // events of a boss it no longer shows.
        if (playerController != null)
        {
            playerController.affectorController.OnAffectorAdd -= AddBuff;
            playerController.affectorController.OnAffectorRemove -= RemoveBuff;
        }
        playerController = _playerController;
        // Icons of the previous boss leave both the map and the scene together, so the map never
        // points at destroyed items.
        buffIconObjDic.Clear();
        NGUITools.RemoveAllChild(BuffRoot);

        playerController.affectorController.OnAffectorAdd += AddBuff;
        playerController.affectorController.OnAffectorRemove += RemoveBuff;


        LDCharacterProperty chaOrg = new LDCharacterProperty(playerController.GetLDPawnStat().ClassID);
        hpValue = playerController.GetLDPawnStat().HP;
        hpSlider.value = playerController.GetLDPawnStat().HP / playerController.GetLDPawnStat().GetMaxHP();
        if (chaOrg != null)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)chaOrg.Attribute));
            Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, chaOrg.CharacterIcon_C);
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
    }


    void Update()
    {
        // 動作最適化のため0.3秒毎で更新
        if (Time.time - LastUpdateTime > 0.3f)
        {
            LastUpdateTime = Time.time;

            // A missing controller or a dead boss hides the bar and returns from Update, so the
            // skill label is also skipped on that frame.
            if (playerController == null || playerController.GetLDPawnStat().HP <= 0.0f)
            {
                hpSlider.gameObject.SetActive(false);
                return;
            }



            if (hpValue != playerController.GetLDPawnStat().HP / playerController.GetLDPawnStat().GetMaxHP())
            {
                hpValue = playerController.GetLDPawnStat().HP / playerController.GetLDPawnStat().GetMaxHP();
                // A tiny positive ratio, such as 0.0002, is raised to 0.0011 so a boss that is
                // still alive always shows a sliver of bar.
                if (hpValue < 0.0011f)
                {
                    hpValue = 0.0011f;
                }
                hpSlider.value = hpValue;
            }
        }

        // Runs every frame, outside the throttle. The state is compared by its ToString text, so
        // only those two exact strings show a skill name.
        if (SkillNameLabel != null && playerController != null)
        {
            if (playerController.GetCurrentState().ToString() == "LDControlState_SkillCast" || playerController.GetCurrentState().ToString() == "LDControlState_Skill")
            {
                // The name shown belongs to the skill in the slot given by UseSkillSlotIndex.
                LDUsableSlotAgent agent = playerController.skillController.GetUsableAgent(playerController.UseSkillSlotIndex) as LDUsableSlotAgent;
                SkillNameLabel.text = agent.kLDProperty.SkillName;
            }
            else
            {
                SkillNameLabel.text = string.Empty;
            }
        }
    }

    public virtual void AddBuff(Affector buff)
    {
        // Only stat buffs get icons; RemoveBuff applies the same filter, so other affectors never
        // touch the map.
        if (!(buff is LDAffector_StatBuff))
        {
            return;
        }
        LDAffector_StatBuff buffInfo = buff as LDAffector_StatBuff;

        // A BuffIcon of "0", null or empty means the buff has no icon and is skipped.
        if (buffInfo.kProperty.BuffIcon == "0" || string.IsNullOrEmpty(buffInfo.kProperty.BuffIcon))
        {
            return;
        }
        if (!buffIconObjDic.ContainsKey(buffInfo.kProperty.BuffIcon))
        {
            GameObject obj = NGUITools.AddChild(BuffRoot, BuffImageItem);
            IngameBuffItem _script = obj.GetComponent<IngameBuffItem>();
            // The new item takes the prefab's local scale and draws at the character icon's depth.
            obj.transform.localScale = BuffImageItem.transform.localScale;
            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(_script.IconSprite, buffInfo.kProperty.BuffIcon);


            _script.IconSprite.depth = characterIconSprite.depth;

            _script.AddBuff(buffInfo);
            buffIconObjDic.Add(buffInfo.kProperty.BuffIcon, _script);

        }
        else
        {
            buffIconObjDic[buffInfo.kProperty.BuffIcon].AddBuff(buffInfo);
        }
        Transform trans = BuffGrid.transform;

        // Walks the children from last to first and leaves only the last buffIconMaxCount active.
        // With 12 children and a limit of 10, indices 11 down to 2 pass i > 1, and indices 1 and 0
        // are hidden.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            if (i > trans.childCount - 1 - buffIconMaxCount)
            {
                trans.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                trans.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Asks the UIGrid to lay out its children again.
        BuffGrid.repositionNow = true;

    }


    public virtual void RemoveBuff(Affector buff)
    {
        if (!(buff is LDAffector_StatBuff))
        {
            return;
        }
        LDAffector_StatBuff buffInfo = buff as LDAffector_StatBuff;
        if (buffIconObjDic.ContainsKey(buffInfo.kProperty.BuffIcon))
        {
            GameObject removeObj = null;

            // When the item's RemoveBuff returns false, the item leaves the map and its GameObject
            // is destroyed below.
            if (!buffIconObjDic[buffInfo.kProperty.BuffIcon].RemoveBuff(buffInfo))
            {
                removeObj = buffIconObjDic[buffInfo.kProperty.BuffIcon].gameObject;
                buffIconObjDic.Remove(buffInfo.kProperty.BuffIcon);
            }
            int removeNum = 0;
            Transform trans = BuffGrid.transform;
            // Destroy is deferred, so the removed item is still counted among the children here.
            // Once it is passed, removeNum lowers the threshold so another item takes its slot.
            // Example: 12 children, a limit of 10, item at index 5 removed. Indices 11 to 6 and 4
            // to 1 stay active, ten in all, and index 0 stays hidden.
            for (int i = trans.childCount - 1; i >= 0; i--)
            {
                if (removeObj == trans.GetChild(i).gameObject)
                {
                    trans.GetChild(i).gameObject.SetActive(false);
                    removeNum++;

                }
                else if (i > trans.childCount - 1 - buffIconMaxCount - removeNum)
                {
                    trans.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    trans.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (removeObj != null)
            {
                // Deactivated at once because Destroy only takes effect at the end of the frame.
                removeObj.SetActive(false);
                Destroy(removeObj);
            }
            BuffGrid.repositionNow = true;
        }

    }

    void OnDestroy()
    {
        // Unsubscribes so the controller's events stop calling into this destroyed component.
        if (playerController != null)
        {
            playerController.affectorController.OnAffectorAdd -= AddBuff;
            playerController.affectorController.OnAffectorRemove -= RemoveBuff;
        }
    }


}
