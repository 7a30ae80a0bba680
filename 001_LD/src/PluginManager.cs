/*
 * Parses a JSON notice list into notice entries and keeps, per notice idx in PlayerPrefs, the day
 * of the year it was last checked. SetWelmezaNoticeInfo rebuilds the list and raises IsShowNotice
 * when any entry's stored day differs from today. SetWelmezaNoticeInfoDay later stores today, or
 * 0, for one entry.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

using SimpleJSON;

public class WelmezaNoticeInfo
{
	public string imagePath;
	public string imagePath2;
	public int frequencyTime;
	public long idx;
	public string title;
	public int platform;
	public string url;
	public bool frequency;
	public int day;
}

public class PluginManager {
	/// <summary>
	/// Nothing here sets it back to false, so once raised it stays true.
	/// </summary>
	public bool IsShowNotice = false;
	
	private List<WelmezaNoticeInfo> listNotice = new List<WelmezaNoticeInfo>();

	public PluginManager() {

	}

	public List<WelmezaNoticeInfo> GetWelmezaNoticeInfos() {
		return this.listNotice;
	}

	public WelmezaNoticeInfo GetWelmezaNoticeInfo(int index) {
		if (index > listNotice.Count - 1)
			return null;

		return this.listNotice[index];
	}

	public bool SetWelmezaNoticeInfo(string data) {
		listNotice.Clear();
		JSONNode jsonNode = JSON.Parse(data);

		// Any result other than the string "0" counts as success. The count and fields are read
		// with int, long and bool Parse, so a missing or malformed value throws and leaves the
		// list partly filled.
		if ("0" != jsonNode["result"].Value) {
			for (int i = 0; i < int.Parse(jsonNode["result"]["count"].Value); i++) {
				WelmezaNoticeInfo info = new WelmezaNoticeInfo();
				info.imagePath = jsonNode["result"]["imageNotice"][i]["image_path"].Value;
				info.imagePath2 = jsonNode["result"]["imageNotice"][i]["image_path2"].Value;
				info.frequencyTime = int.Parse(jsonNode["result"]["imageNotice"][i]["frequency_time"].Value);
				info.idx = long.Parse(jsonNode["result"]["imageNotice"][i]["idx"].Value);
				info.title = jsonNode["result"]["imageNotice"][i]["title"].Value;
				info.platform = int.Parse(jsonNode["result"]["imageNotice"][i]["platform"].Value);
				info.url = jsonNode["result"]["imageNotice"][i]["url"].Value;
				info.frequency = bool.Parse(jsonNode["result"]["imageNotice"][i]["frequency"].Value);

				// An unchecked notice reads "0", which matches no day of year (1 to 366), so it is
				// always shown.
				string getDay = PlayerPrefs.GetString("Notice_" + info.idx, "0");

				info.day = int.Parse(getDay);
				listNotice.Add(info);

				if (DateTime.Now.DayOfYear != info.day) {
					IsShowNotice = true;
				}

				Debug.Log("##### Noti Info #####");
				Debug.Log("image_path = " + info.imagePath);
				Debug.Log("idx = " + info.idx);
				Debug.Log("title = " + info.title);
				Debug.Log("joinURL = " + info.url);
			}
		}
		else {
			return false;
		}

		return true;
	}

	public void SetWelmezaNoticeInfoDay(int index, bool IsCheck) {
		Debug.Log("SetWelmezaNoticeInfoDay : index = " + index + ", IsCheck = " + IsCheck);

		if (index > listNotice.Count - 1)
			return;

		Debug.Log("before : " + listNotice[index].day + ", after = " + DateTime.Now.DayOfYear);


		// Storing 0 matches no day of year, so an unchecked notice shows again on the next load.
		if(IsCheck) 
			listNotice[index].day = DateTime.Now.DayOfYear;
		else
			listNotice[index].day = 0;

		PlayerPrefs.SetString("Notice_" + listNotice[index].idx, listNotice[index].day.ToString());
	}
}
