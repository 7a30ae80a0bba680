/*
 * Holds one country's server list along with the label text shown for it.
 */
using UnityEngine;

public class ServerSelectCountryListItem : BaseUIObject
{
    public UILabel countryLabel;

    public LD.ServerGroup.ServerList serverList;

    public void Set(string str, LD.ServerGroup.ServerList serverList)
    {
        this.serverList = serverList;
        countryLabel.text = str;
    }
}
