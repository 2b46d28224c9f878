using System;
using System.IO;
using Xunit;

// The mod's scripts share static state and the working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SinglePlayerGarage.Tests
{
    /// <summary>
    /// Runs a test in an AppDomain of its own, so the mod starts afresh with its static state, and
    /// in a temporary game folder.
    /// </summary>
    static class Sandbox
    {
        public static void Run(Action test)
        {
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            AppDomain domain = AppDomain.CreateDomain("game", null, setup);
            string folder = Path.Combine(Path.GetTempPath(), "spg-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                string failure = runner.Run(test, folder);
                if (failure != null) throw new Xunit.Sdk.XunitException(failure);
            }
            finally
            {
                AppDomain.Unload(domain);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        class Runner : MarshalByRefObject
        {
            public string Run(Action test, string folder)
            {
                string previous = Directory.GetCurrentDirectory();
                Directory.CreateDirectory(folder);
                Directory.SetCurrentDirectory(folder);
                try
                {
                    test();
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
                finally
                {
                    Directory.SetCurrentDirectory(previous);
                }
            }
        }
    }
}
