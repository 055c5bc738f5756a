using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Base of the game's tests: a fresh engine and a fresh data folder for each test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Engine.Reset();
            Engine.SetPersistentDataPath(DataPath);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
