/*
 * Fills a compact spirit icon. One SetData call looks up the spirit's table row and, when it
 * exists, sets the grade background, grade icon, thumbnail and a bare level number. With no row
 * the widgets are left unchanged.
 */
using UnityEngine;

public class Common_SpiritSmall : MonoBehaviour {

//오브젝트
    public UISprite            backSprite;
    public UISprite            gradeIconSprite;
    public UISprite            iconSprite;
    public UILabel             levelLabel;

//데이터
    [HideInInspector]
    public LD.Spirit                        spiritInfo;
    [HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    void Init() {

    }

    public void SetData(LD.Spirit spiritInfo) {
        this.spiritInfo = spiritInfo;
        spiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);

        if(spiritData != null) {
            backSprite.spriteName       = GetBackSpriteName(spiritData.Grade); 
            gradeIconSprite.spriteName  = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            // Unlike the larger card, the level has no "Lv." prefix, so level 12 shows as "12".
            levelLabel.text             = spiritInfo.level.ToString();
        }
    }

    /// <summary>
    /// Grade 1 gives the _05 background and grade 5 gives _01. Other grades get an empty name.
    /// </summary>
    public string GetBackSpriteName(int grade) {
        switch (grade) {
            case 1: return "sp_bg_small_05"; // 5성
            case 2: return "sp_bg_small_04"; // 4성
            case 3: return "sp_bg_small_03"; // 3성
            case 4: return "sp_bg_small_02"; // 2성
            case 5: return "sp_bg_small_01";  // 1성
        }
        return string.Empty;
    }
}
