/*
 * One row of the playerinit table. FromBytes and ToBytes walk the fields in one shared order, and
 * MetaManager keys each row by id.
 */
using System.IO;

public class playerinit : MetaBase
{
	public  int id { get; set; }
	public  string model { get; set; }
	public  string headIcon { get; set; }
	public  string name { get; set; }
	public  float movSpeed { get; set; }
	public  int visonField { get; set; }
	public  int maxHp { get; set; }
	public  int wuliatk { get; set; }
	public  float wulidef { get; set; }
	public  string initialskill { get; set; }

	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		model = reader.ReadString();
		headIcon = reader.ReadString();
		name = reader.ReadString();
		// The float fields use ReadSingle and Write(float), 4 bytes each; reading them as Int32
		// would misalign every field after them.
		movSpeed = reader.ReadSingle();
		visonField = reader.ReadInt32();
		maxHp = reader.ReadInt32();
		wuliatk = reader.ReadInt32();
		wulidef = reader.ReadSingle();
		initialskill = reader.ReadString();
	}
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(model);
		writer.Write(headIcon);
		writer.Write(name);
		writer.Write(movSpeed);
		writer.Write(visonField);
		writer.Write(maxHp);
		writer.Write(wuliatk);
		writer.Write(wulidef);
		writer.Write(initialskill);
	}		
}
