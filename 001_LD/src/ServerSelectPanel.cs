/*
 * Downloads the server-group list from the CDN, then builds two linked NGUI lists: groups
 * (countries) and the servers inside the chosen group. Init sets the loading text from a table
 * flag, starts the download coroutine and hooks up logout. After a successful download, ShowPanel
 * calls SetLastServer, which builds both grids and highlights the last used server. Clicking a
 * country rebuilds the server grid and selects its first row. SelectEnter saves the choice, raises
 * "SelectServer" and closes. The static serverListGetAck must be set before any rows are built,
 * because GetAccountLevel reads it for every server row.
 */
using UnityEngine;
using System.Collections;
using LD;

public class ServerSelectPanel : BasePanel
{
    public const float TIMEOUT = 3.0f;
    public UIScrollView countryScrollView;
    public UIGrid countryGrid;
    public GameObject contryListItemPref;
    public UIScrollView serverScrollView;
    public UIGrid serverGrid;
    public GameObject serverListItemPref;
    public GameObject logOutButton;
    public UILabel logOutLabel;
    /// <summary>
    /// Currently selected group and server; the highlight loops keep these in step with the
    /// highlighted rows.
    /// </summary>
    ServerGroup.ServerList selectList;
    ServerGroup.ServerList.Item selectItem;
    /// <summary>
    /// When true, SetLastServer enters the last server at once without waiting for a click;
    /// SelectEnter sets it back to false.
    /// </summary>
    public static bool serverChange = false;
    // ost로딩텍스트 붙이기
    public GameObject OstLabelObj;

    // 서버 리스트 정보
    public static EFUserServerListGet.Ack serverListGetAck = null;
    // Use this for initialization
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        // OstLabelObj is shown only when the "LODING_TEXT_ONOFF" row exists and its value is 0; a
        // missing row hides it.
        if(TableManager.GetFixCByParameter("LODING_TEXT_ONOFF") != null 
            && TableManager.GetFixCByParameter("LODING_TEXT_ONOFF").Value == 0)
        {
            OstLabelObj.SetActive(true);
        }
        else
        {
            OstLabelObj.SetActive(false);
        }
        
