/*
 * Wraps LitJson's JsonMapper in four static helpers that turn JSON into an object or a list and
 * back. Each swallows any exception: reading returns null and writing returns an empty string, so
 * callers must check for those values rather than catch errors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class JsonParser
{
    /// <summary>
    /// The constructor does nothing; every helper is static.
    /// </summary>
    public JsonParser(){}

    public static List<T> Convert2ListType<T>(string json) where T:class
    {
        try
        {
            return JsonMapper.ToObject<List<T>>(json);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static T Convert2Type<T>(string json) where T : class
    {
        try
        {
            return JsonMapper.ToObject<T>(json);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string ConvertList2Json<T>(List<T> ts) where T:class
    {
        try
        {
            return JsonMapper.ToJson(ts);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    public static string Convert2Json<T>(T t) where T : class
    {
        try
        {
            return JsonMapper.ToJson(t);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

}
