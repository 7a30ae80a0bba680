/*
 * Lets the player pick an account image and a background color from table data and send both
 * choices to the game server. Awake loads both tables, counts which images the player owns and
 * builds a pool of 18 reusable items, which the wrap content fills by data index through
 * OnInitializeItemAccImg. SetAccountImageInfo then centers the chosen image and rebuilds the color
 * grid. Clicks on either list change the shared selection indices, and each list redraws the
 * other. OkClick sends both selections, and the reply updates the stored delegatee and raises
 * refresh events.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccountImageInfo : MonoBehaviour 
{
    public EFUIWrapContent accImgWrapContent;             // Wrap Content

    public GameObject common_AccountImageObj;             // Account 이미지 오브젝트
    
    public UIScrollView accountBgScrollView;    // 캐릭터 Bg ScrollView
    public UIGrid accountBgGrid;                // 캐릭터 Bg 그리드

    public UILabel countLabel;                  // 보유한 이미지 라벨

    public GameObject okButton;                 // 확인 버튼

    private List<RowDataContainer.Account_Image.DataSegment> accImgDataList = new List<RowDataContainer.Account_Image.DataSegment>();   // 캐릭터 이미지 데이터 리스트
    /// <summary>
    /// Position in accImgDataList, not a table Index; -1 means no image is selected, and OkClick
    /// then sends idx 0.
    /// </summary>
    private int selectListIndex = -1;           // 선택중인 계정 이미지 인덱스

    private List<RowDataContainer.Account_BGColor.DataSegment> accBGColorDataList = new List<RowDataContainer.Account_BGColor.DataSegment>();   // 계정 bg 리스트
    /// <summary>
    /// Position in accBGColorDataList; -1 means no color is selected, and OkClick then sends bg 0
    /// while the image items are reset to color 0.
    /// </summary>
    private int selectBGColorIndex = -1;        // 선택중인 bg 인덱스

    void Awake()
    {
        UIEventListener.Get(okButton).onClick = OkClick;

        // 계정 이미지 데이터
        accImgDataList.Clear();
        accImgDataList.AddRange(TableManager.GetAccountImgTotalList());

        // 계정 배경 색 데이터
        accBGColorDataList.Clear();
        accBGColorDataList.AddRange(TableManager.GetAccountBgColorTotalList());
        
        // 보유중인 계정 이미지 카운트
        int existCount = 0;
        // An image counts as owned when the character for its Value1 exists and has a nonzero
        // grade; the same test gates clicks and the locked look in OnInitializeItemAccImg.
        for (int i = 0; i < accImgDataList.Count; i++)
        {
            LD.Character chr = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accImgDataList[i].Value1);
            if (chr != null && chr.grade != 0)
            {
                existCount++;
            }

            // 현재 선택중인 항목의 인덱스 구하기
            if (accImgDataList[i].Index == Singleton<GameManager>.instance.NetdataManager.GetDelegatee().idx)
            {
                selectListIndex = i;
            }
        }

        // 선택중인 항목이 없으면 첫번째 항목으로 설정
        if (selectListIndex == -1)
        {
            // Falls back to the first entry when the current delegatee's idx matches no row's
            // Index, so the wrap content always has an item to focus.
            selectListIndex = 0;
        }

        Util.RemoveAllChild(accImgWrapContent.gameObject);
        // Only 18 items are created however long the table is; the wrap content reuses them as it
        // scrolls and calls OnInitializeItemAccImg with the data index each one now shows.
        for (int i = 0; i < 18; i++)
        {
            GameObject go = NGUITools.AddChild(accImgWrapContent.gameObject, common_AccountImageObj);
            go.GetComponent<Common_AccountImage>().SetBgColor(Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg);
            UIEventListener.Get(go).onClick = AccountImageClick;
        }

        accImgWrapContent.onInitializeItem = OnInitializeItemAccImg;
        accImgWrapContent.SetMinMaxIndex(accImgDataList.Count);

        // Shows owned against total, for example 5 owned out of 20 rows gives "5  /  20".
        countLabel.text = existCount.ToString() + "  /  " + accImgDataList.Count.ToString();       
    }

    // AccountImageInfo 초기화
    public void SetAccountImageInfo()
    {
        // Account 이미지 리스트 갱신
        UpdateAccImgWrapContent();

        // Account 배경 이미지 리스트 갱신
        UpdateAccBgScrollView();
    }

    // Account 이미지 리스트 갱신
    private void UpdateAccImgWrapContent()
    {
        // 선택항목 중앙으로 이동
        if (selectListIndex != -1)
        {
            accImgWrapContent.SetFocus(selectListIndex);
        }
    }

    // Account 이미지 랩 콘텐츠 데이터 매핑
    private void OnInitializeItemAccImg(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex can run past the data when the pool covers more slots than there are rows;
        // those items are hidden.
        if (accImgDataList.Count > realIndex)
        {
            go.SetActive(true);

            LD.Character chr = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accImgDataList[realIndex].Value1);

            // 보유하지 않은 이미지
            if (chr == null || chr.grade == 0)
            {
                // Unowned images get the locked look and no selection flag, so they cannot appear
                // highlighted.
                go.GetComponent<Common_AccountImage>().SetNoneHas(accImgDataList[realIndex].Index);

                return;
            }

            go.GetComponent<Common_AccountImage>().Set(accImgDataList[realIndex].Index, selectListIndex == realIndex);
        }
        else
        {
            go.SetActive(false);
        }
    }

    // 계정 이미지 클릭
    private void AccountImageClick(GameObject go)
    {
        Common_AccountImage accountImage = go.GetComponent<Common_AccountImage>();
        // Clicking the already highlighted item does nothing, so a click never clears the image
        // selection through this path.
        if (accountImage.isSelectOn)
        {
            return;
        }

        // 보유하지 않은 캐릭터면 리턴
        LD.Character chr = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accountImage.GetCharGroupIdx());
        if (chr == null || chr.grade == 0)
        {
            return;
        }

        // 선택항목의 인덱스 찾기
        if(selectListIndex != -1 && accImgDataList[selectListIndex].Value1 == accountImage.GetCharGroupIdx())
        {
            selectListIndex = -1;
        }
        else
        {
            // Finds the first row whose Value1 matches the clicked item's character group.
            for (int i = 0; i < accImgDataList.Count; i++)
            {
                if (accountImage.GetCharGroupIdx() == accImgDataList[i].Value1)
                {
                    selectListIndex = i;
                    break;
                }
            }
        }

        // on/off 스프라이트 갱신
        for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
        {
            Common_AccountImage img = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();
            img.UpdateSelectSprite(selectListIndex != -1 && accImgDataList[selectListIndex].Value1 == img.GetCharGroupIdx());
        }

        // bg image 갱신
        if (selectListIndex != -1)
        {
            // Redraws every color swatch with the newly chosen image and keeps the current color
            // highlight; with no image selected, the swatches show image 0.
            for (int i = 0; i < accountBgGrid.transform.childCount; i++)
            {
                Common_AccountImage img = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();
                img.Set(accImgDataList[selectListIndex].Index, selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == img.GetBGColorIndex());
            }
        }
        else
        {
            for (int i = 0; i < accountBgGrid.transform.childCount; i++)
            {
                Common_AccountImage img = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();
                img.Set(0, selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == img.GetBGColorIndex());
            }
        }
    }

    // Account 배경 이미지 리스트 갱신
    private void UpdateAccBgScrollView()
    {
        // Rebuilds the grid from scratch on each call, so opening the tab again does not add
        // duplicate swatches.
        Util.RemoveAllChild(accountBgGrid.gameObject);

        // Takes the last row whose Index equals the delegatee's stored bg; it stays -1 when none
        // matches.
        for (int i = 0; i < accBGColorDataList.Count; i++)
        {
            if (accBGColorDataList[i].Index == Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg)
            {
                selectBGColorIndex = i;
            }
        }

        for (int i = 0; i < accBGColorDataList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(accountBgGrid.gameObject, common_AccountImageObj);
            // Each swatch is named after its position in the list, which sets its name-based order
            // in the grid.
            go.name = i.ToString();

            Common_AccountImage accountBgIamge = go.GetComponent<Common_AccountImage>();
            accountBgIamge.Set(selectListIndex >= 0 && selectListIndex < accImgDataList.Count ? accImgDataList[selectListIndex].Index : 0, false);
            accountBgIamge.SetBgColor(accBGColorDataList[i].Index);

            UIEventListener.Get(go).onClick = AccountBgClick;

            // selectBGColorIndex already equals i here, so the first call clears the selection and
            // the second sets it again. That second call is what draws the highlight and pushes
            // the color onto the image items.
            if (selectBGColorIndex == i)
            {
                AccountBgClick(go);
                AccountBgClick(go);
            }
        }

        accountBgGrid.Reposition();
        accountBgScrollView.ResetPosition();

        // Deactivating and then activating the grid runs OnDisable and OnEnable on its components
        // after the reposition.
        accountBgGrid.gameObject.SetActive(false);
        accountBgGrid.gameObject.SetActive(true);
    }

    // 계정 배경 이미지 클릭
    private void AccountBgClick(GameObject go)
    {
        Common_AccountImage accountBgIamge = go.GetComponent<Common_AccountImage>();

        // 선택항목의 인덱스 찾기
        if (selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == accountBgIamge.GetBGColorIndex())
        {
            selectBGColorIndex = -1;
        }
        else
        {
            for (int i = 0; i < accBGColorDataList.Count; i++)
            {
                if (accBGColorDataList[i].Index == accountBgIamge.GetBGColorIndex())
                {
                    selectBGColorIndex = i;
                    break;
                }
            }
        }

        // on/off 스프라이트 갱신
        for (int i = 0; i < accountBgGrid.transform.childCount; i++)
        {
            Common_AccountImage img = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();
            img.UpdateSelectSprite(selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == img.GetBGColorIndex());
        }

        // 선택된 컬러가 있으면 선택된 이미지 전체 컬러 적용
        if (selectBGColorIndex != -1)
        {
            for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
            {
                Common_AccountImage img = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();
                img.SetBgColor(accBGColorDataList[selectBGColorIndex].Index);
            }
        }
        else
        {
            // 계정 이미지 컬러 초기화
            for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
            {
                Common_AccountImage img = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();
                img.SetBgColor(0);
            }
        }
    }

    /// <summary>
    /// The panel closes right after the request is sent, so DelegateeCallback runs after this
    /// object may already be hidden.
    /// </summary>
    private void OkClick(GameObject go)
    {
        LD.EFDelegateeSet.Req req = new LD.EFDelegateeSet.Req();
        
        // 이미지 전달 타입 고정
        req.delegatee.type = 1;

        // 이미지가 선택되지 않았으면
        if (selectListIndex == -1)
        {
            req.delegatee.idx = 0;
        }
        else
        {
            req.delegatee.idx = accImgDataList[selectListIndex].Index;
        }

        // 이미지 색상이 선택되지 않았으면
        if (selectBGColorIndex == -1)
        {
            req.delegatee.bg = 0;
        }
        else
        {
            req.delegatee.bg = accBGColorDataList[selectBGColorIndex].Index;
        }

        req.SetCallBack(DelegateeCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);

        // 옵션창 종료
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);
    }

    // HTTP
    private void DelegateeCallback(string data)
    {
        // Stores the delegatee the server returns, not the values that were sent, then raises
        // "UpdateAccInfo" and "SetEnterLabel" so other screens can redraw.
        LD.EFDelegateeSet.Ack ack = NJson.Decode<LD.EFDelegateeSet.Ack>(data);

        // 계정이미지 갱신
        Singleton<GameManager>.instance.NetdataManager.SetDelegatee(ack.delegatee);
        EventListener.TriggerEvent("UpdateAccInfo");
        EventListener.TriggerEvent("SetEnterLabel");
    }
}
