using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, a fresh data folder and its own game server on this machine.
public abstract class GameTest : IDisposable
{
    protected readonly GameServer.Server Server = GameServer.Server.Start();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset(Server.Url, DataPath);
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        Server.Dispose();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    protected static bool RunUntil(Func<bool> done, float maxRealSeconds = 10) => PlayerLoop.RunUntil(done, maxRealSeconds);
}
