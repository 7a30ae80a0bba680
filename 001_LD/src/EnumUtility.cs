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
}
