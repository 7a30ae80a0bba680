using System;
using System.Collections.Generic;
using UnityEngine;

using LD;

/// <summary>
/// The client's copy of the account. Every ack that changes the account is stored here through a
/// Set call, and the screens read it back through the Get calls. The data itself lives in NetData.
/// </summary>
public partial class NetDataManager
{
	NetData kNetData;

	public void Init()
	{
		kNetData = new NetData();
	}

	public void Clear()
	{
		kNetData = null;
		dicDungeon.Clear();
		dicTower.Clear();
	}

	public NetData GetNetData()
	{
		return kNetData;
	}

	#region - 세션, 버전 -
	public void SetSessionKey(string strSessionKey)
	{
		kNetData.SessionKey = strSessionKey;
	}

	public void SetService(int iService)
	{
		kNetData.service = iService;
	}

	public int GetService()
	{
		return kNetData.service;
	}

	public void SetServerGroupVersion(long lVersion)
	{
		kNetData.ServerGroupVersion = lVersion;
	}

	public long GetServerGroupVersion()
	{
		return kNetData.ServerGroupVersion;
	}

	public void SetEventVersion(long lVersion)
	{
		kNetData.EventVersion = lVersion;
	}

	public long GetEventVersion()
	{
		return kNetData.EventVersion;
	}

	public void SetDataVersion(long lVersion)
	{
		kNetData.DataVersion = lVersion;
	}

	public long GetDataVersion()
	{
		return kNetData.DataVersion;
	}
	#endregion

	#region - 서버 그룹 -
	public void SetServerGroup(ServerGroup kServerGroup)
	{
		kNetData.serverGroup = kServerGroup;
	}

	public ServerGroup GetServerGroup()
	{
		return kNetData.serverGroup;
	}

	public void SetServerGroupIndex(int iIndex)
	{
		kNetData.serverGroupIndex = iIndex;
	}

	public int GetServerGroupIndex()
	{
		return kNetData.serverGroupIndex;
	}

	/// <summary>
	/// The server index chosen last time on this device; the first server of the first group
	/// when none was chosen yet.
	/// </summary>
	public int GetLastServerGroup()
	{
		int iDefault = 0;
		foreach (ServerGroup.ServerList kList in kNetData.serverGroup.group.Values)
		{
			if (kList.items.Count > 0)
			{
				iDefault = kList.items[0].idx;
				break;
			}
		}
		return PlayerPrefs.GetInt("LastServerGroup", iDefault);
	}

	/// <summary> The shown name of a group key or server name: its UI text, or the name itself. </summary>
	public string GetServerGroupString(string strName)
	{
		return TableManager.ParseUICode(strName, true);
	}

	public string GetServerGroupString(ServerGroup.ServerList kList)
	{
		foreach (KeyValuePair<string, ServerGroup.ServerList> pair in kNetData.serverGroup.group)
		{
			if (pair.Value == kList)
				return GetServerGroupString(pair.Key);
		}
		return string.Empty;
	}

	/// <summary> The group holding the server with this index. </summary>
	public ServerGroup.ServerList GetServerList(int iServerIdx)
	{
		foreach (ServerGroup.ServerList kList in kNetData.serverGroup.group.Values)
		{
			foreach (ServerGroup.ServerList.Item kItem in kList.items)
			{
				if (kItem.idx == iServerIdx)
					return kList;
			}
		}
		return null;
	}

	/// <summary> The group whose shown name is strGroup. </summary>
	public ServerGroup.ServerList GetServerList(string strGroup)
	{
		foreach (KeyValuePair<string, ServerGroup.ServerList> pair in kNetData.serverGroup.group)
		{
			if (GetServerGroupString(pair.Key) == strGroup)
				return pair.Value;
		}
		return null;
	}

	public ServerGroup.ServerList.Item GetServerListItem(int iServerIdx)
	{
		ServerGroup.ServerList kList = GetServerList(iServerIdx);
		if (kList == null)
			return null;

		return kList.items.Find(x => x.idx == iServerIdx);
	}

	public ServerGroup.ServerList.Item GetServerListItem(string strGroup, string strServer)
	{
		ServerGroup.ServerList kList = GetServerList(strGroup);
		if (kList == null)
			return null;

		return kList.items.Find(x => GetServerGroupString(x.name) == strServer);
	}

	public string GetServerGroupDomain(int iServerIdx)
	{
		ServerGroup.ServerList kList = GetServerList(iServerIdx);
		return kList == null ? string.Empty : kList.domain;
	}
	#endregion

	#region - 시간 -
	/// <summary> Stores the server clock and the moment it was read, so that GetServerTime runs on. </summary>
	public void SetServerTime(DateTime kServerTime)
	{
		kNetData.serverTime = kServerTime;
		kNetData.serverTick = Time.realtimeSinceStartup;
	}

	public DateTime GetServerTime()
	{
		return kNetData.serverTime.AddSeconds(Time.realtimeSinceStartup - kNetData.serverTick);
	}

	/// <summary> The offset, in hours, of the server's local time from its clock. </summary>
	public void SetTimeOffset(int iOffset)
	{
		kNetData.timeOffset = iOffset;
	}

	public int GetTimeOffset()
	{
		return kNetData.timeOffset;
	}

	public DateTime GetLocalTime()
	{
		return GetServerTime().AddHours(kNetData.timeOffset);
	}
	#endregion

	#region - 기기 설정 -
	/// <summary> Device settings kept per account. </summary>
	public int GetPlayerPref(string strKey, int iDefault)
	{
		return PlayerPrefs.GetInt(GetAccountUID().ToString() + strKey, iDefault);
	}

	public void SetPlayerPref(string strKey, int iValue)
	{
		PlayerPrefs.SetInt(GetAccountUID().ToString() + strKey, iValue);
	}

	/// <summary> Values the client stored on the server with EFClientDataSet. </summary>
	public string GetClientData(string strKey, string strDefault)
	{
		string strValue;
		if (kNetData.Account.clientData.TryGetValue(strKey, out strValue))
			return strValue;
		return strDefault;
	}

	public void SetClientData(string strKey, string strValue)
	{
		kNetData.Account.clientData[strKey] = strValue;
	}
	#endregion
}
