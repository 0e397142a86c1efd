/*
 * Appends bytes to an in-memory stream and returns all of them as one array.
 */
using UnityEngine;
using System.IO;

public class ByteArray
{
	MemoryStream stream;
	BinaryWriter writer;
	
	public ByteArray()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	public void writeByte(byte value)
	{
		writer.Write(value);
	}
	
	public byte[] GetAllBytes()
	{
		byte[] data = new byte[stream.Length];
		// Rewind first, since writing leaves the position at the end.
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		return data;
	}
}
