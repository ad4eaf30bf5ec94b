/*
 * Metadata row of four 32-bit integers; FromBytes must read in the order ToBytes writes, using
 * BinaryReader's little-endian layout rather than the network stream's.
 */
using UnityEngine;

using System.IO;

public class battlereward : MetaBase
{
    public int id { get; set; }
    public int rankCeil { get; set; }
    public int rankFloor { get; set; }
    public int expReward { get; set; }

    public void FromBytes(BinaryReader reader)
    {
        id = reader.ReadInt32();
        rankCeil = reader.ReadInt32();
        rankFloor = reader.ReadInt32();
        expReward = reader.ReadInt32();
    }

    public void ToBytes(BinaryWriter writer)
    {
        writer.Write(id);
        writer.Write(rankCeil);
        writer.Write(rankFloor);
        writer.Write(expReward);
    }
}
