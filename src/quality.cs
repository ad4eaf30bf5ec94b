/*
 * One row of the quality table: an Int32 id followed by three strings, in the same order for
 * reading and writing.
 */
using System.IO;

public class quality : MetaBase
{
	public  int id { get; set; }
	public  string skillquality { get; set; }
	public  string equipmentquality { get; set; }
	public  string dropquality { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		skillquality = reader.ReadString();
		equipmentquality = reader.ReadString();
		dropquality = reader.ReadString();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(skillquality);
		writer.Write(equipmentquality);
		writer.Write(dropquality);
	}		
}
