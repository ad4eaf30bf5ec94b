/*
 * One row of the item table. FromBytes and ToBytes read and write the same fields in the same
 * order: id first, then the name, model and icon strings, then three Int32s and a final string.
 * BinaryWriter length-prefixes each string, so the order has to match the data file exactly.
 */
using System.IO;

public class item : MetaBase
{
	public  int id { get; set; }
	public  string itemName { get; set; }
	public  string model { get; set; }
	public  string icon { get; set; }
	public  int type { get; set;}
	public  int quality { get; set; }
	public  int skillHeap { get; set; }
	public  string information { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		itemName = reader.ReadString();
		model = reader.ReadString();
		icon = reader.ReadString();
		type = reader.ReadInt32();
		quality = reader.ReadInt32();
		skillHeap = reader.ReadInt32();
		information = reader.ReadString();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(itemName);
		writer.Write(model);
		writer.Write(icon);
		writer.Write(type);
		writer.Write(quality);
		writer.Write(skillHeap);
		writer.Write(information);
	}		
}
