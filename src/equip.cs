/*
 * Equipment metadata row serialized as id, four strings, four integers, two floats, two integers
 * and a closing string, in the same order by FromBytes and ToBytes.
 */
using UnityEngine;

using System.IO;

public class equip : MetaBase
{
    public int id { get; set; }
    public string showName { get; set; }
    public string model { get; set; }
    public string wpmodel { get; set; }
    public string icon { get; set; }
    public int quality { get; set; }
    public int part { get; set; }
    public int maxHp { get; set; }
    public int attack { get; set; }
    public float avoid { get; set; }
    public float speed { get; set; }
    public int skillHeapID { get; set; }
    public int maxnumLimit { get; set; }
    public string information { get; set; }//信息

    public void FromBytes(BinaryReader reader)
    {
        id = reader.ReadInt32();
        showName = reader.ReadString();
        model = reader.ReadString();
        wpmodel = reader.ReadString();
        icon = reader.ReadString();
        this.quality = reader.ReadInt32();
        part = reader.ReadInt32();
        maxHp = reader.ReadInt32();
        attack = reader.ReadInt32();
        // The two floats sit between integers, so adding or reordering a field here must be
        // mirrored in ToBytes or every later field is misread.
        avoid = reader.ReadSingle();
        speed = reader.ReadSingle();
        skillHeapID = reader.ReadInt32();
        maxnumLimit = reader.ReadInt32();
        information = reader.ReadString();
    }

    public void ToBytes(BinaryWriter writer)
    {
        writer.Write(id);
        // A null value in any string property makes BinaryWriter.Write throw, so all five must be
        // set before writing.
        writer.Write(showName);
        writer.Write(model);
        writer.Write(wpmodel);
        writer.Write(icon);
        writer.Write(this.quality);
        writer.Write(part);
        writer.Write(maxHp);
        writer.Write(attack);
        writer.Write(avoid);
        writer.Write(speed);
        writer.Write(skillHeapID);
        writer.Write(maxnumLimit);
        writer.Write(information);
    }
}
