/*
 * Holds a label and currency values, with separate colors for affordable and unaffordable states.
 */
using UnityEngine;

public class CurrencyLabel
{
    public UILabel label;
    public int currencyType;
    public int currencyCount;
    public long currencyValue;
    public Color buyAbleColor = Color.white;
    public Color buyNotAbleColor = Color.red;
}
