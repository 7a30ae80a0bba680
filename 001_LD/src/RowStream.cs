using System;

// A table stream: loads one stored file and hands its contents on as the asked type.
public abstract class RowStream
{
	public abstract bool Load(string strPath);

	public abstract T ConvReadStreamTo<T>();

	public abstract void Close();
}
