/*
 * Shows one used-character slot. SetData either fills the slot with the character's icon and soul
 * stone count or shows the empty group. The effect methods replay the add-count popup and the
 * flash on a filled slot. usedCharInfo is stored only by a filled SetData, and ShowAddSoulStoneDir
 * relies on it.
 */
using UnityEngine;

public class Common_UsedCharacter : BaseUIObject {
    public GameObject CharacterGroup;
    public UISprite CharIcon;
    public UILabel SoulStoneCountLabel;

    public GameObject EmptyGroup;
    public GameObject AddSoulStoneDirGroup;
    // 이펙트
    public GameObject FlashEffRoot;
    public GameObject FlashEffPref;
    public TweenAlpha SparkTA;

    [HideInInspector]
    public LD.EFCharacterSoulEx.SoulItem usedCharInfo;

    public void SetData(LD.EFCharacterSoulEx.SoulItem _usedCharInfo, int selectCharNeedTransCount) {
        // charGrp 0 marks an empty slot, and returning here leaves usedCharInfo as it was.
        if (_usedCharInfo.charGrp == 0) {
            ShowEmptyGroup();
            return;
        }

        CharacterGroup.SetActive(true);
        EmptyGroup.SetActive(false);

        FlashEffRoot.gameObject.SetActive(false);
        SparkTA.gameObject.SetActive(false);

        usedCharInfo = _usedCharInfo;

        LDCharacterProperty characterProperty = new LDCharacterProperty((int)usedCharInfo.charGrp);
        Singleton<GameManager>.instance.UIManager.SetIcon(CharIcon, characterProperty.CharacterIcon_Sq);
        // The count shown is the stored count times selectCharNeedTransCount, so 3 and 2 give
        // "x6".
        SoulStoneCountLabel.text = "x" + (usedCharInfo.count * selectCharNeedTransCount).ToString();
    }

    public void ShowAddSoulStoneDir(int addCount = 0) {
        if (usedCharInfo == null) return;

        AddSoulStoneDirGroup.SetActive(true);
        // Placing the popup one depth above the enclosing panel keeps it drawn over the slot.
        AddSoulStoneDirGroup.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;

        var spriteObj = AddSoulStoneDirGroup.transform.FindChild("Sprite").GetComponent<UISprite>();
        var labelObj = AddSoulStoneDirGroup.transform.FindChild("Label").GetComponent<UILabel>();

        // Setting the start values before restarting avoids a frame drawn at the tweens' end
        // state.
        spriteObj.alpha = spriteObj.GetComponent<TweenAlpha>().from;
        labelObj.alpha = labelObj.GetComponent<TweenAlpha>().from;
        labelObj.transform.localPosition = labelObj.GetComponent<TweenPosition>().from;

        foreach (UITweener each in AddSoulStoneDirGroup.GetComponentsInChildren<UITweener>()) {
            each.ResetToBeginning();
            each.PlayForward();
        }

        // Positive counts get a "+", negative ones keep the minus from ToString, and zero blanks
        // the label. So 5 gives "+5" and -3 gives "-3".
        if(addCount != 0) {
            labelObj.text = addCount > 0 ? "+" : string.Empty;
            labelObj.text += addCount.ToString();
        } else {
            labelObj.text = string.Empty;
        }
    }

    public void ShowEmptyGroup() {
        CharacterGroup.SetActive(false);
        EmptyGroup.SetActive(true);
    }

    public void ShowSparkEff(float delay) {
        // Clearing old flashes first keeps repeated calls from stacking effect instances.
        Util.RemoveAllChild(FlashEffRoot);
        FlashEffRoot.gameObject.SetActive(true);
        SparkTA.gameObject.SetActive(true);

        GameObject flashEffect = NGUITools.AddChild(FlashEffRoot, FlashEffPref);
        flashEffect.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(100);

        SparkTA.GetComponent<UISprite>().alpha = SparkTA.from;
        // The spark always starts 0.3 s after the requested delay.
        SparkTA.delay = delay + 0.3f;
        SparkTA.ResetToBeginning();
        SparkTA.PlayForward();
    }
}
