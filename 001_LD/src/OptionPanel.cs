/*
 * Option window with four tabs (account, image, options and login info), each shown as its own
 * group object. Init opens the account tab, and when a pause panel exists it blocks the account,
 * image and login tabs. Background music is muted while the window is open, and Hide restores it
 * from the saved option.
 */
using UnityEngine;

public class OptionPanel : BasePanel
{
    public GameObject accountButton;
    public GameObject imageButton;
    public GameObject optionButton;
    public GameObject loginInfoButton;

    public GameObject accountGroup;
    public GameObject imageGroup;
    public GameObject optionGroup;
    public GameObject loginInfoGroup;

    // 버전 표시
    public UILabel versionLabel;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // 계정 정보
        GroupInit();
        accountGroup.SetActive(true);

        // pause panel 활성화 중이면
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
        {
            // 계정 설정, 로그인, 이미지 설정 막기
            accountButton.collider.enabled = false;
            imageButton.collider.enabled = false;
            loginInfoButton.collider.enabled = false;
        }

        versionLabel.text = TableManager.ParseUICode("AO_UI_42") + BuildVersion.GetServerVersion() + BuildVersion.GetVersion();

        // Mutes music while the panel is open; Hide sets the mute back from bBGMStatus, muting
        // when that status is false.
        Singleton<SoundManager>.instance.SetMuteBGMSound(true);
    }

    // UI 전부 종료
    void GroupInit()
    {
        accountGroup.SetActive(false);
        imageGroup.SetActive(false);
        optionGroup.SetActive(false);
        loginInfoGroup.SetActive(false);
    }

    // 탭 선택
    public void SelectTap(GameObject go)
    {
        GroupInit();

        // The tab is chosen by the clicked object's name; a name outside these four leaves all
        // groups hidden. The image tab also rebuilds its lists each time it opens.
        switch (go.name)
        {
            case "AccountButton":
                accountGroup.SetActive(true);
                break;

            case "ImageButton":
                imageGroup.SetActive(true);
                imageGroup.GetComponent<AccountImageInfo>().SetAccountImageInfo();
                break;

            case "OptionButton":
                optionGroup.SetActive(true);
                break;

            case "LoginInfoButton":
                loginInfoGroup.SetActive(true);
                break;
        }
    }

    public bool SelectValue(bool choice)
    { 
        return choice;
    }

    // 옵션 화면으로 UI 설정
    public void SetOption()
    {
        // Sets the toggle as well as the group, so the tab highlight matches the shown content.
        optionButton.GetComponent<UIToggle>().Set(true);
        SelectTap(optionButton);
    }

    // 계정 화면으로 UI 설정
    public void SetAcount()
    {
        accountButton.GetComponent<UIToggle>().Set(true);
        SelectTap(accountButton);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public override void Hide()
    {
        base.Hide();

        Singleton<SoundManager>.instance.SetMuteBGMSound(!Singleton<GameManager>.instance.OptionManager.bBGMStatus);
    }
}
