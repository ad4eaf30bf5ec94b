/*
 * Holds an item id and count, and looks up the item's config record, quality background string and
 * type from GameMaster.Master.Meta on first read. QualityBg and Type both read Meta, so either one
 * can trigger that first lookup.
 */
using System;
using Zalvevex.RPG.GameClient;

public class ItemEntity
{
    public ItemEntity(int metaId, int count)
    {
        MetaId = metaId;
        Count = count;
    }

    /// <summary>
    /// 道具id
    /// </summary>
    public int MetaId
    {
        get;
        private set;
    }
    /// <summary>
    /// 道具数量
    /// </summary>
    public int Count
    {
        get;
        set;
    }
    /// <summary>
    /// 道具配置
    /// </summary>
    private generalitem _meta = null;
    public generalitem Meta
    {
        get
        {
            if (_meta == null)
            {
                // The lookup runs only while the cache is null, so a null result is looked up
                // again on the next read.
                _meta = GameMaster.Master.Meta.Get<generalitem>(MetaId);
            }
            return _meta;
        }
    }

    private string _qualityBg = null;

    public string QualityBg
    {
        get
        {
            // An empty string counts as not cached, so an empty dropquality is fetched again on
            // every read.
            if (string.IsNullOrEmpty(_qualityBg))
            {
                quality temp = GameMaster.Master.Meta.Get<quality>(Meta.quality);
                _qualityBg = temp.dropquality;
            }
            return _qualityBg;
        }
    }
    
    public ItemTypeEnum Type
    {
        get
        {
            return (ItemTypeEnum) Meta.type;
        }
    }
}
