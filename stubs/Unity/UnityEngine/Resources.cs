// Stand-in for UnityEngine.Resources and TextAsset: files of the Resources folder beside the game's assembly, read as text assets.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            // Any type a TextAsset cannot be cast to gives null in this stub, while Unity's
            // Resources.Load also loads prefabs, textures and other asset types.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string file = Folders().Select(dir => Find(dir, path)).FirstOrDefault(f => f != null);
            return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        private static string[] Folders()
        {
            var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
            return new[] { AppContext.BaseDirectory, game != null ? Path.GetDirectoryName(game.Location) : null }
                .Where(d => !string.IsNullOrEmpty(d)).Select(d => Path.Combine(d, "Resources")).Distinct().ToArray();
        }

        private static string Find(string folder, string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(folder, path));
            string name = Path.GetFileName(path);
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name)
                : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
