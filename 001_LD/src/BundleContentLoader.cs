using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public class BundleContentLoader
{
    public delegate void OnEvent_LoadFinished(BundleContent kLoadedBundleContent);

    public BundleContentLoader()
    {
    }

    public static string GetBundleContentPath()
    {        
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Returns null when the file does not exist or when the deserialized object is not a
    /// BundleContent.
    /// </summary>
    public static BundleContent LoadContentFromFile(string strBundleContentPath)
    {
        if (File.Exists(strBundleContentPath) == false)
        {
            return null;
        }

        BinaryFormatter kBinaryFormatter = new BinaryFormatter();

        FileStream kFileStream = File.Open(strBundleContentPath, FileMode.Open);

        if (kFileStream == null)
        {
            kBinaryFormatter = null;
            return null;
        }

        BundleContent kReturn = kBinaryFormatter.Deserialize(kFileStream) as BundleContent;

        kBinaryFormatter = null;

        kFileStream.Dispose();

        kFileStream.Close();

        return kReturn;
    }

    public static BundleContent LoadContentFromMemory(byte[] arrDataBuffer)
    {
        BinaryFormatter kBinaryFormatter = new BinaryFormatter();

        MemoryStream kMemoryStream = new MemoryStream(arrDataBuffer);

        if (kMemoryStream == null)
        {
            kBinaryFormatter = null;
            return null;
        }

        BundleContent kReturn = kBinaryFormatter.Deserialize(kMemoryStream) as BundleContent;

        kBinaryFormatter = null;

        kMemoryStream.Close();

        return kReturn;
    }

    /// <summary>
    /// Runs through SequentialCoroutine. The callback gets null when the remote download returns no
    /// bytes. It is not called when the bytes deserialize to null.
    /// </summary>
    public static void LoadBundleContent(string strBundleContentPath, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache = false, bool bDoNotSaveToCache = false)
    {
        SequentialCoroutine.DoCoroutine(Coroutine_LoadBundleContent(new Uri(strBundleContentPath), kTrigger_LoadFinished, bIgnoreCache, bDoNotSaveToCache));
    }

    private static IEnumerator Coroutine_LoadBundleContent(Uri kContentURL, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache, bool bDoNotSaveToCache)
    {
        // Waits until Unity's caching system is ready before reading local files.
        while (Caching.ready == false)
        {
            yield return null;
        }

        Uri kCachedPath = new Uri(GetBundleContentPath());
        // The cached copy sits in persistentDataPath under the URL's file name, e.g.
        // ".../BundleContents.bcf".
        string strFilePath = Path.Combine(kCachedPath.LocalPath, Path.GetFileName(kContentURL.LocalPath));

        bool bLoadedFromCache = false;

        // 캐시에 넣어져 있는지 확인해 보자..
        if (File.Exists(strFilePath) == true && bIgnoreCache == false)
        {
            using (WWW www = new WWW("file:///" + strFilePath))
            {
                while (www.isDone == false)
                {
                    yield return www;
                }

                if (www != null && www.error != null)
                {
                    Debug.LogWarning("file:///" + strFilePath + " error : " + www.error);
                }

                // Any non-empty cached file counts as a hit, even if it does not deserialize, and
                // the remote fetch is then skipped.
                if (www != null && www.bytes.Length > 0)
                {
                    bLoadedFromCache = true;

                    BundleContent kBundleContent = LoadContentFromMemory(www.bytes);

                    if (kBundleContent != null && kTrigger_LoadFinished != null)
                    {
                        kTrigger_LoadFinished(kBundleContent);
                    }
                }

                www.Dispose();
            }
        }

        if (bLoadedFromCache == false)
        {
            using (WWW www = new WWW(kContentURL.ToString()))
            {
                while (www.isDone == false)
                {
                    yield return www;
                }

                if (www != null && www.bytes.Length > 0)
                {
                    // The raw bytes are written before deserializing, so the next run reads them
                    // from the cache.
                    if (bDoNotSaveToCache == false)
                    {
                        if (Directory.Exists(kCachedPath.LocalPath) == false)
                        {
                            Directory.CreateDirectory(kCachedPath.LocalPath);
                        }

                        EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);
                    }

                    BundleContent kBundleContent = LoadContentFromMemory(www.bytes);

                    if (kBundleContent != null && kTrigger_LoadFinished != null)
                    {
                        kTrigger_LoadFinished(kBundleContent);
                    }
                }
                else
                {
                    Debug.LogWarning(kContentURL.ToString() + " error : " + www.error);

                    if (kTrigger_LoadFinished != null)
                    {
                        kTrigger_LoadFinished(null);
                    }
                }

                www.Dispose();
            }
        }
    }
}
