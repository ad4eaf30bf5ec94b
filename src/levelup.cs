/*
 * One row of the levelup table: two Int32s, id then exp, read and written in that order.
 */
using System.IO;

public class levelup : MetaBase
{
	public  int id { get; set; }
	public  int exp { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		exp = reader.ReadInt32();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(exp);
	}		
}
