/*
 * Checks that the game starts and that its data tables load. The first test runs the scene for
 * thirty frames and then finds the master object, its battle and skill 70002, with no errors. The
 * second test puts a table file that nobody knows into the Datas folder and loads a fresh
 * MetaManager. It checks values read back from several tables and an error logged for that file.
 * The finally block deletes the file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTablesAndRunsFrames()
    {
        Scene.Start();
        Scene.Run(30);

        Assert.NotNull(GameMaster.Master);
        Assert.NotNull(GameMaster.Master.Battle);
        Assert.NotNull(GameMaster.MetaMgr.Get<skill>(70002));
        // A second GameMaster goes, the first stays the Master.
        GameMaster master = GameMaster.Master;
        new GameObject("GameMaster").AddComponent<GameMaster>();
        Assert.Same(master, GameMaster.Master);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TablesReadBackAsWrittenAndUnknownFileIsSkipped()
    {
        string datas = Path.Combine(Resources.AssetRoot, "Resources", "Datas");
        string junk = Path.Combine(datas, "nosuchtable.bytes");
        File.WriteAllBytes(junk, new byte[] { 0, 0, 0, 0 });
        try
        {
            Resources.UnloadUnusedAssets();
            var meta = new MetaManager();
            // Cleared just before Load, so the "nosuchtable" error found afterwards comes from
            // this load alone.
            Scene.Logs.Clear();
            meta.Load();

            skill s = meta.Get<skill>(70002);
            Assert.Equal(1, s.skillPos);
            Assert.Equal(20, s.damage);
            Assert.Equal(10f, s.dis);
            Assert.True(meta.Contains<playerinit>(1008));
            Assert.False(meta.Contains<playerinit>(999999));
            Assert.Equal(4, meta.GetAll<quality>().Count);
            Assert.Contains(Scene.Logs, l => l.StartsWith("Error") && l.Contains("nosuchtable"));
        }
        finally
        {
            // Deleted even when an assertion fails, so later tests that start the scene do not log
            // an error for this file.
            File.Delete(junk);
            Resources.UnloadUnusedAssets();
        }
    }
}
