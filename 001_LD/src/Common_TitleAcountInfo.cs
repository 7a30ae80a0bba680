/*
 * Sets a title text and instantiates an account-image prefab under accountRoot. The prefab gets
 * the image index narrowed to int and is shrunk to 0.4 scale.
 */
using UnityEngine;

public class Common_TitleAcountInfo : MonoBehaviour
{
    public UILabel Title;
    public GameObject accountRoot;
    public GameObject accountPref;

    public void SetTitle(string msg, long accImgIndex)
    {
        Title.text = msg;
        // Each call adds another child under accountRoot, and nothing here removes earlier ones.
        GameObject obj = NGUITools.AddChild(accountRoot, accountPref);
        obj.GetComponent<Common_AccountImage>().Set((int)accImgIndex);
        obj.transform.localScale = Vector3.one * 0.4f;
    }

    public void SetTitleIcon(string spriteName)
    {
    }
}
