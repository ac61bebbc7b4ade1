// Stand-in for SFB.StandaloneFileBrowser: a file dialog answers with the path that the player's device input gave, else nothing.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        // Player/tests: the path that the next dialog answers with (consumed by it); null means the dialog is cancelled.
        public static string NextAnswer { get; set; }

        private static string Answer()
        {
            string answer = NextAnswer;
            NextAnswer = null;
            return answer;
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Answer() ?? "";

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            string answer = Answer();
            return answer == null ? Array.Empty<string>() : new[] { answer };
        }
    }
}
