/*
 * Draws one guild dungeon stage button. Init resets the groups, collider, colour and count label,
 * and SetStageButton then applies the stage icon and difficulty tint. It then checks, in order,
 * whether the stage can be entered and whether it is open, and swaps in a disabled or closed
 * sprite at the first failed check. Only a stage that passes both checks shows its boss icon and a
 * remaining-count label.
 */
using UnityEngine;

public class GuildStageButton : MonoBehaviour
{
    public GameObject characterGroup;
    public GameObject npcGroup;

    public UISprite stageIcon;
    public UISprite stageDifficutyIcon;
    public UILabel dungeonIDLabel;
    public UILabel stageIDLabel;

    public UILabel countLabel;

    public void Init()
    {
        characterGroup.SetActive(false);
        npcGroup.SetActive(false);

        // Every setup starts with the collider and button colour enabled; nothing shown here
        // disables them, even for locked stages.
        gameObject.collider.enabled = true;
        gameObject.GetComponent<UIButton>().EnableColor(true);

        countLabel.gameObject.SetActive(false);
    }

    public void SetStageButton(RowDataContainer.StageInfo.DataSegment stageInfoData)
    {
        // Calling Init first hides the character, NPC and count widgets, so the early returns
        // below leave them hidden.
        Init();

        gameObject.GetComponent<ExtraObjectScript>().data = stageInfoData;

        Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, stageInfoData.Icon);
        gameObject.GetComponent<UIButton>().normalSprite = stageInfoData.Icon;
        // The difficulty tint is applied before the checks, so locked and sealed stages keep it.
        stageDifficutyIcon.color = Util.GetDifficultyStageButtonIconColor(stageInfoData.StageDifficulty);

        // 아직 들어갈수 없는 스테이지
        if(Util.EnterAbleClanStageCheck(stageInfoData) == false)
        {
            // 비어있음으로 처리
            Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, "button_map_disable");
            // The icon sprite and the button's normal sprite are both replaced so the locked look
            // survives the button's state changes.
            gameObject.GetComponent<UIButton>().normalSprite = "button_map_disable";
            return;
        }

        // 해당 스테이지가 봉인되어 있는지
        if(Util.OpenClanStageCheck(stageInfoData) == false)
        {
            // 비어있음으로 처리
            Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, "button_map_close");
            gameObject.GetComponent<UIButton>().normalSprite = "button_map_close";
            return;
        }

        // 보스 몬스터 보여주기.
        npcGroup.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(npcGroup.transform.FindChild("CharacterIcon").GetComponent<UISprite>(), stageInfoData.BossIcon);

        // The count is the GUILD_DUNGEON_JOIN_COUNT limit minus the stage's joinNum when the
        // cached clan stages contain this StageID, otherwise stageInfoData.Count. Example: limit 3
        // and joinNum 1 give 2.
        countLabel.gameObject.SetActive(true);

        // 메달 or 죽은캐릭터 개수 표시.
        int count = Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageInfoData.StageID) ? 
					(int)(TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[stageInfoData.StageID].joinNum) : stageInfoData.Count;
        
        // Shown as count over limit, for example "2/3".
        countLabel.text = count.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value).ToString();
    }
}
