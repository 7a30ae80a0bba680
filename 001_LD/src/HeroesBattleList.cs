/*
 * One stage slot in the hero sparring list. Set looks up the stage's boss link; if there is none,
 * it hides the slot. Otherwise it builds the boss's character data and spawns a 3D model under a
 * root object the first time. It then points the camera at a new RenderTexture that the UITexture
 * displays, and sets the star grade from the account's stage record and the boss level label.
 */
using UnityEngine;

public class HeroesBattleList : MonoBehaviour
{
    public Camera cam;
    public GameObject character3DRoot;
    public GameObject character3DPrefab;
    
    public UITexture texture;

    public RenderTexture renderTexture;

    [HideInInspector]
    public RowDataContainer.StageInfo.DataSegment stageInfo;

    [HideInInspector]
    public LD.Character charInfo = new LD.Character();
    
    private LDCharacterProperty charData;
    
    private Common_3dCharacter common3dChar;

    public GradeGroup gradeGroup;
    
    public UILabel levelLabel;

    public void Set(RowDataContainer.StageInfo.DataSegment stageInfo, int star)
    {
        // stageInfo is stored before the boss lookup, so it is set even when the slot is hidden;
        // the main panel reads it from slot 0.
        this.stageInfo = stageInfo;

        RowDataContainer.LinkInfo.DataSegment linkInfomation = TableManager.GetLinkInfosByStageID_MonsterGrade(stageInfo.StageID, (int)MONSTER_GRADE.BOSS);

        if (linkInfomation != null)
        {
            // Built from the monster ID only to get the evolution group and grade; charData is
            // then rebuilt from that group and grade.
            LDCharacterProperty cData = new LDCharacterProperty(linkInfomation.MonsterID);
            charInfo.charGrp = cData.Evolution_Group_Index;
            charInfo.grade = cData.Evolution_Grade;
            
            // 보스 레벨 설정
            charInfo.level = linkInfomation.MonsterLevel;
            
            // 3D 몹 보이기
            charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);

            // The model is created only on the first Set. Later calls keep the existing model and
            // do not call Set3dCharacter again.
            if (null == common3dChar)
            {
                GameObject obj = NGUITools.AddChild(character3DRoot, character3DPrefab);
                common3dChar = obj.GetComponent<Common_3dCharacter>();
                // Once loading finishes, the callback puts the model in the idle animation and
                // resets its local position to the root origin.
                common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, charInfo.grade, charInfo.level, charInfo.spirit, () =>
                {
                    // 드래그 안되게 idle 시키기.
                    common3dChar.modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
                    // 드래그 위치 리셋.
                    obj.transform.localPosition = Vector3.zero;
                });
            }
            
            // A new render texture is made on every call, sized to the UITexture widget with a
            // 24-bit depth buffer, and the camera renders into it.
            RenderTexture r = new RenderTexture(texture.width, texture.height, 24);
            
            cam.targetTexture = r;
            texture.mainTexture = cam.targetTexture;

            // Stars are keyed by the StageID as a string; a stage with no account record shows 0.
            if (Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages.ContainsKey(stageInfo.StageID.ToString()))
            {
                gradeGroup.SetGrade(Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages[stageInfo.StageID.ToString()].stars);
            }
            else
            {
                gradeGroup.SetGrade(0);
            }

            levelLabel.text = charInfo.level.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
