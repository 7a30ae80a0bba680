/*
 * Thin wrapper over JsonFx's JsonWriter and JsonReader. Encode and the Decode overloads catch any
 * exception, write its message to the console and return an empty string, default(T) or null. The
 * Late variants are iterators with no catch: they serialize or deserialize on the first MoveNext,
 * then call EndAction on the next.
 */
using JsonFx.Json;

public class NJson
{
    public static string Encode(object p_Object)
    {
        try
        {
            return JsonWriter.Serialize(p_Object);
        }
        catch (System.Exception ex)
        {
            System.Console.Out.Write(ex.Message);
        }
        return string.Empty;
    }

    /// <summary>
    /// Nothing runs until the enumerator is advanced. The first MoveNext serializes and yields the
    /// string, and the second invokes EndAction if it is not null. Serialization errors escape from
    /// MoveNext.
    /// </summary>
    public static System.Collections.IEnumerator LateEncode(object p_Object, System.Action<string> EndAction)
    {
        string ResultStr = string.Empty;
        ResultStr = JsonWriter.Serialize(p_Object);
        yield return ResultStr;

        if (null != EndAction)
        {
            EndAction(ResultStr);
        }
        yield break;
    }

    /// <summary>
    /// On failure this returns default(T), so a failed decode looks the same as decoding null for a
    /// reference type or 0 for an int.
    /// </summary>
    public static T Decode<T>(string p_Value)
    {
        try
        {
            return JsonReader.Deserialize<T>(p_Value);
        }
        catch (System.Exception ex)
        {
            System.Console.Out.Write(ex.Message);
        }
        return default(T);
    }

    /// <summary>
    /// Deserialization happens on the first MoveNext and any exception propagates. EndAction runs
    /// on the second MoveNext.
    /// </summary>
    public static System.Collections.IEnumerator LateDecode<T>(string p_Value, System.Action<T> EndAction)
    {
        T TempT = default(T);
        TempT = JsonReader.Deserialize<T>(p_Value);
        yield return TempT;

        if (null != EndAction)
        {
            EndAction(TempT);
        }
        yield break;
    }

    public static object Decode(string p_Value, System.Type p_Type)
    {
        try
        {
            return JsonReader.Deserialize(p_Value,p_Type);
        }
        catch (System.Exception ex)
        {
            System.Console.Out.Write(ex.Message);
        }
        return null;
    }
}
