/*
 * General item metadata row of id, type and innerid integers, three strings, quality, then two
 * more strings, with FromBytes and ToBytes keeping that order.
 */
using UnityEngine;

using System.IO;

public class generalitem : MetaBase
{
    public int id { get; set; }
    public int type { get; set; }
    public int innerid { get; set; }
    public string itemName { get; set; }
    public string model { get; set; }
    public string icon { get; set; }
    public int quality { get; set; }
    public string qcolor { get; set; }
    public string information { get; set; }//信息

    public void FromBytes(BinaryReader reader)
    {
        id = reader.ReadInt32();
        // Strings here use BinaryReader's variable-length prefix, so the byte layout differs from
        // the network DataStream format.
        this.type = reader.ReadInt32();
        innerid = reader.ReadInt32();
        itemName = reader.ReadString();
        model = reader.ReadString();
        icon = reader.ReadString();
        this.quality = reader.ReadInt32();
        qcolor = reader.ReadString();
        information = reader.ReadString();
    }

    public void ToBytes(BinaryWriter writer)
    {
        // Every string property must be non-null here, since BinaryWriter.Write rejects null
        // strings.
        writer.Write(id);
        writer.Write(this.type);
        writer.Write(innerid);
        writer.Write(itemName);
        writer.Write(model);
        writer.Write(icon);
        writer.Write(this.quality);
        writer.Write(qcolor);
        writer.Write(information);
    }
}
