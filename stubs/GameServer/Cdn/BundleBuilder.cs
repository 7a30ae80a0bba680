// Stand-in for the publisher's bundle build (the editor's bundle manager): turns the plain bundle list that ships
// with the game (001_LD/data/bundles.txt) into the bundle collection the CDN serves, with the game's own bundle
// classes, and one file a bundle. A bundle file of the engine stand-in holds the bundle's name, then the bundle paths
// of its assets, one a line (their blank placeholders; see UnityEngine.AssetBundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Cdn
{
	// Data layout: one line an asset, tab-separated: group, bundle, BundleData.BundleStyle, asset path (from the
	// project folder, with its extension), asset type (an engine class; the scene of a scene bundle: Object). A line
	// of only group, bundle and style is a bundle without assets. Output: BundleDefinition.strBundleContentName
	// and <bundle>.unity3d for each bundle, its hash in the collection.
	public static class BundleBuilder
	{
		public static BundleContent Build(string strListPath, string strOutDir)
		{
			BundleContent kContent = new BundleContent();
			kContent.iBundleVersion = 1;
			foreach (string strLine in File.ReadAllLines(strListPath))
			{
				string[] arrCells = strLine.Split('\t');
				if (strLine.StartsWith("#") || arrCells.Length < 3)
					continue;

				BundleGroup kGroup = kContent.GetBundleGroup(arrCells[0]) ?? kContent.AddBundleGroup(arrCells[0]);
				BundleData kBundle = kGroup.GetBundleData(arrCells[1]) ?? kGroup.AddBundleData(arrCells[1], (BundleData.BundleStyle)Enum.Parse(typeof(BundleData.BundleStyle), arrCells[2]));
				if (arrCells.Length > 4)
					kBundle.AddBundleAsset(arrCells[3], typeof(UnityEngine.Object).Assembly.GetType("UnityEngine." + arrCells[4], true));
			}

			foreach (BundleData kBundle in kContent.GetBundleDatasToArray())
			{
				StringBuilder sbAssets = new StringBuilder(kBundle.strBundleName + "\n");
				foreach (BundleAsset kAsset in kBundle.GetBundleAssetsToArray())
					sbAssets.Append(kAsset.GetFullBundlePath()).Append('\n');

				string strBundlePath = Path.Combine(strOutDir, kBundle.strBundleName + BundleDefinition.strBundleDataExtension);
				File.WriteAllText(strBundlePath, sbAssets.ToString());
				kBundle.strBundleHash = EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strBundlePath);
			}

			using (FileStream kStream = File.Create(Path.Combine(strOutDir, BundleDefinition.strBundleContentName)))
				new BinaryFormatter().Serialize(kStream, kContent);

			return kContent;
		}
	}
}
