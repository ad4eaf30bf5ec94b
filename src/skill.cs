/*
 * One row of the skill table, which has the most fields of the row classes shown. FromBytes and
 * ToBytes list the fields in exactly the same order. MetaManager uses FromBytes to read rows from
 * a table asset, and the rows are keyed by id.
 */
using System.IO;

public class skill : MetaBase
{
	/// <summary>
	/// MetaManager looks this property up by the name "id" and stores the row under its value.
	/// </summary>
	public int id { get; set; }
	public string name { get; set; }
	public int skillLv { get; set; }
	public int skillQuality { get; set; }
	public int skillType { get; set; }
	public int skillPos { get; set; }
	/// <summary>
	/// Float fields such as cooldown, dis, actionTime, actionEffectDelay and flyingSpeed are 4-byte
	/// singles in the data. The reader must use ReadSingle for them and never ReadInt32.
	/// </summary>
	public float cooldown { get; set; }
	public int costItemID { get; set; }
	public int costItemNum { get; set; }
	public int targetType { get; set; }
	public int damage { get; set; }
	public float dis { get; set; }
	public int skillrange { get; set; }
	public int centreType { get; set; }
	public string rangeParameter { get; set; }
	public int effectNum { get; set; }
	public string skillIcon { get; set; }
	public string actionResource { get; set; }
	public string animLayers { get; set; }
	public float actionTime { get; set; }
	public int actPlayTime { get; set; }
	public string playTimeSequence { get; set; }
	public float actionEffectDelay { get; set; }
	public string actionEffect { get; set; }
	public int actEffectArchor { get; set; }
	public string actSound { get; set; }
	public int flyingType { get; set; }
	public int playerblock { get; set; }
	public int wallblock { get; set; }
	public float flyingSpeed { get; set; }
	public string flyingEffect { get; set; }
	public string flyingSound { get; set; }
	public string beHitEffect { get; set; }
	public string beHitSound { get; set; }
	public int beHitEffectArchor { get; set; }
	public string skillDes { get; set; }
	public string explodeEffect { get; set; }

	/// <summary>
	/// Reads the fields in declaration order. Adding, removing or reordering a field here has to be
	/// matched in ToBytes and in the data files; otherwise every later field, and every later row
	/// in the same stream, is read from the wrong offset.
	/// </summary>
	public  void FromBytes(BinaryReader reader)
	{
		id = reader.ReadInt32();
		name = reader.ReadString();
		skillLv = reader.ReadInt32();
		skillQuality = reader.ReadInt32();
		skillType = reader.ReadInt32();
		skillPos = reader.ReadInt32();
		cooldown = reader.ReadSingle();
		costItemID = reader.ReadInt32();
		costItemNum = reader.ReadInt32();
		targetType = reader.ReadInt32();
		damage = reader.ReadInt32();
		dis = reader.ReadSingle();
		skillrange = reader.ReadInt32();
		centreType = reader.ReadInt32();
		rangeParameter = reader.ReadString();
		effectNum = reader.ReadInt32();
		skillIcon = reader.ReadString();
		actionResource = reader.ReadString();
		animLayers = reader.ReadString();
		actionTime = reader.ReadSingle();
		actPlayTime = reader.ReadInt32();
		playTimeSequence = reader.ReadString();
		actionEffectDelay = reader.ReadSingle();
		actionEffect = reader.ReadString();
		actEffectArchor = reader.ReadInt32();
		actSound = reader.ReadString();
		flyingType = reader.ReadInt32();
		playerblock = reader.ReadInt32();
		wallblock = reader.ReadInt32();
		flyingSpeed = reader.ReadSingle();
		flyingEffect = reader.ReadString();
		flyingSound = reader.ReadString();
		beHitEffect = reader.ReadString();
		beHitSound = reader.ReadString();
		beHitEffectArchor = reader.ReadInt32();
		skillDes = reader.ReadString();
		explodeEffect = reader.ReadString();
	}
	/// <summary>
	/// Mirrors FromBytes field for field. Writing a null string throws, so every string property
	/// must be set before this is called.
	/// </summary>
	public  void ToBytes(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(name);
		writer.Write(skillLv);
		writer.Write(skillQuality);
		writer.Write(skillType);
		writer.Write(skillPos);
		writer.Write(cooldown);
		writer.Write(costItemID);
		writer.Write(costItemNum);
		writer.Write(targetType);
		writer.Write(damage);
		writer.Write(dis);
		writer.Write(skillrange);
		writer.Write(centreType);
		writer.Write(rangeParameter);
		writer.Write(effectNum);
		writer.Write(skillIcon);
		writer.Write(actionResource);
		writer.Write(animLayers);
		writer.Write(actionTime);
		writer.Write(actPlayTime);
		writer.Write(playTimeSequence);
		writer.Write(actionEffectDelay);
		writer.Write(actionEffect);
		writer.Write(actEffectArchor);
		writer.Write(actSound);
		writer.Write(flyingType);
		writer.Write(playerblock);
		writer.Write(wallblock);
		writer.Write(flyingSpeed);
		writer.Write(flyingEffect);
		writer.Write(flyingSound);
		writer.Write(beHitEffect);
		writer.Write(beHitSound);
		writer.Write(beHitEffectArchor);
		writer.Write(skillDes);
		writer.Write(explodeEffect);
	}		
}
