using System;
using System.IO;
using ProtoBuf;

// Table files (.dsf) in protobuf-net form: one TableData with its sheets and rows.
public class RowStreamPB : RowStream
{
	private MemoryStream kMemoryStream = null;

	public override bool Load(string strPath)
	{
		if (!File.Exists(strPath))
			return false;

		Close();
		kMemoryStream = new MemoryStream(File.ReadAllBytes(strPath));
		return true;
	}

	public override T ConvReadStreamTo<T>()
	{
		if (kMemoryStream == null)
			return default(T);

		try
		{
			kMemoryStream.Position = 0;
			return Serializer.Deserialize<T>(kMemoryStream);
		}
		catch (Exception kException)
		{
			UnityEngine.Debug.LogError("RowStreamPB::ConvReadStreamTo - " + kException.Message);
		}

		return default(T);
	}

	// Writes one object as a table file.
	public virtual bool Save<T>(string strPath, T kData)
	{
		using (FileStream kFileStream = File.Create(strPath))
			Serializer.Serialize<T>(kFileStream, kData);

		return true;
	}

	public override void Close()
	{
		if (kMemoryStream != null)
			kMemoryStream.Dispose();

		kMemoryStream = null;
	}
}
