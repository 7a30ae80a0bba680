using System;
using ProtoBuf.Meta;

// Gives the stream for a storage type, and prepares the protobuf model of the table classes.
public class RowStreamManager
{
	public enum StreamType
	{
		Type_RowStreamPB = 0,
		Type_RowStreamExcel,
	}

	private static bool bSerializeOptionInitialized = false;

	public static RowStream GetStream(StreamType enStreamType)
	{
		switch (enStreamType)
		{
			case StreamType.Type_RowStreamPB: return new RowStreamPB();
			case StreamType.Type_RowStreamExcel: return new RowStreamExcel();
		}

		return null;
	}

	// Builds the serializers of TableData and everything it includes once, before the first load.
	public static void InitializeSerializeOption()
	{
		if (bSerializeOptionInitialized)
			return;

		RuntimeTypeModel.Default.Add(typeof(RowDataContainer.TableData), true);
		RuntimeTypeModel.Default.CompileInPlace();
		bSerializeOptionInitialized = true;
	}
}
