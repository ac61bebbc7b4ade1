/*
 * Loads, stores, downloads, writes and uploads config sheets: lists of ConfigItem records grouped
 * under an integer sheet id and held in the in-memory Configs dictionary. OnRegister must run
 * first, because it creates that dictionary, the VersionMetaCache component and the local config
 * folder. A download goes GetVersionsMeta, then GetLatestVersion, then DownloadVersion, then
 * DownloadConfigsRoutine, and every network call passes through SendRequest and Decompress; the
 * results are written to the local folder and recorded in the version cache. Loading reads those
 * files, a Resources text asset or a stream, and deserializes them with the configurable
 * ISerializer, trying several formats in turn. Versions are compared as dotted numbers weighted in
 * base 1000, and several mismatch or failure paths set UseResources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text;
using Alvario.Cache;
using Alvario.Extensions;
using Alvario.Modules.ConfigModule.Server;
using Alvario.Modules.ConfigModule.StreamMasking;
using Alvario.Modules.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Modules.ConfigModule
{
    /// <summary>
    /// Unity component that also implements IConfigModule; downloads and uploads run through
    /// StartCoroutine, so the component must sit on an active GameObject for them to make progress.
    /// </summary>
    public class ConfigModule : MonoBehaviour, IConfigModule
    {
        // serializer used to encode and decode the configs.
        protected ISerializer Serializer = new UnitySerializer();

        // url to the web server, eg. "http://config-dev.example"
        protected string WebServerUrl = "https://config.example";

        // all config data is stored in a dictionary with the config sheet id as key
        protected Dictionary<int, ConfigSheet> Configs;

        // path to the directory where config data should be stored
        protected string LocalFilePath;

        // show debug logs?
        [SerializeField] protected bool ShowLogs;

        /// <summary>
        /// Per-version metadata, including the local files each downloaded version wrote;
        /// OnRegister fetches or adds this component on the same GameObject and loads it under the
        /// key "ConfigVersions".
        /// </summary>
        protected VersionMetaCache VersionCache;
        /// <summary>
        /// Outcome callbacks: writing failures come from WriteToFile and WriteAllToFiles, download
        /// results and every request error from the server coroutines, upload successes from
        /// UploadRequest, and loading failures from the read helpers. Each one is raised
        /// synchronously through the matching Fire...EventHandler method.
        /// </summary>
        public EventHandler<ConfigWritingHandlerArgs> ConfigWritingHandler { get; set; }
        public EventHandler<ConfigServerHandlerArgs> ConfigDownloadHandler { get; set; }
        public EventHandler<ConfigServerHandlerArgs> ConfigUploadHandler { get; set; }
        public EventHandler<ConfigLoadingHandlerArgs> ConfigLoadingHandler { get; set; }
        /// <summary>
        /// When true, a config version is accepted only if its weight is at least that of
        /// GameConfigVersion plus ".0"; for example, game version "1.2" needs "1.2.0" or later, and
        /// when no such version exists the module switches to UseResources.
        /// </summary>
        public bool ForceVersionMatch { get; set; }
        /// <summary>
        /// Set to true by DownloadVersion, GetVersionsMeta and GetLatestVersion when no suitable
        /// downloaded version exists, and nothing in this class sets it back to false. While it is
        /// true, ReadContentFromFile skips its masking step.
        /// </summary>
        public bool UseResources { get; private set; }
        /// <summary>
        /// Set by GetLatestVersion when a candidate version is newer than anything this game
        /// version may use, for example "1.3.0" while GameConfigVersion is "1.2".
        /// </summary>
        public bool NewBuildNeeded { get; private set; }
        /// <summary>
        /// Comparisons treat this as a major.minor pair such as "1.2": ".0" is appended for the
        /// lower bound, and GetNextWeight pads it to three parts for the upper bound. It is also
        /// sent as versionNumber on upload and forms part of the resources download URL.
        /// </summary>
        public string GameConfigVersion { get; set; }
        /// <summary>
        /// Placed in the path of every download URL and sent as the apikey header on uploads.
        /// </summary>
        public string ApiToken { get; set; }

        /// <summary>
        /// Write-only switch for the ShowLogs field, which gates most informational and warning
        /// logs.
        /// </summary>
        public bool ShowDebugLogs
        {
            set => ShowLogs = value;
        }

        /// <summary>
        /// When true, GetLatestVersion also considers versions whose active flag is false.
        /// </summary>
        public bool DevelopMode { get; set; }
        /// <summary>
        /// When true, downloaded config text is passed through GetBytes().Mask() before it is
        /// written, and the file, stream and resource readers apply masking again when they read.
        /// </summary>
        public bool MaskConfig { get; set; }

        /// <summary>
        /// Applies to all later loads, writes and uploads; sheets already in Configs are left as
        /// they are.
        /// </summary>
        public void SetSerializer(ISerializer serializer)
        {
            Serializer = serializer;
        }

        /// <summary>
        /// Only the prefix changes; each request appends its own /api/project/... path to it.
        /// </summary>
        public void SetWebServer(string url)
        {
            WebServerUrl = url;
        }

        /// <summary>
        /// The read helpers report loading failures only through this event; to their callers they
        /// just return null.
        /// </summary>
        protected void FireLoadingEventHandler(ConfigLoadingHandlerArgs args)
        {
            if (ConfigLoadingHandler != null)
                ConfigLoadingHandler(this, args);
        }

        protected void FireWritingEventHandler(ConfigWritingHandlerArgs args)
        {
            if (ConfigWritingHandler != null)
                ConfigWritingHandler(this, args);
        }

        /// <summary>
        /// Compares each cached file's last write time, converted to whole seconds since the Unix
        /// epoch, with the Creation value recorded at download. The first mismatch logs an error
        /// and returns false. An entity listed by GetCachedEntities that cannot be fetched again by
        /// its Url throws instead.
        /// </summary>
        public bool ValidateConfig()
        {
            foreach (var entity in VersionCache.GetCachedEntities())
            {
                VersionMeta versionMeta = null;
                if (!VersionCache.TryGetCachedEntity(entity.Url, out versionMeta))
                    throw new Exception("Config cache is corrupt");

                foreach (var localFile in versionMeta.LocalFiles)
                {
                    var phoneTime = File.GetLastWriteTime(localFile.Path);
                    DateTime UTC = new DateTime(1970, 1, 1);
                    // The cast drops fractional seconds, so both sides must use this same
                    // conversion to compare equal.
                    var written = (int) phoneTime.Subtract(UTC).TotalSeconds;

                    // Any difference, even a single second, fails the check, and the remaining
                    // files are not looked at.
                    if (written != localFile.Creation)
                    {
                        ModuleLogger.LogError(this, "File was touched! Cheater detected?");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether cached configs may still be used after the version request fails. With
        /// ForceVersionMatch off, any cache counts, including an empty one. With it on, at least
        /// one cached version must weigh at least GameConfigVersion + ".0". For "1.2" that bound is
        /// 1002000, so a cached "1.2.4" (1002004) passes and "1.1.9" (1001009) does not.
        /// </summary>
        private bool IsCacheUsable()
        {
            if (!ForceVersionMatch)
                return true;

            var cachedEntities = VersionCache.GetCachedEntities();

            var gameVersionWeight = GetVersionWeight(GameConfigVersion + ".0");

            foreach (var entity in cachedEntities)
            {
                VersionMeta versionMeta = null;
                if (!VersionCache.TryGetCachedEntity(entity.Url, out versionMeta))
                    throw new Exception("Config cache is corrupt");

                if (GetVersionWeight(versionMeta.version) >= gameVersionWeight)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes the sheet stored under sheetId and writes it to path as UTF-8, replacing any
        /// existing file. The parent folder is taken up to the last '/', so path must contain one;
        /// for example, "data/Config/5" checks and creates "data/Config". A missing sheet, a folder
        /// that cannot be created and a failed write are each logged and reported through
        /// ConfigWritingHandler rather than thrown.
        /// </summary>
        public void WriteToFile(string path, int sheetId)
        {
            if (!Configs.TryGetValue(sheetId, out var tmpConfigs))
            {
                ModuleLogger.LogWarning(this,
                    "Config of type " + sheetId + " does not exists in RAM therefore it was not saved!");
                FireWritingEventHandler(new ConfigWritingHandlerArgs
                {
                    Reasons = WritingConfigFailReasons.ConfigIdInvalid
                });
                return;
            }

            if (!Directory.Exists(path.Substring(0, path.LastIndexOf("/", StringComparison.Ordinal))))
            {
                ModuleLogger.LogWarning(this, "Directory " + path + " does not exists! Try creating..");
                try
                {
                    Directory.CreateDirectory(path.Substring(0, path.LastIndexOf("/", StringComparison.Ordinal)));
                }
                catch (Exception ex)
                {
                    ModuleLogger.LogError(this, ex.ToString());
                    FireWritingEventHandler(new ConfigWritingHandlerArgs
                    {
                        Reasons = WritingConfigFailReasons.CannotCreateDirectory
                    });
                    return;
                }
            }

            try
            {
                using (FileStream fs = File.Create(path))
                {
                    var encoding = new UTF8Encoding();
                    var serialized = Serializer.Serialize(tmpConfigs);
                    var bytes = encoding.GetBytes(serialized);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                ModuleLogger.LogError(this, ex.ToString());
                FireWritingEventHandler(new ConfigWritingHandlerArgs
                {
                    Reasons = WritingConfigFailReasons.CannotCreateAndWriteToFile
                });
            }
        }

        /// <summary>
        /// Writes every loaded sheet to path plus its id, so path acts as a prefix. "data/Config/"
        /// with sheets 3 and 5 gives "data/Config/3" and "data/Config/5", while
        /// "data/Config/sheet_" gives "sheet_3" and "sheet_5" in the same folder.
        /// </summary>
        public void WriteAllToFiles(string path)
        {
            if (!Directory.Exists(path.Substring(0, path.LastIndexOf("/", StringComparison.Ordinal))))
            {
                ModuleLogger.LogWarning(this, "Directory does not exists! Directory was created!");
                try
                {
                    Directory.CreateDirectory(path.Substring(0, path.LastIndexOf("/", StringComparison.Ordinal)));
                }
                catch (Exception ex)
                {
                    ModuleLogger.LogError(this, ex.ToString());
                    FireWritingEventHandler(new ConfigWritingHandlerArgs
                    {
                        Reasons = WritingConfigFailReasons.CannotCreateDirectory
                    });
                    return;
                }
            }

            // With no sheets loaded nothing is written and no event is fired; only the warning is
            // logged.
            if (Configs.Values.Count == 0)
            {
                ModuleLogger.LogWarning(this, "No configs in RAM, no configs were saved!");
                return;
            }

            foreach (var key in Configs.Keys)
                WriteToFile(path + key, key);
        }

        /// <summary>
        /// Gate used by the read helpers. It returns false and logs a warning when the id is
        /// already loaded, so these helpers never reread an existing sheet. It also recreates
        /// Configs when it is null, for example after Dispose.
        /// </summary>
        protected bool CheckConfig(int configSheetId)
        {
            if (Configs == null)
            {
                Configs = new Dictionary<int, ConfigSheet>();
            }

            if (Configs.ContainsKey(configSheetId))
            {
                ModuleLogger.LogWarning(this,
                    "Config with id " + configSheetId + " already loaded to memory. No new config loaded!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counterpart used by the LoadConfigFrom... methods: an already-loaded id is removed
        /// first, so their later Configs.Add cannot fail on a duplicate key and the new sheet takes
        /// the old one's place.
        /// </summary>
        protected void CheckAndOverrideConfig(int configSheetId)
        {
            if (Configs == null)
            {
                Configs = new Dictionary<int, ConfigSheet>();
            }

            if (Configs.ContainsKey(configSheetId))
            {
                ModuleLogger.LogWarning(this, "Config already set! Overriding..");
                Configs.Remove(configSheetId);
            }
        }

        // open a builtin config file with the specified name as stream. Wrap it in a masking reader if necessary.
        protected Stream GetStreamFromFile(string path, int configSheetId)
        {
            // Returns null when the sheet is already loaded or the file cannot be found or opened;
            // in both cases no sheet is stored.
            if (!CheckConfig(configSheetId))
                return null;

            Stream stream;
            string dirName = null;

            try
            {
                var fileName = Path.GetFileNameWithoutExtension(path);
                if (fileName == null)
                    throw new Exception("No file given in path!");
                // Lower-casing only affects the error message, because the match below already
                // ignores case.
                fileName = fileName.ToLower();

                dirName = Path.GetDirectoryName(path);
                // Matches files by name without extension and ignores case, so "Items" finds
                // "items.json" or "ITEMS.txt". When several files match, the first one returned by
                // Directory.GetFiles is used, and that order is not guaranteed.
                string[] files = Directory.GetFiles(dirName).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), fileName, StringComparison.OrdinalIgnoreCase)).ToArray();
                if (files.Length == 0)
                    throw new ConfigException("File with name\"" + fileName + "\" missing. Maybe the configSheet was not set up in the config web tool! Files in this directory are: " + string.Join(" | ", Directory.GetFiles(dirName)));

                // The caller owns the returned stream and must dispose it, as
                // LoadStreamedConfigFromFile does with its using block.
                stream = File.OpenRead(files[0]);
                if (MaskConfig)
                    stream = StreamMasker.MakeStreamReader(stream);
            }
            catch (Exception e)
            {
                ModuleLogger.LogError(this, e.ToString());
                FireLoadingEventHandler(new ConfigLoadingHandlerArgs
                {
                    Reasons = LoadingConfigFailReasons.CannotReadFile
                });
                return null;
            }

            return stream;
        }

        // load a builtin config file with the specified name as text. Mask the returned string if necessary.
        protected string ReadContentFromFile(string path, int configSheetId)
        {
            // Returns the text of the first file in path's folder whose name without extension
            // matches path's, ignoring case. It returns null when the sheet is already loaded or
            // the file cannot be read, and read errors become CannotReadFile events.
            if (!CheckConfig(configSheetId))
                return null;

            string content;
            string dirName = null;

            try
            {
                var fileName = Path.GetFileNameWithoutExtension(path);
                if (fileName == null)
                    throw new Exception("No file given in path!");
                fileName = fileName.ToLower();

                dirName = Path.GetDirectoryName(path);
                string[] files = Directory.GetFiles(dirName).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), fileName, StringComparison.OrdinalIgnoreCase)).ToArray();
                if (files.Length == 0)
                    throw new ConfigException("File with name\"" + fileName + "\" missing. Maybe the configSheet was not set up in the config web tool! Files in this directory are: " + string.Join(" | ", Directory.GetFiles(dirName)));

                // ReadAllText honours a byte-order mark and otherwise decodes the file as UTF-8.
                content = File.ReadAllText(files[0]);
                // DownloadConfigsRoutine passes text through GetBytes().Mask() before writing when
                // MaskConfig is on, and the same step is applied here on reading. It is skipped
                // once UseResources is set.
                if (MaskConfig && !UseResources)
                    content = content.GetBytes().Mask();
            }
            catch (Exception e)
            {
                ModuleLogger.LogError(this, e.ToString());
                FireLoadingEventHandler(new ConfigLoadingHandlerArgs
                {
                    Reasons = LoadingConfigFailReasons.CannotReadFile
                });
                return null;
            }

            return content;
        }

        // load the config from a resources' file with the specified name as text. Mask the returned string if necessary.
        protected string ReadContentFromResource(string path, int configTableId)
        {
            // Resources.Load takes a path relative to a Resources folder and without an extension,
            // for example "Configs/items" for Resources/Configs/items.txt. A missing asset is
            // reported as FileNotFound and yields null.
            if (!CheckConfig(configTableId))
                return null;

            // Files written by DownloadAllToResources as Resources/path/name.txt load here with
            // path + "/" + name.
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                FireLoadingEventHandler(new ConfigLoadingHandlerArgs
                {
                    Reasons = LoadingConfigFailReasons.FileNotFound
                });
                return null;
            }

            var content = textAsset.text;

            // Unlike ReadContentFromFile, this applies masking whatever the value of UseResources;
            // DownloadAllToResources writes its text without masking.
            if (MaskConfig)
                content = content.GetBytes().Mask();

            return content;
        }

        /// <summary>
        /// Resolves configName inside LocalFilePath, reads the file and deserializes it into
        /// TSheet. It then sets Name, which GetSheetName and Upload&lt;T&gt; use. The result is the
        /// same object that was stored in Configs, so later lookups see the name too.
        /// </summary>
        public TSheet LoadConfigByName<TSheet, TItem>(string configName, int configSheetId)
            where TItem : ConfigItem where TSheet : ConfigSheet<TItem>, new()
        {
            var path = GetLocalFilePath(configName);
            var content = ReadContentFromFile(path, configSheetId);
            var result = LoadConfigFromString<TSheet, TItem>(content, configSheetId);
            result.Name = configName;
            return result;
        }

        /// <summary>
        /// Same flow as the overload above, for the plain ConfigSheet&lt;T&gt; type.
        /// </summary>
        public ConfigSheet<T> LoadConfigByName<T>(string configName, int configSheetId) where T : ConfigItem
        {
            var path = GetLocalFilePath(configName);
            var content = ReadContentFromFile(path, configSheetId);
            var result = LoadConfigFromString<T>(content, configSheetId);
            result.Name = configName;
            return result;
        }

        /// <summary>
        /// Takes a full path instead of a name inside LocalFilePath, and leaves Name unset.
        /// </summary>
        public TSheet LoadConfigFromFile<TSheet, TItem>(string path, int configSheetId)
            where TItem : ConfigItem where TSheet : ConfigSheet<TItem>, new()
        {
            var content = ReadContentFromFile(path, configSheetId);
            return LoadConfigFromString<TSheet, TItem>(content, configSheetId);
        }

        public ConfigSheet<T> LoadConfigFromFile<T>(string path, int configSheetId) where T : ConfigItem
        {
            var content = ReadContentFromFile(path, configSheetId);
            return LoadConfigFromString<T>(content, configSheetId);
        }

        /// <summary>
        /// Deserializes directly from the file stream instead of from a string, and disposes the
        /// stream on return.
        /// </summary>
        public ConfigSheet<T> LoadStreamedConfigFromFile<T>(string path, int configSheetId) where T : ConfigItem
        {
            using (var stream = GetStreamFromFile(path, configSheetId))
            {
                return LoadConfigFromStream<T>(stream, configSheetId);
            }
        }

        /// <summary>
        /// Reads a Resources text asset; ReadContentFromResource describes the path format.
        /// </summary>
        public ConfigSheet<T> LoadConfigFromResources<T>(string path, int configSheetId) where T : ConfigItem
        {
            var content = ReadContentFromResource(path, configSheetId);
            return LoadConfigFromString<T>(content, configSheetId);
        }

        public TSheet LoadConfigFromResources<TSheet, TItem>(string path, int configSheetId)
            where TItem : ConfigItem where TSheet : ConfigSheet<TItem>, new()
        {
            var content = ReadContentFromResource(path, configSheetId);
            return LoadConfigFromString<TSheet, TItem>(content, configSheetId);
        }

        /// <summary>
        /// Joins LocalFilePath and configName with "/". Downloads store files under the lower-cased
        /// server name without an extension, and ReadContentFromFile ignores case and extension, so
        /// either casing of the name finds them.
        /// </summary>
        public string GetLocalFilePath(string configName)
        {
            return LocalFilePath + "/" + configName;
        }

        /// <summary>
        /// Deserializes a list of T from the stream, tags each item with the sheet id and stores
        /// the sheet in Configs, replacing any sheet with that id. If that fails, the stream is
        /// rewound and read to the end as text, and LoadConfigFromString takes over with its
        /// fallbacks; the rewind needs a seekable stream.
        /// </summary>
        public ConfigSheet<T> LoadConfigFromStream<T>(Stream stream, int configSheetId) where T : ConfigItem
        {
            CheckAndOverrideConfig(configSheetId);

            ConfigSheet<T> result;

            try
            {
                // UseDeserializeList selects the serializer's list-specific entry point instead of
                // the generic deserialization of List<T>.
                result = new ConfigSheet<T>()
                {
                    ConfigItems = Serializer.UseDeserializeList
                        ? Serializer.DeSerializeList<T>(stream)
                        : Serializer.DeSerialize<List<T>>(stream)
                };
            }
            catch (Exception e)
            {
                ModuleLogger.LogError(this, $"stream reading for sheet {configSheetId} failed: {e}");
                // Rewinds past whatever the failed deserializer consumed, so the text read starts
                // at the first byte.
                stream.Seek(0, SeekOrigin.Begin);

                using (var reader = new StreamReader(stream))
                {
                    var content = reader.ReadToEnd();
                    // Disposing the StreamReader also disposes the stream, and the using block in
                    // LoadStreamedConfigFromFile then disposes it again, which streams allow.
                    return LoadConfigFromString<T>(content, configSheetId);
                }
            }

            // Overwrites any ConfigTableId that the serialized items carried.
            result.Id = configSheetId;
            foreach (var configItem in result.ConfigItems)
            {
                configItem.ConfigTableId = configSheetId;
            }

            Configs.Add(configSheetId, result);
            return result;
        }

        /// <summary>
        /// Tries three readings in order: the content as a list of T; the content after
        /// GetBytes().Mask(), for stored text whose masking does not match; and the content as a
        /// whole serialized ConfigSheet&lt;T&gt;. The first success wins. If the third attempt also
        /// throws, its exception propagates after the finally block logs the first error.
        /// </summary>
        public ConfigSheet<T> LoadConfigFromString<T>(string content, int configSheetId) where T : ConfigItem
        {
            CheckAndOverrideConfig(configSheetId);

            ConfigSheet<T> result;
            try
            {
                result = new ConfigSheet<T>()
                {
                    ConfigItems = Serializer.UseDeserializeList
                        ? Serializer.DeSerializeList<T>(content)
                        : Serializer.DeSerialize<List<T>>(content)
                };
            }
            catch (Exception e)
            {
                try
                {
                    result = new ConfigSheet<T>()
                    {
                        ConfigItems = Serializer.UseDeserializeList
                            ? Serializer.DeSerializeList<T>(content.GetBytes().Mask())
                            : Serializer.DeSerialize<List<T>>(content.GetBytes().Mask())
                    };

                    if (ShowLogs)
                        ModuleLogger.LogWarning(this,
                            "Cached configs were(n't) masked. Module could load config, but it would be better to release a new config versionso that the new config is cached masked!");
                }
                catch (Exception ei)
                {
                    ModuleLogger.LogError(this,ei.ToString());
                    // The whole-sheet form keeps whatever the data holds; Id and every
                    // ConfigTableId are overwritten below.
                    result = Serializer.DeSerialize<ConfigSheet<T>>(content);
                }
                finally
                {
                    // Runs whenever the first attempt failed, so the original error is logged as
                    // an error even when the masked retry succeeds.
                    ModuleLogger.LogError(this,e.ToString());
                }
            }

            result.Id = configSheetId;
            foreach (var configItem in result.ConfigItems)
            {
                configItem.ConfigTableId = configSheetId;
            }

            Configs.Add(configSheetId, result);
            return result;
        }

        /// <summary>
        /// Same three-step fallback as the ConfigSheet&lt;T&gt; overload, but it builds the
        /// caller's TSheet type through new() and logs the first error only when ShowLogs is on.
        /// </summary>
        public TSheet LoadConfigFromString<TSheet, TItem>(string content, int configSheetId)
            where TItem : ConfigItem where TSheet : ConfigSheet<TItem>, new()
        {
            CheckAndOverrideConfig(configSheetId);

            TSheet result;
            try
            {
                result = new TSheet();
                result.ConfigItems = Serializer.UseDeserializeList
                    ? Serializer.DeSerializeList<TItem>(content)
                    : Serializer.DeSerialize<List<TItem>>(content);
            }
            catch (Exception e)
            {
                if (ShowLogs)
                    ModuleLogger.LogError(this, "Could not deserialize config as list. Error: " + e);

                try
                {
                    result = new TSheet();
                    result.ConfigItems = Serializer.UseDeserializeList
                        ? Serializer.DeSerializeList<TItem>(content.GetBytes().Mask())
                        : Serializer.DeSerialize<List<TItem>>(content.GetBytes().Mask());

                    if (ShowLogs)
                        ModuleLogger.LogWarning(this,
                            "Cached configs were(n't) masked. Module could load config, but it would be better to release a new config versionso that the new config is cached masked!");
                }
                catch (Exception)
                {
                    // Last resort: the whole content deserialized as TSheet; an exception here
                    // reaches the caller.
                    result = Serializer.DeSerialize<TSheet>(content);
                }
            }

            foreach (var configItem in result.ConfigItems)
            {
                configItem.ConfigTableId = configSheetId;
            }

            Configs.Add(configSheetId, result);
            return result;
        }

        public long GetConfigSize()
        {
            //size can not be calculated correctly
            throw new NotImplementedException("Sorry, found no way to count total bytes in ram for now");
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id that is not loaded.
        /// </summary>
        public string GetSheetName(int sheetId)
        {
            return Configs[sheetId].Name;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by the caller change the
        /// module's state.
        /// </summary>
        public Dictionary<int, ConfigSheet> GetSheets()
        {
            return Configs;
        }

        /// <summary>
        /// Returns null when the id is not loaded, or when the stored sheet is not a
        /// ConfigSheet&lt;T&gt;, for example a sheet loaded for one item type requested with
        /// another. A custom sheet type that derives from ConfigSheet&lt;T&gt; still matches.
        /// </summary>
        public ConfigSheet<T> GetSheet<T>(int configSheetId) where T : ConfigItem
        {
            if (Configs == null)
            {
                Configs = new Dictionary<int, ConfigSheet>();
            }

            if (!Configs.TryGetValue(configSheetId, out var result))
            {
                return null;
            }

            return result as ConfigSheet<T>;
        }

        public TSheet GetSheet<TSheet, TItem>(int configSheetId)
            where TItem : ConfigItem where TSheet : ConfigSheet<TItem>
        {
            if (Configs == null)
            {
                Configs = new Dictionary<int, ConfigSheet>();
            }

            if (!Configs.TryGetValue(configSheetId, out var result))
            {
                return default;
            }

            return result as TSheet;
        }

        /// <summary>
        /// Array snapshot of the loaded sheets, in the dictionary's enumeration order; later loads
        /// do not change it.
        /// </summary>
        public ConfigSheet[] GetAllSheets()
        {
            return Configs.Values.ToArray();
        }

        /// <summary>
        /// Scans the items in order. It returns null for a missing sheet or id, and the first match
        /// when several items share an id.
        /// </summary>
        public T GetConfig<T>(int sheetId, int configId) where T : ConfigItem
        {
            var sheet = GetSheet<T>(sheetId);
            if (sheet == null)
            {
                return default;
            }

            return sheet.ConfigItems.Find(i => i.Id == configId);
        }

        /// <summary>
        /// Looks the id up in ConfigItemsDictionary instead of scanning the list; unlike GetConfig,
        /// this needs the sheet to be loaded as ConfigSheet&lt;T&gt;.
        /// </summary>
        public T GetConfigFast<T>(int sheetId, int configId) where T : ConfigItem
        {
            var sheet = GetSheet<T>(sheetId);
            sheet.ConfigItemsDictionary.TryGetValue(configId, out var result);
            return result;
        }

        /// <summary>
        /// Checks only whether the file exists; T plays no part.
        /// </summary>
        public bool ConfigFileExists<T>(string path) where T : ConfigItem
        {
            return File.Exists(path);
        }

        public void OnGameInitialized()
        {
        }

        /// <summary>
        /// Drops every loaded sheet. GetSheet and the check helpers recreate an empty dictionary
        /// afterwards, but methods that use Configs directly need OnRegister to run again.
        /// </summary>
        public void Dispose()
        {
            Configs = null;
        }

        /// <summary>
        /// Must run before any loading, writing or downloading. It resets Configs, reuses or adds
        /// the VersionMetaCache component, loads its stored entries, and creates
        /// persistentDataPath/Config/ with a trailing separator, so downloaded file names can be
        /// appended to it directly.
        /// </summary>
        public void OnRegister()
        {
            Configs = new Dictionary<int, ConfigSheet>();
            
            VersionCache = gameObject.GetComponent<VersionMetaCache>() ?? gameObject.AddComponent<VersionMetaCache>();

            VersionCache.LoadCache("ConfigVersions");
            
            LocalFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "Config" +
                            Path.DirectorySeparatorChar;
            if (!Directory.Exists(LocalFilePath))
            {
                Directory.CreateDirectory(LocalFilePath);
            }
        }

        /// <summary>
        /// Deletes every local file recorded in the cached version metas, skipping files that are
        /// already gone, then empties the cache itself; sheets already loaded into Configs stay.
        /// </summary>
        public void ClearCache()
        {
            var cachedEntities = VersionCache.GetCachedEntities();
            foreach (var entity in cachedEntities)
            {
                VersionMeta versionMeta = null;
                if (VersionCache.TryGetCachedEntity(entity.Url, out versionMeta))
                {
                    foreach (var localFile in versionMeta.LocalFiles)
                    {
                        if (File.Exists(localFile.Path))
                        {
                            File.Delete(localFile.Path);
                        }
                    }
                }
            }

            VersionCache.ClearCache();
        }

        public void DownloadConfig(string sheetName, string versionNumber)
        {
            if (ShowLogs)
                ModuleLogger.Log(this, "Downloading sheet with name " + sheetName);

            StartCoroutine(DownloadConfigRoutine(sheetName, versionNumber));
        }

        protected void FireDownloadEventHandler(ConfigServerHandlerArgs args)
        {
            if (ConfigDownloadHandler != null)
                ConfigDownloadHandler(this, args);
        }

        /// <summary>
        /// Downloads every config of one version and writes each to LocalFilePath under its
        /// lower-cased name without an extension, masked when MaskConfig is on. Path, name and
        /// write time go into versionMeta.LocalFiles. With useCache, the meta replaces any cached
        /// entry with the same id. A failed request ends this coroutine quietly, because
        /// SendRequest has already fired the error event, and onFinished is not called.
        /// </summary>
        protected IEnumerator DownloadConfigsRoutine(VersionMeta versionMeta, bool useCache, Action onFinished)
        {
            DateTime date;
            if (!DateTime.TryParse(versionMeta.last_config_modification.date, out date))
            {
                throw new Exception("Could not parse datetime, check format! ");
            }

            // Converted to whole UTC seconds since the Unix epoch and appended after "$", so the
            // URL changes whenever the version's last modification changes.
            var unixModification = (int) date.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

            var url = WebServerUrl + "/api/project/" + ApiToken + "/config/" + versionMeta.version + "/structured" +
                      "$" + unixModification;

            using (var request = UnityWebRequest.Get(url))
            {
                var success = false;
                var responseText = string.Empty;

                var sending = SendRequest(request, (string r) =>
                {
                    success = true;
                    responseText = r;
                });

                // Pumping the inner enumerator once per frame runs SendRequest inside this
                // coroutine. Unity does not await the SendWebRequest operation that SendRequest
                // yields, so it is SendRequest's isDone loop that waits for completion.
                while (sending.MoveNext())
                    yield return null;

                if (!success)
                    yield break;

                var response =
                    JsonUtility.FromJson<ConfigServerResponse>(responseText);

                if (response == null)
                    throw new Exception("Could not deserialize server response with serializer \"" +
                                        Serializer.GetType().Name + "\". Input was: " + "\n" +
                                        request.downloadHandler.text);

                // Replaces the previous LocalFiles list rather than merging with it; files from an
                // earlier download of this meta are not deleted here.
                versionMeta.LocalFiles = new CachedFile[response.configs.Length];
                for (int i = 0; i < response.configs.Length; i++)
                {
                    versionMeta.LocalFiles[i] = new CachedFile()
                    {
                        Path = LocalFilePath,
                        Name = response.configs[i].Name.ToLower(),
                    };
                    // Masking happens before the write, so the files on disk hold masked text and
                    // ReadContentFromFile reapplies the step when loading.
                    var json = MaskConfig
                        ? response.configs[i].Content.GetBytes().Mask()
                        : response.configs[i].Content;

                    var targetFile = versionMeta.LocalFiles[i].Path + versionMeta.LocalFiles[i].Name;
                    // Rejects server-supplied names such as "../x" that would resolve outside
                    // LocalFilePath; IsInsideFolder does the check.
                    if (!IsInsideFolder(versionMeta.LocalFiles[i].Path, targetFile))
                        throw new ConfigException("Config name \"" + response.configs[i].Name +
                                                  "\" does not resolve to a file inside the config directory.");

                    File.WriteAllText(targetFile, json);

                    var phoneTime = File.GetLastWriteTime(versionMeta.LocalFiles[i].Path);
                    DateTime UTC = new DateTime(1970, 1, 1);
                    var written = (int) phoneTime.Subtract(UTC).TotalSeconds;
                    versionMeta.LocalFiles[i].Creation = written;
                }

                // Without useCache the meta is not stored, so ValidateConfig and ClearCache do not
                // know about these files.
                if (useCache)
                {
                    if (VersionCache.HasCached(versionMeta.id))
                        VersionCache.RemoveFromCache(versionMeta.id);

                    VersionCache.AddToCache(versionMeta.id, versionMeta);
                }

                // Fired only on success. File marks this as a config-file download, as opposed to
                // the VersionMeta result that DownloadVersion fires.
                FireDownloadEventHandler(new ConfigServerHandlerArgs
                {
                    Response = responseText,
                    Success = true,
                    File = DownloadType.ConfigFile
                });

                onFinished?.Invoke();
            }
        }

        protected IEnumerator DownloadConfigRoutine(string sheetName, string version)
        {
            var url = WebServerUrl + "/api/project/" + ApiToken + "/config/" + sheetName + "/" + version;

            using (var request = UnityWebRequest.Get(url))
            {
                var success = false;
                var responseText = string.Empty;

                var sending = SendRequest(request, (string r) =>
                {
                    success = true;
                    responseText = r;
                });

                while (sending.MoveNext())
                    yield return null;

                if (!success)
                    yield break;

                Debug.Log(responseText);
                throw new NotImplementedException("missing");
            }
        }

        /// <summary>
        /// Fetches the version list and reports GetLatestVersion's choice, which is null when
        /// ForceVersionMatch finds nothing usable. onFinished is not called if the request fails.
        /// </summary>
        public void DownloadLatestMeta(Action<VersionMeta> onFinished, string version = null)
        {
            StartCoroutine(GetVersionsMeta(false, metas => { onFinished?.Invoke(GetLatestVersion(metas)); }));
        }

        /// <summary>
        /// Chains the three download stages: the version list, the choice of the newest usable
        /// version, then DownloadVersion. If the list cannot be fetched, onFinished is never
        /// invoked, and GetVersionsMeta instead decides between the existing cache and Resources.
        /// </summary>
        public void DownloadAll(bool useCache = false, Action onFinished = null)
        {
            StartCoroutine(GetVersionsMeta(useCache, metas =>
            {
                var latestVersion = GetLatestVersion(metas);
                DownloadVersion(latestVersion, useCache, onFinished);
            }));
        }

        /// <summary>
        /// Decides whether to download meta's configs or keep the cached ones. A download happens
        /// when caching is off, the id is not cached, or the cached modification date differs from
        /// the server's. Otherwise the cache is kept, and under ForceVersionMatch a version older
        /// than GameConfigVersion switches the module to Resources. onFinished runs either here or
        /// at the end of DownloadConfigsRoutine.
        /// </summary>
        protected void DownloadVersion(VersionMeta meta, bool useCache, Action onFinished)
        {
            // Under ForceVersionMatch, a null meta from GetLatestVersion or an earlier switch to
            // Resources skips downloading altogether.
            if (ForceVersionMatch)
            {
                if (meta == null || UseResources)
                {
                    ModuleLogger.LogWarning(this, "Aborting config download due to no valid version available. Using Resources instead.");
                    UseResources = true;
                    onFinished?.Invoke();
                    return;
                }
            }
            
            VersionMeta cachedVersionMeta;

            // With useCache false this always downloads, even when the same id is already cached.
            if (!VersionCache.TryGetCachedEntity(meta.id, out cachedVersionMeta) || !useCache)
            {
                if (ShowLogs)
                {
                    if (useCache)
                        ModuleLogger.Log(this,
                            "New version is " + meta.version + " which is not cached already. Start downloading new configs..");
                    else
                        ModuleLogger.Log(this, "Start downloading " + meta.version + " new configs..");
                }

                StartCoroutine(DownloadConfigsRoutine(meta, useCache, onFinished));
                return;
            }

            if (ShowLogs)
                ModuleLogger.Log(this, "Config with version " + cachedVersionMeta.version + " already cached");

            // The dates are compared as raw strings, so any change in their formatting also counts
            // as a modification.
            if (cachedVersionMeta.last_config_modification.date != meta.last_config_modification.date)
            {
                if (ShowLogs)
                    ModuleLogger.Log(this,
                        "But config was modified! Therefore downloading and caching again!");
                StartCoroutine(DownloadConfigsRoutine(meta, useCache, onFinished));
                return;
            }

            // Reached only for a cached and unmodified version. A cached version older than the
            // game version sets UseResources, yet the event below still reports success.
            if (!IsValidVersion(meta.version))
            {
                UseResources = true;

                if (ShowLogs)
                    ModuleLogger.Log(this, "But game release version is newer than available config! Using Resources!");
            }

            FireDownloadEventHandler(new ConfigServerHandlerArgs
            {
                Success = true,
                File = DownloadType.VersionMeta
            });
            onFinished?.Invoke();
        }

        /// <summary>
        /// Blocking variant. It fetches the versions for GameConfigVersion, picks the one with the
        /// highest last version segment, and writes each of its configs unmasked to
        /// Application.dataPath/Resources/path/name.txt. SendRequest runs in synchronous mode here,
        /// so each request finishes during the first MoveNext and the empty loops just drain the
        /// enumerator.
        /// </summary>
        public void DownloadAllToResources(string path)
        {
            var url =
                WebServerUrl + "/api/project/" + ApiToken + "/versions/" + GameConfigVersion;

            VersionMeta latestMeta = null;

            using (var request = UnityWebRequest.Get(url))
            {
                var success = false;
                var responseText = string.Empty;

                var sending = SendRequest(request, (string r) =>
                {
                    success = true;
                    responseText = r;
                    Debug.Log("Finished downloading metas");
                }, asynchronously: false);

                while (sending.MoveNext())
                    ;

                if (!success)
                {
                    throw new ConfigException("Could not download metas!!");
                }

                // JsonUtility cannot parse a top-level JSON array, so the array response is
                // wrapped as the Metas field of an object.
                var allMetas =
                    JsonUtility.FromJson<ServerMetaResponse>("{ \"Metas\": " +
                                                             responseText + "}").Metas;

                if (allMetas == null)
                    throw new ConfigException(
                        $"No versions configured. Go to config tool via the up-partner and create some game versions!");

                // GetMinor compares only the last segment, so between "1.2.3" and "2.0.1" the
                // first wins because 3 > 1. On a tie the earlier entry is kept.
                var minor = int.MinValue;
                for (int i = 0; i < allMetas.Length; i++)
                {
                    var tmpMinor = GetMinor(allMetas[i].version);
                    if (tmpMinor > minor)
                    {
                        minor = tmpMinor;
                        latestMeta = allMetas[i];
                    }
                }

                if (latestMeta == null)
                    throw new Exception("Impossible null ref exception!");
            }

            // Same structured-config endpoint as DownloadConfigsRoutine, but without the "$"
            // modification suffix.
            using (var request2 = UnityWebRequest.Get(WebServerUrl + "/api/project/" + ApiToken + "/config/" + latestMeta.version +
                                               "/structured"))
            {
                var success = false;
                var responseText = string.Empty;

                var sending = SendRequest(request2, (string r) =>
                {
                    success = true;
                    responseText = r;
                    Debug.Log("Finished downloading configs");
                }, asynchronously: false);

                while (sending.MoveNext())
                {
                }

                if (!success)
                    return;

                var response =
                    JsonUtility.FromJson<ConfigServerResponse>(responseText);

                if (response == null)
                    throw new Exception("Could not deserialize server response with serializer \"" +
                                        Serializer.GetType().Name + "\". Input was: " + "\n" +
                                        request2.downloadHandler.text);

                if (!Directory.Exists(Application.dataPath + "/Resources/" + path))
                {
                    Directory.CreateDirectory(Application.dataPath + "/Resources/" + path);
                }

                foreach (var config in response.configs)
                {
                    var resourceFolder = Application.dataPath + "/Resources/" + path + "/";
                    // The .txt extension makes Unity import these files as TextAsset, which is the
                    // type ReadContentFromResource loads.
                    var targetFile = resourceFolder + config.Name + ".txt";
                    if (!IsInsideFolder(resourceFolder, targetFile))
                        throw new ConfigException("Config name \"" + config.Name +
                                                  "\" does not resolve to a file inside the resources directory.");

                    File.WriteAllText(targetFile, config.Content);
                }
            }
        }

        /// <summary>
        /// Normalizes both paths with GetFullPath and requires the file path to start with the
        /// folder plus one separator. The added separator stops "data/Config" from accepting
        /// "data/ConfigX/a", and resolving ".." turns "data/Config/../a" into "data/a", which
        /// fails. The comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                       Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Always true without ForceVersionMatch. Otherwise, for example, GameConfigVersion "1.2"
        /// accepts "1.2.0" (1002000) and later versions but rejects "1.1.9" (1001009).
        /// </summary>
        private bool IsValidVersion(string version)
        {
            if (!ForceVersionMatch)
            {
                return true;
            }
            else
            {
                return GetVersionWeight(version) >= GetVersionWeight(GameConfigVersion + ".0");
            }
        }

        /// <summary>
        /// Fetches the project's version list and passes it to onFinished. If the request fails, it
        /// checks whether the existing cache still satisfies ForceVersionMatch and switches to
        /// Resources if not. A response without a Metas array fires NoConfigsAvailable. onFinished
        /// is called in neither failure case.
        /// </summary>
        protected IEnumerator GetVersionsMeta(bool useCache, Action<IEnumerable<VersionMeta>> onFinished, bool asynchronously = true)
        {
            if (ShowLogs)
                ModuleLogger.Log(this, "Downloading latest config version meta...");

            // Only a warning; the develop server is still used.
            if (string.Equals(WebServerUrl, "http://config-dev.example"))
                ModuleLogger.LogWarning(this,
                    "You are using the develop config server url! Consider using the live server url!");

            var now = DateTime.UtcNow;
            // Year, month and day without zero padding, a dash, and the UTC hour, appended after
            // "$". The URL therefore stays the same for all requests within one hour and changes
            // with the next.
            var hourlyToken = now.Year.ToString() + now.Month + now.Day + "-" + now.Hour;

            var url = WebServerUrl + "/api/project/" + ApiToken + "/versions$" + hourlyToken;

            using (var request = UnityWebRequest.Get(url))
            {
                var success = false;
                var responseText = string.Empty;

                var sending = SendRequest(request, (string r) =>
                {
                    success = true;
                    responseText = r;
                }, asynchronously);

                // Each MoveNext advances SendRequest by one step, and this coroutine waits one
                // frame between steps.
                while (asynchronously && sending.MoveNext())
                {
                    yield return null;
                }

                if (!success)
                {
                    if (!IsCacheUsable())
                    {
                        UseResources = true;
                        if (ShowLogs)
                            ModuleLogger.LogWarning(this, "Game release version is newer than any cached version! Using Resources!");
                    }

                    yield break;
                }

                ServerMetaResponse response =
                    JsonUtility.FromJson<ServerMetaResponse>("{ \"Metas\": " +
                                                             responseText + "}");
                // JsonUtility leaves Metas null when the wrapped response holds no array, for
                // example a literal null body.
                if (response.Metas == null)
                {
                    FireDownloadEventHandler(new ConfigServerHandlerArgs
                    {
                        Success = false,
                        Reasons = ServerFailReasons.NoConfigsAvailable,
                        File = DownloadType.VersionMeta
                    });
                    yield break;
                }

                onFinished?.Invoke(response.Metas);
            }
        }

        protected void FireUploadEventHandler(ConfigServerHandlerArgs args)
        {
            if (ConfigUploadHandler != null)
                ConfigUploadHandler(this, args);
        }

        /// <summary>
        /// Posts one sheet's serialized data as a form, together with its name and
        /// GameConfigVersion, authenticated by the apikey header. On success it fires
        /// ConfigUploadHandler with the response text; request failures are reported by
        /// SendRequest, which raises ConfigDownloadHandler.
        /// </summary>
        protected IEnumerator UploadRequest(string configSheetName, string serializedConfigSheetData)
        {
            var url = WebServerUrl + "/api/project/config/import/json";
            if (ShowLogs)
                ModuleLogger.Log(this, "Uploading config sheet \"" + configSheetName + "\"");

            var form = new WWWForm();
            form.AddField("configName", configSheetName);
            form.AddField("data", serializedConfigSheetData, Encoding.UTF8);
            form.AddField("versionNumber", GameConfigVersion);

            var request = UnityWebRequest.Post(url, form);
            // Turns off the Expect: 100-continue handshake, so the body is sent without waiting
            // for an interim reply from the server.
            request.useHttpContinue = false;
            request.SetRequestHeader("apikey", ApiToken);

            var success = false;
            var response = string.Empty;

            var sending = SendRequest(request,
                                            (string r) =>
                                            {
                                                success = true;
                                                response = r;
                                            }
            );

            while (sending.MoveNext())
            {
                yield return null;
            }

            if (!success)
                yield break;

            FireUploadEventHandler(new ConfigServerHandlerArgs
            {
                Success = true,
                Response = response
            });
        }

        public void Upload(string configSheetName, string serializedConfigSheetData)
        {
            StartCoroutine(UploadRequest(configSheetName, serializedConfigSheetData));
        }

        /// <summary>
        /// Uses the sheet's Name as configName, so the sheet must be loaded as ConfigSheet&lt;T&gt;
        /// and carry a name, for example from LoadConfigByName.
        /// </summary>
        public void Upload<T>(int configTableId) where T : ConfigItem
        {
            var sheet = GetSheet<T>(configTableId);

            var sheetJSON = Serializer.Serialize(sheet);

            Upload(sheet.Name, sheetJSON);
        }

        /// <summary>
        /// Runs the request and hands the response body, decompressed when gzipped, to onSuccess.
        /// Callers learn of a failure only because onSuccess is not called; the details go to
        /// ConfigDownloadHandler as ConnectionTimeOut, a parsed server error, or Various. With
        /// asynchronously false it runs without yielding, and any exception from WebClient reaches
        /// the caller.
        /// </summary>
        protected IEnumerator SendRequest(UnityWebRequest request, Action<string> onSuccess, bool asynchronously = true)
        {
            // proper way would be to request unzipping separately. Tests have shown that 
            // requesting unzipping will solve problems with truncated responses (halved responses, 393000 bytes became 196000) during GZIP decompression
            // respectively missing Content-Encoding header and zip magic bytes
            request.SetRequestHeader("Accept-Encoding", "gzip");

            if (asynchronously)
            {
            
            
			yield return request.SendWebRequest();

            // Keeps this enumerator running until the request has finished; that is what makes
            // waiting work when a caller pumps it with MoveNext instead of handing it to Unity.
            while (!request.isDone || request.downloadHandler == null)
            {
                    yield return null;
                }

                if (request.isNetworkError || request.isHttpError)
                {
                    // A timeout is recognized only by this exact error text; any other message
                    // goes on to parsing the body.
                    if (string.Equals(request.error, "Request timeout"))
                    {
                        FireDownloadEventHandler(new ConfigServerHandlerArgs
                        {
                            Reasons = ServerFailReasons.ConnectionTimeOut
                        });
                        yield break;
                    }

                    try
                    {
                        string decompJson = Decompress(request.downloadHandler.data);
                        var response =
                            JsonUtility.FromJson<ServerErrorResponse>(decompJson);
                        if (response == null)
                            throw new Exception("Response was not in the correct format! Could not parse JSON. Data: " +
                                                decompJson);

                        ModuleLogger.LogError(this, "Request error: " + response.message);
                        // A server error with code 0 is reported as WrongApiToken, and any other
                        // code as InvalidVersionNumber.
                        FireDownloadEventHandler((new ConfigServerHandlerArgs
                        {
                            Reasons = (response.code == 0
                                ? ServerFailReasons.WrongApiToken
                                : ServerFailReasons.InvalidVersionNumber)
                        }));
                        yield break;
                    }
                    catch (Exception)
                    {
                        // Reached when the body is not a ServerErrorResponse; the raw Unity error
                        // text is reported instead.
                        ModuleLogger.LogError(this, "Request error: " + request.error);

                        FireDownloadEventHandler(new ConfigServerHandlerArgs
                        {
                            Reasons = ServerFailReasons.Various,
                            Success = false,
                            Response = "Error " + request.error
                        });
                        yield break;
                    }
                }

                // The body is decompressed when gzipped and otherwise decoded as UTF-8, as
                // Decompress describes.
                onSuccess?.Invoke(Decompress(request.downloadHandler.data));
            }
            else
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.AcceptEncoding] = "gzip";
			        // Only request.url is used here; the request's method, body and headers are
			        // not sent on this path.
			        string decompJson = Decompress(client.DownloadData(request.url));
                    onSuccess?.Invoke(decompJson);
                }
            }
        }

        /// <summary>
        /// Returns the gzip-decompressed text as read by StreamReader. Any exception, such as data
        /// without a gzip header, falls back to decoding the raw bytes as UTF-8, so uncompressed
        /// responses still come back as text.
        /// </summary>
        public string Decompress(byte[] data)
        {
            try
            {
                using (var responseStream = new MemoryStream(data))
                {
                    using (var decompressedStream =
                        new GZipStream(responseStream, CompressionMode.Decompress))

                    {
                        using (var streamReader = new StreamReader(decompressedStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return Encoding.UTF8.GetString(data);
            }
        }

        /// <summary>
        /// Parses the last dot-separated segment: "1.2.3" gives 3 and "7" gives 7; a non-numeric
        /// segment throws FormatException.
        /// </summary>
        protected int GetMinor(string version)
        {
            string[] versionParts = version.Split('.');
            return int.Parse(versionParts[versionParts.Length - 1]);
        }

        /// <summary>
        /// Picks the highest-weighted active version, or any version in DevelopMode, that this game
        /// build may use. The upper bound is GetNextWeight(GameConfigVersion); with
        /// ForceVersionMatch, the lower bound is GameConfigVersion + ".0". For "1.2" the window is
        /// 1002000 to 1002999, that is 1.2.x, and a newer "1.3.0" is skipped and sets
        /// NewBuildNeeded. Without ForceVersionMatch the lower bound is 0, so "1.1.5" also
        /// qualifies.
        /// </summary>
        protected VersionMeta GetLatestVersion(IEnumerable<VersionMeta> metas)
        {
            VersionMeta latestVersion = null;
            long weightOfLatestVersion = 0;

            // might prevent: if a config web tool version has been configured, but the game server is not up yet to that version, it would take the newer web config version -> it's important to release game server before config tool!
            var cachVersion = GetNextWeight(GameConfigVersion);
            var currentVersion = ForceVersionMatch ? GetVersionWeight(GameConfigVersion + ".0") : 0;

            // Materializes the sequence once, unless it is already an array.
            var meta = metas as VersionMeta[] ?? metas.ToArray();
            for (int i = 0; i < meta.Length; i++)
            {
                if (!DevelopMode && !meta[i].active)
                    continue;

                var versionWeight = GetVersionWeight(meta[i].version);

                // The check is strictly greater than the running best, which starts at 0, so the
                // first of several equal weights wins and a version weighing 0 is never chosen.
                if (versionWeight > weightOfLatestVersion && versionWeight >= currentVersion)
                {
                    if (versionWeight > cachVersion)
                        NewBuildNeeded = true;
                    else
                    {
                        weightOfLatestVersion = versionWeight;
                        latestVersion = meta[i];
                    }
                }
            }

            // When nothing qualifies, ForceVersionMatch falls back to Resources and returns null,
            // which DownloadVersion handles; without ForceVersionMatch an exception is thrown.
            if (latestVersion == null)
            {
                if (ForceVersionMatch)
                {
                    ModuleLogger.LogWarning(this, "No valid version found! Using resources!");
                    UseResources = true;
                    return null;
                }
                else
                    throw new Exception("Impossible null ref exception!");
            }

            return latestVersion;
        }

        /// <summary>
        /// Weights each dot-separated part by a power of 1000, counting from the right: "1.2.3"
        /// gives 3 + 2*1000 + 1*1000000 = 1002003. A part of 1000 or more spills into the next
        /// place, so "1.1000" weighs 2000, the same as "2.0". A non-numeric part throws
        /// FormatException.
        /// </summary>
        protected long GetVersionWeight(string version)
        {
            var parts = version.Split('.');
            long weight = 0;
            for (int p = parts.Length - 1, i = 0; p >= 0; p--, i++)
            {
                weight += long.Parse(parts[p]) * (long) Mathf.Pow(1000, i);
            }

            return weight;
        }

        /// <summary>
        /// Upper bound for a game version. The version is padded to three parts with ".000" and
        /// then 999 is added, so "1.2" becomes "1.2.000" = 1002000 and the result is 1002999, the
        /// weight of "1.2.999". Versions that already have three or more parts are not padded.
        /// </summary>
        protected long GetNextWeight(string version)
        {
            var nmbVersions = version.Split('.').Length;
            for (var i = nmbVersions; i < 3; i++)
            {
                version += ".000";
            }

            return GetVersionWeight(version) + 999;
        }
    }
}
