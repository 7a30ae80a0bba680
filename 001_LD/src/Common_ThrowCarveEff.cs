/*
 * Shows a carving effect in which two sprites slide. Partway through the slide, a timer reveals
 * the jewel stat icon with a white flash and later hides its background. The whole object destroys
 * itself after 0.7 s.
 */
using UnityEngine;

public class Common_ThrowCarveEff : MonoBehaviour {
    public GameObject Panel;
    public GameObject MoveLeftSprite;
    public GameObject MoveRightSprite;
    public GameObject JewelStatIcon;
    public GameObject JewelStatBg;
    public GameObject WhiteSquare;

    public void StartAni(int panelDepth, int jewelStatIndex) {
        Panel.GetComponent<UIPanel>().depth         = panelDepth;

        Destroy(gameObject, 0.7f);

        JewelStatIcon.SetActive(false);
        JewelStatBg.SetActive(false);
        WhiteSquare.SetActive(false);

        // The slide lasts twice moveTime, so the icon appears at its midpoint. With moveTime 0.2,
        // the slides take 0.4 s and the icon shows at 0.2 s.
        float moveTime = Random.Range(0.15f, 0.23f);
        MoveLeftSprite.GetComponent<TweenPosition>().duration = moveTime * 2f;
        MoveRightSprite.GetComponent<TweenPosition>().duration = moveTime * 2f;
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
            delegate(string obj) {
                // Destroyed Unity objects compare equal to null, so a timer that fires after the
                // effect is gone returns here instead of touching dead objects.
                if (JewelStatIcon == null) return;
                ShowStatIcon(jewelStatIndex);
            }
            , "Common_ThrowCarveEff", moveTime, false);
    }

    void ShowStatIcon(int jewelStatIndex) {
        JewelStatIcon.SetActive(true);
        JewelStatBg.SetActive(true);
        WhiteSquare.SetActive(true);

        Util.SetEnchantAbilityIconSprite(jewelStatIndex, JewelStatIcon);

        UITweener[] tween                     = WhiteSquare.GetComponents<UITweener>();
        foreach (UITweener item in tween) {
            item.ResetToBeginning();
            item.PlayForward();
        }

        // Even at the latest reveal, 0.23 s, the background hides at 0.43 s, which is before the
        // 0.7 s destroy.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
            delegate(string obj) {
                if (JewelStatIcon == null) return;
                JewelStatBg.SetActive(false);
            }
            , "HideStatBg", 0.2f, false);
    }
}
