using System;

public static class EnumUtility
{
    /// <summary>
    /// Returns null for values that are not defined in the enum.
    /// </summary>
    public static string GetEnumNameByType<TEnumType>(object enValue) 
    {
        return Enum.GetName(typeof(TEnumType), enValue);
    }

    /// <summary>
    /// The same, with the enum type taken from the value.
    /// </summary>
    public static string GetEnumNameByType<TEnumType>(TEnumType enValue)
    {
        return Enum.GetName(typeof(TEnumType), enValue);
    }

    public static int GetEnumCount<TEnumType>()
    {
        return Enum.GetValues(typeof(TEnumType)).Length;
    }

    /// <summary>
    /// The member at the given place in value order.
    /// </summary>
    public static TEnumType GetEnumTypeByIndex<TEnumType>(int iIndex)
    {
        return (TEnumType)Enum.GetValues(typeof(TEnumType)).GetValue(iIndex);
    }

    public static string[] GetEnumNamesToArray<TEnumType>()
    {
        return Enum.GetNames(typeof(TEnumType));
    }

    /// <summary>
    /// Throws for a name that is not a member.
    /// </summary>
    public static TEnumType GetEnumTypeByName<TEnumType>(this string strName)
    {
        return (TEnumType)Enum.Parse(typeof(TEnumType), strName);
    }
}
