/*
 * Loads a BundleContent object graph from a file, from a byte buffer, or through a coroutine that
 * tries a cached copy before downloading. Every path ends in BinaryFormatter deserialization, with
 * a binder that limits which types it may build. The coroutine waits for Unity's Caching, reads
 * the copy in Application.persistentDataPath if one exists, and downloads from the URL only when
 * that read gave no bytes. Unless the caller opts out, a downloaded copy is saved to that folder
 * for later calls. Results reach the caller through the OnEvent_LoadFinished delegate, not a
 * return value.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public class BundleContentLoader
{
    /// <summary>
    /// Called with the loaded content, or with null when the download returned no bytes.
    /// </summary>
    public delegate void OnEvent_LoadFinished(BundleContent kLoadedBundleContent);

    // The bytes come from the server or the cache file: the formatter builds only the types of the bundle content.
    private class BundleContentBinder : SerializationBinder
    {
        /// <summary>
        /// Entries are matched by full type name only, and the assembly name is ignored. The
        /// comparer types are listed because a serialized Dictionary stores its comparer.
        /// </summary>
        private static readonly Type[] arrAllowedTypes = new Type[]
        {
            typeof(BundleContent), typeof(BundleGroup), typeof(BundleGroup.DependencyStyle), typeof(BundleData), typeof(BundleData.BundleStyle), typeof(BundleAsset),
            typeof(MultiKeyDictionary<string, Type, BundleAsset>), typeof(List<string>), typeof(List<BundleAsset>),
            typeof(Dictionary<string, BundleGroup>), typeof(KeyValuePair<string, BundleGroup>),
            typeof(Dictionary<string, BundleData>), typeof(KeyValuePair<string, BundleData>),
            typeof(Dictionary<string, Dictionary<Type, BundleAsset>>), typeof(KeyValuePair<string, Dictionary<Type, BundleAsset>>),
            typeof(Dictionary<Type, BundleAsset>), typeof(KeyValuePair<Type, BundleAsset>),
            EqualityComparer<string>.Default.GetType(), EqualityComparer<Type>.Default.GetType(),
            typeof(Type).Assembly.GetType("System.UnitySerializationHolder"), // a Type field (BundleAsset.kAssetType)
        };

        /// <summary>
        /// Scans the list in order, and any name not in it throws. That makes Deserialize fail
        /// rather than build an unlisted type.
        /// </summary>
        public override Type BindToType(string strAssemblyName, string strTypeName)
        {
            foreach (Type kType in arrAllowedTypes)
            {
                if (kType.FullName == strTypeName)
                {
                    return kType;
                }
            }

            throw new SerializationException("Not a bundle content type : " + strTypeName);
        }
    }

    public BundleContentLoader()
    {
    }

    /// <summary>
    /// Also serves as the cache folder, where each cached file is named after the last segment of
    /// its content URL.
    /// </summary>
    public static string GetBundleContentPath()
    {        
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Returns null when the path does not exist. A root object of another listed type also gives
    /// null, because of the as cast.
    /// </summary>
    public static BundleContent LoadContentFromFile(string strBundleContentPath)
    {
        if (File.Exists(strBundleContentPath) == false)
        {
            return null;
        }

        BinaryFormatter kBinaryFormatter = new BinaryFormatter();
        kBinaryFormatter.Binder = new BundleContentBinder();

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

    /// <summary>
    /// Same steps as LoadContentFromFile, but reads from a buffer; a null buffer makes the
    /// MemoryStream constructor throw.
    /// </summary>
    public static BundleContent LoadContentFromMemory(byte[] arrDataBuffer)
    {
        BinaryFormatter kBinaryFormatter = new BinaryFormatter();
        kBinaryFormatter.Binder = new BundleContentBinder();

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
    /// The path must be an absolute URI, since new Uri throws on a relative string before any
    /// coroutine starts.
    /// </summary>
    public static void LoadBundleContent(string strBundleContentPath, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache = false, bool bDoNotSaveToCache = false)
    {
        SequentialCoroutine.DoCoroutine(Coroutine_LoadBundleContent(new Uri(strBundleContentPath), kTrigger_LoadFinished, bIgnoreCache, bDoNotSaveToCache));
    }

    private static IEnumerator Coroutine_LoadBundleContent(Uri kContentURL, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache, bool bDoNotSaveToCache)
    {
        // Waits one frame at a time until Unity's Caching reports ready.
        while (Caching.ready == false)
        {
            yield return null;
        }

        Uri kCachedPath = new Uri(GetBundleContentPath());
        // For example, a URL ending in /data/bundles.dat maps to persistentDataPath/bundles.dat,
        // so two URLs with the same file name share one cache file.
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

                // Any non-empty read counts as a cache hit, so the download below is skipped
                // whatever LoadContentFromMemory returns.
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
            // Reached on a cache miss, when bIgnoreCache is set, or when the cached read returned
            // no bytes.
            using (WWW www = new WWW(kContentURL.ToString()))
            {
                while (www.isDone == false)
                {
                    yield return www;
                }

                if (www != null && www.bytes.Length > 0)
                {
                    // The bytes are saved before they are parsed, so the next call without
                    // bIgnoreCache reads this copy instead of downloading.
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
                    // An empty or failed download logs the error and reports null, so the caller
                    // still learns the load has ended.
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
