/*
 * Shows one account-image icon. Set shows the icon from the account image table with an optional
 * selection marker, while SetNoneHas shows it with the alpha overlay for an image not yet owned.
 * Both go through Init, which hides the marker and overlay and re-enables the collider, so the
 * last call decides the look. The background color is set separately, and Init leaves it as it
 * was.
 */
using UnityEngine;

public class Common_AccountImage : MonoBehaviour
{
    public UISprite iconSprite = null;			// 계정 이미지
    public UISprite bgSprite = null;			// 계정 색상
    public UISprite selectSprite = null;		// select지시자
    public UISprite alphaSprite = null;			// 아직 안생긴 경우 alpha조정정
    /// <summary>
    /// Index into the account image table; GetCharGroupIdx maps it to a character group.
    /// </summary>
    int accImgIndex = 0;						// 계정 이미지 인덱스
    int accBGColorIndex = 0;                    // 계정 색상 인덱스
	[HideInInspector]
	public bool isSelectOn = false;				// select지시자 여부

    void Init()
    {
        selectSprite.gameObject.SetActive(false);
        alphaSprite.gameObject.SetActive(false);
        gameObject.collider.enabled = true;
    }

    public void Set(int _accImgIndex, bool isSelectOn = false)
    {
        Init();
        accImgIndex = _accImgIndex;
		this.isSelectOn = isSelectOn;
        selectSprite.gameObject.SetActive(isSelectOn);
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(accImgIndex));
    }

    // 레벨 부족인 경우 각 캐릭터 획득조건 타입에 대해서 스프라이트 가져와야 함.
    public void SetNoneHas(int _accImgIndex)
    {
        Init();
        alphaSprite.gameObject.SetActive(true);
        accImgIndex = _accImgIndex;
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(accImgIndex));
    }

    /// <summary>
    /// Returns the row's Value1, or 0 when the index has no row.
    /// </summary>
    public int GetCharGroupIdx()
    {
        if(TableManager.GetAccountImgByIndex(accImgIndex) == null)
        {
            return 0;
        }
        return TableManager.GetAccountImgByIndex(accImgIndex).Value1;
    }

    public int GetAccImgIndex()
    {
        return accImgIndex;
    }

    public void UpdateSelectSprite(bool isSelectOn)
    {
		this.isSelectOn = isSelectOn;
        selectSprite.gameObject.SetActive(isSelectOn);
    }

    public void SetBgColor(int _accBGColorIndex)
    {
        accBGColorIndex = _accBGColorIndex;
        bgSprite.color = TableManager.GetAccountBGColor(accBGColorIndex);
    }

    public int GetBGColorIndex()
    {
        return accBGColorIndex;
    }
}
