/*
 * Builds a list of in-app items from a JSON node whose "count" field says how many numbered
 * entries to read, and exposes that list along with a text dump.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Welmeza.Billing;
using SimpleJSON;

public sealed class DradevoInventory
{
    List<DradevoInAppItem> MyInventory = new List<DradevoInAppItem>();

    public DradevoInventory(JSONNode root)
    {
        int count = root["count"].AsInt;

        List<DradevoInAppItem> inventory = new List<DradevoInAppItem>();

        for(int i = 0;i < count; i++)
        {
            // With a count of 3, the keys read are item0, item1 and item2; entries numbered beyond
            // count are ignored.
            string key = "item" + i;
            inventory.Add(new DradevoInAppItem(root[key]));
        }
   
        // getInventory returns this same list instance rather than a copy.
        MyInventory = inventory;
    }

    public List<DradevoInAppItem> getInventory()
    {
        return MyInventory;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();

        foreach (DradevoInAppItem item in MyInventory)
        {
            sb.Append("\n item").Append(item.ToString());
        }

        return sb.ToString();
    }
}
