using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

// Hash keys of table and bundle files: hex MD5 of a file or of an object's protobuf form, and the
// .hash files that hold them (the key and a line end, which readers cut off).
public class EncryptionUtility
{
	public enum EncryptType
	{
		Type_MD5 = 0,
	}

	public static string CreateEncryptionHashByFile(EncryptType enEncryptType, string strFilePath)
	{
		return CreateEncryptionHashByBytes(enEncryptType, File.ReadAllBytes(strFilePath));
	}

	public static string CreateEncryptionHashByObject(EncryptType enEncryptType, object kObject)
	{
		using (MemoryStream kMemoryStream = new MemoryStream())
		{
			ProtoBuf.Serializer.NonGeneric.Serialize(kMemoryStream, kObject);
			return CreateEncryptionHashByBytes(enEncryptType, kMemoryStream.ToArray());
		}
	}

	private static string CreateEncryptionHashByBytes(EncryptType enEncryptType, byte[] arrBytes)
	{
		using (MD5 kMD5 = MD5.Create())
		{
			StringBuilder kBuilder = new StringBuilder();
			foreach (byte bt in kMD5.ComputeHash(arrBytes))
				kBuilder.Append(bt.ToString("x2"));

			return kBuilder.ToString();
		}
	}

	public static void WriteHashToFile(string strHashKey, string strFilePath)
	{
		File.WriteAllText(strFilePath, strHashKey + "\r\n");
	}

	public static string LoadHashKeyFromHashFile(string strFilePath)
	{
		if (!File.Exists(strFilePath))
			return string.Empty;

		return File.ReadAllText(strFilePath);
	}

	public static bool CheckCompareHash(string strHashA, string strHashB)
	{
		return string.Equals(strHashA, strHashB, StringComparison.OrdinalIgnoreCase);
	}

	public static void WriteBytesToFile(byte[] arrBytes, string strFilePath)
	{
		File.WriteAllBytes(strFilePath, arrBytes);
	}
}
