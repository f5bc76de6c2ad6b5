using System;
using System.IO;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The engine is static: tests run one at a time, each on a reset stand-in, in a data folder
    /// of its own.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath;

        protected EngineTest()
        {
            Engine.Reset();
            dataPath = Path.Combine(Path.GetTempPath(), "lanvaren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Engine.PersistentDataPath = dataPath;
        }

        public virtual void Dispose()
        {
            Directory.Delete(dataPath, true);
        }

        /// <summary>What the action writes to standard output.</summary>
        protected static string Output(Action action)
        {
            TextWriter old = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }
    }
}
