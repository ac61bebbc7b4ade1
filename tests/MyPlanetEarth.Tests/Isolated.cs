using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyPlanetEarth.Tests
{
    // Runs a test body as a fresh start of the game: the game, the engine stand-in, the player and this assembly are
    // loaded anew, so no static state survives from another test; each run has its own MPE_DATA folder, unless it is
    // given one to keep (a later run of the game finds what an earlier one left there). The game is a release build unless
    // the run asks for a development build (the console and the unpublished scenarios).
    public static class Isolated
    {
        private static readonly string[] Fresh = { "MyPlanetEarth.Tests", "Assembly-CSharp", "UnityEngine", "MyPlanetEarth.Player", "MyPlanetEarth.ConfigServer" };

        public static void Run(Action body, string keptData = null, bool developmentBuild = false)
        {
            MethodInfo method = body.Method;
            var context = new GameContext(Path.GetDirectoryName(typeof(Isolated).Assembly.Location));
            string data = keptData ?? Path.Combine(Path.GetTempPath(), "mpe-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MPE_DATA", data);
            Environment.SetEnvironmentVariable("MPE_DEVELOPMENT_BUILD", developmentBuild ? "1" : null);
            TextWriter output = Console.Out, error = Console.Error;
            try
            {
                Type type = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).GetType(method.DeclaringType.FullName);
                MethodInfo fresh = type.GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Single(m => m.Name == method.Name);
                fresh.Invoke(fresh.IsStatic ? null : type.GetField("<>9", BindingFlags.Static | BindingFlags.Public).GetValue(null), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
                context.Unload();
                try
                {
                    if (keptData == null)
                    {
                        Directory.Delete(data, true);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private sealed class GameContext : AssemblyLoadContext
        {
            private readonly string _directory;

            public GameContext(string directory) : base(isCollectible: true)
            {
                _directory = directory;
            }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(_directory, name.Name + ".dll");
                return Fresh.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