        DownLoadServerInfo();
        UIEventListener.Get(logOutButton).onClick = SelectLogout;
       
    }

    private void DownLoadServerInfo()
    {
        StartCoroutine(DownloadServerInfoCor());
    }

    // 서버 정보를 다운로드합니다.
    IEnumerator DownloadServerInfoCor()
    {
        // Waits until Unity's cache system is ready before starting the request.
        while(!Caching.ready)
        {
            yield return null;
        }

        // The file name carries the server group version, for example version 12 gives
        // ".../Server/groups.12.json".
        string url = "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort
            + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType
        + "/Server/groups." + Singleton<GameManager>.instance.NetdataManager.GetServerGroupVersion().ToString() + ".json";

        // Allows at most three tries; an error or an empty body uses up a try and retries at once,
        // with no delay.
        int iDeadLockCount = 3;
        string strEncodeText = string.Empty;

        while (iDeadLockCount > 0)
        {
            iDeadLockCount--;
            WWW www = new WWW(url);
            // Suspends the coroutine until the download has finished.
            if (!www.isDone) // 아직 데이터 받는 중이면
            {
                yield return www; // 다 받을 때 까지 기다려, yield는 하는 곳에서,
            }

            if (www.error != null ||
                (www.error == null && string.IsNullOrEmpty(www.text)))
            {
                continue;
            }
            else
            {
                // Keeps a copy of the text, disposes the request and leaves the loop.
                strEncodeText = string.Copy(www.text);   
                www.Dispose();
                break;
            }
        }
        Debug.Log(strEncodeText);
        // On success the JSON is decoded into a ServerGroup and stored before the lists are built;
        // after three failed tries the "C_expired_session" message is shown and the lists stay
        // empty.
        if(!string.IsNullOrEmpty(strEncodeText))
        {
            Singleton<GameManager>.instance.NetdataManager.SetServerGroup(NJson.Decode<ServerGroup>(strEncodeText));
            
            ShowPanel();
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("C_expired_session");
            yield break;
        }
    }

    public void ShowPanel()
    {
        SetLastServer();
    }

	public void SelectCountry(GameObject go)
    {
        // Finds the clicked row among the grid children, stores its server list and highlights it
        // with the dark green label color (3, 39, 3 out of 255), while every other row goes back
        // to white.
        for (int i = 0; i < countryGrid.transform.childCount; i++)
        {
            if (go == countryGrid.GetChild(i).gameObject)
            {
                selectList = countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList;
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(3f / 255f, 39f / 255f, 3f / 255f);
            }
            else
            {
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }
        // Old server rows are removed before the rows for the new group are added.
        NGUITools.RemoveAllChild(serverGrid.gameObject);
        foreach (ServerGroup.ServerList.Item item in selectList.items)
        {
            GameObject serverListItemGo = NGUITools.AddChild(serverGrid.gameObject, serverListItemPref);
            UIEventListener.Get(serverListItemGo).onClick = SelectServer;
            serverListItemGo.GetComponent<ServerSelectServerListItem>().Set(item, GetAccountLevel(item.idx));
        }
        serverScrollView.ResetPosition();
        serverGrid.Reposition();
        // Selecting a country also selects the first server row it created.
        SelectServer(serverGrid.GetChild(0).gameObject);
    }

    public void SelectServer(GameObject go)
    {
        // Works like SelectCountry, but on the server grid with the "SelectGroup" marker.
        for (int i = 0; i < serverGrid.transform.childCount; i++)
        {
            if (go == serverGrid.GetChild(i).gameObject)
            {
                selectItem = serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item;
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(true);
                serverGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(3f / 255f, 39f / 255f, 3f / 255f);
            }
            else
            {
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(false);
                serverGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }
    }

    public void SetLastServer()
    {
        // Starts from the last server group index held by NetdataManager and finds both that
        // server and the list that contains it.
        int lastServerIndex = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
        selectItem = Singleton<GameManager>.instance.NetdataManager.GetServerListItem(lastServerIndex);
        selectList = Singleton<GameManager>.instance.NetdataManager.GetServerList(selectItem.idx);

        // The enumerator is moved forward once for each of the Count entries, giving one country
        // row for each group entry, labelled from its key and holding its server list.
        var groupEnum = Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.GetEnumerator();
        for (int i = 0; i < Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.Count; i++)
        {
            groupEnum.MoveNext();
            GameObject contryListItemGo = NGUITools.AddChild(countryGrid.gameObject, contryListItemPref);
            UIEventListener.Get(contryListItemGo).onClick = SelectCountry;
            contryListItemGo.GetComponent<ServerSelectCountryListItem>().Set(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(groupEnum.Current.Key), groupEnum.Current.Value);
        }
        countryScrollView.ResetPosition();
        countryGrid.Reposition();
        // Highlights the country row whose server list equals selectList.
        for (int i = 0; i < countryGrid.transform.childCount; i++)
        {
            if (selectList == countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList)
            {
                selectList = countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList;
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(3f / 255f, 39f / 255f, 3f / 255f);
            }
            else
            {
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }
        
        // Clears the server grid before adding the rows of the selected group.
        NGUITools.RemoveAllChild(serverGrid.gameObject);

        // 서버 리스트를 그리는 코드.
        foreach (ServerGroup.ServerList.Item item in selectList.items)
        {
            GameObject serverListItemGo = NGUITools.AddChild(serverGrid.gameObject, serverListItemPref);
            UIEventListener.Get(serverListItemGo).onClick = SelectServer;
            serverListItemGo.GetComponent<ServerSelectServerListItem>().Set(item, GetAccountLevel(item.idx));
        }
        serverScrollView.ResetPosition();
        serverGrid.Reposition();
        // Highlights the row whose item equals the remembered server.
        for (int i = 0; i < serverGrid.transform.childCount; i++)
        {
            if (selectItem == serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item)
            {
                selectItem = serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item;
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(true);
                serverGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(3f / 255f, 39f / 255f, 3f / 255f);
            }
            else
            {
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(false);
                serverGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }

        // 서버를 선택 해줍니다. Select 클릭에 대한 부분
        if(serverChange)
        {
            SelectEnter();
        }
    }

    public void SelectEnter()
    {
        // SelectEnter는 서버 선택 패널에서 호출 됩니다.
        serverChange = false;
        // With no server selected, nothing is saved and the panel stays open.
        if (selectItem == null)
        {
            return;
        }
        // Saves the index under "LastServerGroup" in PlayerPrefs, then notifies listeners and
        // NetdataManager before closing.
        PlayerPrefs.SetInt("LastServerGroup", selectItem.idx);
        EventListener.TriggerEvent("SelectServer", selectItem.idx);
        Singleton<GameManager>.instance.NetdataManager.SetServerGroupIndex(selectItem.idx);
        CloseClick();
    }

    public void SelectLogout(GameObject go)
    {
        // Asks for confirmation first; on confirm the WELMEZA platform logs out through Util, and
        // any other platform loads the "ReStart" scene.
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", () =>
        {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
                Util.DradevoLogout();
            else
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
        });
    }

    public int GetAccountLevel(long idx)
    {
        // Linear search: returns the account level of the first entry whose serverGroup matches
        // idx, or 0 if none matches, which the row shows as a grey icon.
        for (int i = 0; i < serverListGetAck.items.Count; i++)
        {
            if (idx == serverListGetAck.items[i].serverGroup)
            {
                return serverListGetAck.items[i].accountLevel;
            }
        }

        return 0;
    }

    public override void OnEscape()
    {
        // Escape opens the ending popup instead of closing this panel.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
    }
}
