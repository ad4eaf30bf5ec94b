/*
 * Metadata row holding an id, seven float values and two strings, serialized field by field with
 * BinaryReader and BinaryWriter in one fixed order.
 */
using UnityEngine;

using System.IO;

public class drop : MetaBase
{
    public int id { get; set; }
    public float drop_0 { get; set; }//装备1掉落机率
    public float drop_1 { get; set; }//装备2掉落机率
    public float drop_2 { get; set; }//装备3掉落机率
    public float drop_3 { get; set; }//装备4掉落机率
    public float drop_4 { get; set; }//装备5掉落机率
    public float drop_5 { get; set; }//装备6掉落机率
    public float drop_6 { get; set; }//装备7掉落机率
    public string droptype { get; set; }
    public string probability { get; set; }

    public void FromBytes(BinaryReader reader)
    {
        id = reader.ReadInt32();
        drop_0 = reader.ReadSingle();
        drop_1 = reader.ReadSingle();
        drop_2 = reader.ReadSingle();
        drop_3 = reader.ReadSingle();
        drop_4 = reader.ReadSingle();
        drop_5 = reader.ReadSingle();
        drop_6 = reader.ReadSingle();
        // These strings use BinaryWriter's variable-length prefix, not the 16-bit prefix of the
        // network DataStream.
        droptype = reader.ReadString();
        probability = reader.ReadString();
    }

    public void ToBytes(BinaryWriter writer)
    {
        writer.Write(id);
        writer.Write(drop_0);
        writer.Write(drop_1);
        writer.Write(drop_2);
        writer.Write(drop_3);
        writer.Write(drop_4);
        writer.Write(drop_5);
        writer.Write(drop_6);
        // BinaryWriter.Write throws on a null string, so both text fields must be set before
        // ToBytes.
        writer.Write(droptype);
        writer.Write(probability);
    }
}
