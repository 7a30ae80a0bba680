/*
 * Server picker for the login tab: it fills a group list from the server groups held by
 * NetdataManager and preselects the group and server last used. Picking a group refills the server
 * list. Confirming a different server saves its idx in PlayerPrefs and reloads the "ReStart"
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginInfo : MonoBehaviour
{
    public UIPopupList serverGroupPopupList;
    public UIPopupList serverItemPopupList;

    void Start()
    {
        Init();
    }

    // 초기화
    void Init()
    {
        // 리스트 초기화
        serverGroupPopupList.Clear();

        // 서버 리스트 추가
        Dictionary<string, LD.ServerGroup.ServerList>.Enumerator iter = Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.GetEnumerator();
        // The enumerator is advanced once per entry before Current is read, so every group key is
        // added in dictionary order.
        for (int i = 0; i < Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.Count; i++)
        {
            iter.MoveNext();
            serverGroupPopupList.AddItem(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(iter.Current.Key));
        }

        // 마지막 서버 번호 가져와서 초기화
        int lastServerGroup = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
        // Both preselected values come from the saved last server: first its item, then the group
        // that holds that item's idx.
        LD.ServerGroup.ServerList.Item item = Singleton<GameManager>.instance.NetdataManager.GetServerListItem(lastServerGroup);
        LD.ServerGroup.ServerList list = Singleton<GameManager>.instance.NetdataManager.GetServerList(item.idx);

        serverGroupPopupList.value = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(list);
        serverItemPopupList.value = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name);
    }

    // 그룹 서버 선택
    public void SelectServerGroup()
    {
        LD.ServerGroup.ServerList list = Singleton<GameManager>.instance.NetdataManager.GetServerList(serverGroupPopupList.value);
        // An unknown group name leaves the server list unchanged.
        if (list != null)
        {
            serverItemPopupList.Clear();

            foreach (LD.ServerGroup.ServerList.Item item in list.items)
            {
                serverItemPopupList.AddItem(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name)); 
            }
        }
    }

    // 선택 완료
    public void SelectOK()
    {
        // The option panel closes in every case; a restart follows only when the selection differs
        // from the last server.
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);

        // 다른 서버 리스트를 선택한 경우
        if (Singleton<GameManager>.instance.NetdataManager.GetServerListItem(serverGroupPopupList.value, serverItemPopupList.value) != Singleton<GameManager>.instance.NetdataManager.GetServerListItem(Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup()))
        {
            // The saved idx is read back as the last server group on the next start, after the
            // "ReStart" load.
            PlayerPrefs.SetInt("LastServerGroup", Singleton<GameManager>.instance.NetdataManager.GetServerListItem(serverGroupPopupList.value, serverItemPopupList.value).idx);
            ServerSelectPanel.serverChange = true;
            Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
        }
    }
}
