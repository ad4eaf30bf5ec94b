/*
 * One row of the table named type: an Int32 id followed by three string fields, read and written
 * in the same order.
 */
using System.IO;

public class type : MetaBase
{
	public  int id { get; set; }
	public  string item { get; set; }
	public  string probability { get; set; }
	public  string number { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		item = reader.ReadString();
		probability = reader.ReadString();
		number = reader.ReadString();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(item);
		writer.Write(probability);
		writer.Write(number);
	}		
}
