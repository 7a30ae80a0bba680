using System;
using ICSharpCode.SharpZipLib.Zip;

// Zip packages (the bundle collection package) unpacked into a folder.
public class CompressionUtility
{
	public static void ExtractFromFile(string strZipFilePath, string strPassword, string strTargetDirectory)
	{
		FastZip kFastZip = new FastZip();
		if (!string.IsNullOrEmpty(strPassword))
			kFastZip.Password = strPassword;

		kFastZip.ExtractZip(strZipFilePath, strTargetDirectory, null);
	}
}
