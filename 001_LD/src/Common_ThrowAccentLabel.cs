/*
 * Plays a one-shot accent label. StartAni slides the label along its position tweens, then MoveEnd
 * fades it through its alpha tweens. The object destroys itself once both phases have had time to
 * run.
 */
using UnityEngine;

public class Common_ThrowAccentLabel : MonoBehaviour {

    public GameObject Panel;
    public GameObject BasicLabel;

    public void StartAni(int panelDepth, Color spriteColor, float yScale = 1f, float moveTime = 0.5f) {
        if (moveTime > 0f) {
            BasicLabel.GetComponent<TweenPosition>().duration = moveTime;
            // Snapping to the tween's start first avoids a frame drawn at the old position. Only
            // the first TweenPosition gets the new duration, while every one is restarted.
            BasicLabel.transform.localPosition                = BasicLabel.GetComponent<TweenPosition>().from;
            TweenPosition[] tween                             = BasicLabel.GetComponents<TweenPosition>();
            foreach (TweenPosition item in tween) {
                item.ResetToBeginning();
                item.PlayForward();
            }
        } else {
            // A zero or negative moveTime skips the slide and starts the fade at once.
            BasicLabel.transform.localPosition                = Vector3.zero;
            MoveEnd();
        }

        BasicLabel.GetComponent<UISprite>().color = spriteColor;
        BasicLabel.transform.localScale = Variable.GetVector3(1f, yScale, 1f);
        Panel.GetComponent<UIPanel>().depth = panelDepth;

        // The lifetime is slide plus fade: with moveTime 0.5 and a 0.3 s fade, the object is
        // destroyed after 0.8 s.
        Destroy(gameObject, moveTime + BasicLabel.GetComponent<TweenAlpha>().duration);
    }

    public void MoveEnd() {
        BasicLabel.transform.localPosition                = Vector3.zero;
        TweenAlpha[] tween                                = BasicLabel.GetComponents<TweenAlpha>();
        foreach (TweenAlpha item in tween) {
            item.ResetToBeginning();
            item.PlayForward();
        }
    }
}
