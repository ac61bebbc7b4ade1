// Stand-in for UnityEngine.WWWForm: form fields posted url-encoded.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e) => fields.Add(Escape(fieldName, Encoding.UTF8) + "=" + Escape(value, e));

        public byte[] data => Encoding.ASCII.GetBytes(string.Join("&", fields));

        private static string Escape(string value, Encoding e)
        {
            var text = new StringBuilder();
            foreach (byte b in e.GetBytes(value ?? ""))
            {
                char c = (char)b;
                text.Append(char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_' || c == '.' || c == '~' ? c.ToString() : "%" + b.ToString("X2"));
            }
            return text.ToString();
        }
    }
}
