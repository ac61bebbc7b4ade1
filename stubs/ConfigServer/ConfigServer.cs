// Stand-in for the game's config server (config.example) and translation server (translation-cdn.example): serves the sheet files and the translation data from disk, gzip-compressed, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace MyPlanetEarth.Stubs.ConfigServer
{
    public sealed class ConfigServer : IDisposable
    {
        private const string ConfigHost = "config.example";
        private const string TranslationHost = "translation-cdn.example";
        private const string VersionsFile = "versions.json";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly string configsDir;
        private readonly string translationDataPath;
        private readonly string projectToken;
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly object writing = new object();

        private ConfigServer(string configsDir, string translationDataPath, string projectToken)
        {
            this.projectToken = projectToken;
            this.configsDir = Path.GetFullPath(configsDir);
            this.translationDataPath = Path.GetFullPath(translationDataPath);
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = AcceptLoop();
        }

        // Serves the project of that api token; a request with another token is refused as the real server does.
        public static ConfigServer Start(string configsDir, string translationDataPath, string projectToken)
        {
            return new ConfigServer(configsDir, translationDataPath, projectToken);
        }

        private int Port { get; }

        public string HostsSetting => $"{ConfigHost}=http://127.0.0.1:{Port};{TranslationHost}=http://127.0.0.1:{Port}";

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stop.Token);
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    var head = ReadHead(stream);
                    if (head == null)
                        return;

                    var lines = head.Split("\r\n");
                    var requestLine = lines[0].Split(' ');
                    if (requestLine.Length < 2)
                        return;

                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var line in lines.Skip(1))
                    {
                        var colon = line.IndexOf(':');
                        if (colon > 0)
                            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }

                    if (headers.TryGetValue("Expect", out var expect) && expect.Contains("100-continue", StringComparison.OrdinalIgnoreCase))
                        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));

                    var content = Array.Empty<byte>();
                    // Only a Content-Length body is read. A chunked request body, which any
                    // HTTP/1.1 server must parse, leaves content empty here, so such a POST
                    // reaches Upload with no fields and gets a 400.
                    if (headers.TryGetValue("Content-Length", out var length) && int.TryParse(length, out var bodyLength))
                        content = ReadBody(stream, bodyLength);

                    var method = requestLine[0].ToUpperInvariant();
                    headers.TryGetValue("Host", out var host);
                    headers.TryGetValue("Content-Type", out var contentType);
                    var target = requestLine[1];
                    int status;
                    string body;
                    try
                    {
                        (status, body) = method switch
                        {
                            "GET" or "HEAD" => Answer(HostName(host), target),
                            "POST" => Upload(HostName(host), target, Form(contentType, content)),
                            _ => (405, Error("Method not allowed", 1))
                        };
                    }
                    catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException or InvalidOperationException)
                    {
                        (status, body) = (500, Error(e.Message, 1));
                    }

                    var bytes = Encoding.UTF8.GetBytes(body);
                    // Gzip is chosen by a substring test, so "gzip;q=0", which HTTP treats as
                    // refusing gzip, still gets a compressed body here.
                    var gzip = (headers.TryGetValue("Accept-Encoding", out var encodings) && encodings.Contains("gzip", StringComparison.OrdinalIgnoreCase))
                               || target.Contains("_format=json_gzip", StringComparison.Ordinal);
                    if (gzip)
                        bytes = Compress(bytes);

                    var response = new StringBuilder();
                    response.Append("HTTP/1.1 ").Append(status).Append(' ').Append(Reason(status)).Append("\r\n");
                    response.Append("Content-Type: application/json; charset=utf-8\r\n");
                    if (gzip)
                        response.Append("Content-Encoding: gzip\r\n");
                    response.Append("Content-Length: ").Append(bytes.Length).Append("\r\n");
                    // Each connection carries one request and is closed after its response,
                    // whereas an HTTP/1.1 server keeps connections open by default.
                    response.Append("Connection: close\r\n\r\n");
                    var headBytes = Encoding.ASCII.GetBytes(response.ToString());
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (method != "HEAD")
                        stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var buffer = new List<byte>();
            var one = new byte[1];
            while (buffer.Count < 65536)
            {
                if (stream.Read(one, 0, 1) == 0)
                    return null;
                buffer.Add(one[0]);
                var n = buffer.Count;
                if (n >= 4 && buffer[n - 4] == '\r' && buffer[n - 3] == '\n' && buffer[n - 2] == '\r' && buffer[n - 1] == '\n')
                    return Encoding.ASCII.GetString(buffer.ToArray(), 0, n - 4);
            }

            return null;
        }

        private static byte[] ReadBody(Stream stream, int count)
        {
            var body = new byte[Math.Max(count, 0)];
            var done = 0;
            while (done < body.Length)
            {
                var read = stream.Read(body, done, body.Length - done);
                if (read == 0)
                    break;
                done += read;
            }

            return body;
        }

        // The fields of a WWWForm post, url-encoded or multipart.
        private static Dictionary<string, string> Form(string contentType, byte[] content)
        {
            var fields = new Dictionary<string, string>(StringComparer.Ordinal);
            var text = Encoding.UTF8.GetString(content);
            var boundary = contentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase));
            if (boundary != null)
            {
                var marker = "--" + boundary.Substring("boundary=".Length).Trim('"');
                foreach (var part in text.Split(marker))
                {
                    var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    var name = Regex.Match(part, "name=\"([^\"]*)\"");
                    if (split < 0 || !name.Success)
                        continue;
                    var value = part.Substring(split + 4);
                    fields[name.Groups[1].Value] = value.EndsWith("\r\n", StringComparison.Ordinal) ? value.Substring(0, value.Length - 2) : value;
                }

                return fields;
            }

            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                var key = eq < 0 ? pair : pair.Substring(0, eq);
                var value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }

            return fields;
        }

        private static string HostName(string host)
        {
            if (string.IsNullOrEmpty(host))
                return string.Empty;
            var colon = host.LastIndexOf(':');
            return (colon > 0 ? host.Substring(0, colon) : host).ToLowerInvariant();
        }

        private (int, string) Answer(string host, string target)
        {
            var query = target.IndexOf('?');
            var path = query >= 0 ? target.Substring(0, query) : target;
            var segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var last = segments[segments.Length - 1];
            var dollar = last.IndexOf('$');
            if (dollar >= 0)
                segments[segments.Length - 1] = last.Substring(0, dollar);

            if (segments.Length < 3 || segments[0] != "api" || segments[1] != "project")
                return (404, Error("Not found", 1));

            if (host == ConfigHost && segments[2] != projectToken)
                return (401, Error("Wrong api token", 0));

            if (host == ConfigHost)
            {
                // /api/project/{token}/versions[$hourly] and /api/project/{token}/versions/{gameVersion}
                if (segments.Length is 4 or 5 && segments[3] == "versions")
                    return (200, VersionList());

                // /api/project/{token}/config/{version}/structured[$modification]
                if (segments.Length == 6 && segments[3] == "config" && segments[5] == "structured")
                {
                    var version = segments[4];
                    if (!Known(version))
                        return (404, Error("Version " + version + " does not exist", 1));
                    return (200, Structured(version));
                }
            }
            else if (host == TranslationHost)
            {
                // /api/project/{apiKey}/versions
                if (segments.Length == 4 && segments[3] == "versions")
                    return (200, VersionList());

                // /api/project/all/{apiKey}/{version}
                if (segments.Length == 5 && segments[2] == "all")
                {
                    var version = segments[4];
                    if (!Known(version))
                        return (404, Error("Version " + version + " does not exist", 1));
                    return (200, File.ReadAllText(translationDataPath));
                }
            }

            return (404, Error("Not found", 1));
        }

        // POST /api/project/config/import/json (ConfigModule.Upload): form fields configName, data, versionNumber; stores the sheet.
        private (int, string) Upload(string host, string target, Dictionary<string, string> form)
        {
            if (host != ConfigHost || target.Split('?')[0].TrimEnd('/') != "/api/project/config/import/json")
                return (404, Error("Not found", 1));
            if (!form.TryGetValue("configName", out var name) || !form.TryGetValue("data", out var data)
                || name.Length == 0 || !name.All(c => char.IsLetterOrDigit(c) || c == '_')
                || string.Equals(name, Path.GetFileNameWithoutExtension(VersionsFile), StringComparison.OrdinalIgnoreCase))
                return (400, Error("Missing or invalid configName or data", 1));
            form.TryGetValue("versionNumber", out var version);
            if (!Known(version))
                return (404, Error("Version " + version + " does not exist", 1));
            try
            {
                JsonNode.Parse(data).AsArray();
            }
            catch (Exception)
            {
                return (400, Error("data is not a JSON array", 1));
            }

            var file = SheetFiles().FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                       ?? Path.Combine(configsDir, name + ".json");
            lock (writing)
                File.WriteAllText(file, data);
            return (200, new JsonObject { ["configName"] = Path.GetFileNameWithoutExtension(file), ["versionNumber"] = version }.ToJsonString(JsonOptions));
        }

        private bool Known(string version) => Versions().Any(v => (string)v["version"] == version);

        private JsonArray Versions()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(configsDir, VersionsFile))).AsArray();
        }

        private string[] SheetFiles()
        {
            return Directory.GetFiles(configsDir, "*.json")
                .Where(f => !string.Equals(Path.GetFileName(f), VersionsFile, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToArray();
        }

        private static JsonObject Modification(DateTime utc)
        {
            return new JsonObject
            {
                ["date"] = utc.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture),
                ["timezone_type"] = 3,
                ["timezone"] = "UTC"
            };
        }

        private string VersionList()
        {
            var configDate = SheetFiles().Append(Path.Combine(configsDir, VersionsFile)).Max(File.GetLastWriteTimeUtc);
            var translationDate = File.GetLastWriteTimeUtc(translationDataPath);
            var versions = Versions();
            foreach (var version in versions.Select(v => v.AsObject()))
            {
                version["last_translation_modification"] = Modification(translationDate);
                version["last_config_modification"] = Modification(configDate);
            }

            return versions.ToJsonString(JsonOptions);
        }

        private string Structured(string version)
        {
            var configs = new JsonArray();
            lock (writing)
            {
                foreach (var file in SheetFiles())
                {
                    configs.Add(new JsonObject
                    {
                        ["Name"] = Path.GetFileNameWithoutExtension(file),
                        ["Content"] = File.ReadAllText(file)
                    });
                }
            }

            return new JsonObject { ["configVersion"] = version, ["configs"] = configs }.ToJsonString(JsonOptions);
        }

        private static string Error(string message, int code)
        {
            return new JsonObject { ["message"] = message, ["code"] = code }.ToJsonString(JsonOptions);
        }

        private static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                    gzip.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        private static string Reason(int status)
        {
            return status switch
            {
                200 => "OK",
                400 => "Bad Request",
                404 => "Not Found",
                405 => "Method Not Allowed",
                500 => "Internal Server Error",
                _ => "Error"
            };
        }
    }
}
