/*
 * One row of the skillHeap table: an Int32 id followed by two strings, read and written in the
 * same order.
 */
using System.IO;

public class skillHeap : MetaBase
{
	public  int id { get; set; }
	public  string skillHeapName { get; set; }
	public  string skillSequence { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		skillHeapName = reader.ReadString();
		skillSequence = reader.ReadString();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(skillHeapName);
		writer.Write(skillSequence);
	}		
}
