/*
 * Account tab that shows the player's name, level, experience and guild, and handles changing the
 * nickname. A change takes two round trips to the server: NicCheckClick validates the input
 * locally and asks the server whether the name is taken. Only a name that passed that check and
 * has not been edited since can be sent by NickChangeClick, which pays the listed price.
 * isNickCheck and lastCheckNick carry the result of the check between the two steps, and
 * NickValueChange clears the flag on every edit.
 */
using UnityEngine;

public class AccountInfo : MonoBehaviour
{
    public UILabel nicknameLabel;           // 닉네임
    public UILabel accountLevelLabel;       // 계정레벨
    public UILabel accountExpLabel;         // 계정경험치
    public UILabel guildNameLabel;          // 길드명
    public UISlider accountExpBar;          // 계정경험치 바

    public UIInput nickInput;               // 닉네임 인풋
    public UILabel nickDiscriptionLabel;    // 닉네임 상태 설명
    public GameObject nickChangeButton;     // 닉네임 변경
    public UISprite nickChangeCurrencyIconSprite;
    public UILabel nickChangeCurrencyLabel;

    /// <summary>
    /// Set only by a successful availability reply; cleared by a failed reply or any input edit.
    /// </summary>
    bool isNickCheck = false;
    /// <summary>
    /// The exact text that passed the check, compared again at change time so a name edited after
    /// the check is refused.
    /// </summary>
    string lastCheckNick = string.Empty;

    // panel 활성화
    void Start()
    {
        nicknameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
        accountLevelLabel.text = TableManager.ParseUICode("AO_UI_43") + Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
        accountExpLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccCurrentExp().ToString() + "/" + Singleton<GameManager>.instance.NetdataManager.GetAccNextMaxExp().ToString();

        // 길드를 가입한 상태면 길드 이름 표시
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade > 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3)
        {
            guildNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name;
        }
        else
        {
            // 아니면 길드 없음 표시
            guildNameLabel.text = TableManager.ParseUICode("AO_UI_1");
        }

        accountExpBar.value = Singleton<GameManager>.instance.NetdataManager.GetAccCurrentExp() / Singleton<GameManager>.instance.NetdataManager.GetAccNextMaxExp();

        // 닉네임 변경 버튼
        RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByCategory(19)[0]; // 닉네임 변경
        int value = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods);

        // 가격 표시
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(nickChangeCurrencyLabel, goods.Currency, value);
        Util.RegistCurrencyButton(goods.Currency, value, 0, nickChangeButton, NickChangeClick);
    }

    // 닉네임 최대 글자 수
    public void OnSubmit()
    {
        // Cuts the input to the table limit; with a limit of 8, a 10-character entry keeps its
        // first 8 characters.
        if (nickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        {
            nickInput.value = nickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }
    }

    // 닉네임 중복 체크
    public void NicCheckClick()
    {
        // Length and banned-word checks run locally first, and both reset the input and show the
        // red error text. Only a non-empty name that passes both is sent to the server.
        if (TableManager.IsErrorLengthByApply(nickInput.value, 1))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count");
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(nickInput.value, 1))
        {
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (!string.IsNullOrEmpty(nickInput.value))
        {
            NickCheckReq();
        }
    }
    
    // HTTP
    private void NickCheckReq()
    {
        LD.EFNickCheck.Req req = new LD.EFNickCheck.Req();
        req.nick = nickInput.value;
        req.SetCallBack(NickCheckCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    // HTTP
    private void NickCheckCallback(string data)
    {
        LD.EFNickCheck.Ack ack = NJson.Decode<LD.EFNickCheck.Ack>(data);

        // 사용 가능
        if (ack.bExisted == 0)
        {
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_7");
            nickDiscriptionLabel.color = Variable.GetColor(248, 219, 189);

            isNickCheck = true;
            lastCheckNick = nickInput.value;
        }
        else // 사용 불가 
        {
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;

            isNickCheck = false;
        }
    }

    // 닉네임 변경 버튼
    public void NickChangeClick(GameObject go)
    {
        // Refuses the change unless the current text is the one the server last approved, then
        // repeats the local checks before the paid request.
        if (!isNickCheck || nickInput.value != lastCheckNick)
        {
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_5");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsErrorLengthByApply(nickInput.value, 1))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count");
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(nickInput.value, 1))
        {
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (!string.IsNullOrEmpty(nickInput.value))
        {
            // 닉네임 변경
            NickUpdateReq();
        } 
    }

    // 닉네임 변경 요청
    private void NickUpdateReq()
    {
        LD.EFNickUpdate.Req req = new LD.EFNickUpdate.Req();
        req.nick = nickInput.value;
        req.SetCallBack(NickUpdateCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, true);
    }

    // 닉네임 변경 응답
    private void NickUpdateCallback(string data)
    {
        // The server's reply sets the shown name and the asset totals, so the spent currency
        // appears only after this callback.
        LD.EFNickUpdate.Ack ack = NJson.Decode<LD.EFNickUpdate.Ack>(data);

        // 닉네임 갱신
        Singleton<GameManager>.instance.NetdataManager.SetNickName(ack.nick);

        // 재화 갱신
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

        // 화면 갱신
        nicknameLabel.text = ack.nick;

        EventListener.TriggerEvent("UpdateAccInfo");

        nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_41");
        // Same color as the name-available message in NickCheckCallback.
        nickDiscriptionLabel.color = new Color(248 / 255f, 219 / 255f, 189 / 255f, 255 / 255f);
    }

    // 길드 화면
    public void GuildClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
    }

    // 닉네임 입력값이 변경
    public void NickValueChange()
    {
        isNickCheck = false;
    }
}
