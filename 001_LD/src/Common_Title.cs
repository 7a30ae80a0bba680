/*
 * Sets a title label's text and then has the GroupSizeHelper on the same object recompute its size
 * after the change. SetTitleIcon does nothing.
 */
using UnityEngine;

public class Common_Title : MonoBehaviour
{
    public UILabel Title;
    public UISprite TitleIcon;

    public void SetTitle(string msg)
    {
        Title.text = msg;
        gameObject.GetComponent<GroupSizeHelper>().SetGruopSize();
    }

    public void SetTitleIcon(string spriteName)
    {
    }
}
