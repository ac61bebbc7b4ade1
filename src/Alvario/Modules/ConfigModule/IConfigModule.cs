/*
 * Declares the contract of a registered module that downloads, loads and looks up typed config
 * sheets. A serializer is supplied through SetSerializer, DownloadAll fetches everything with an
 * optional cache flag and completion callback, and sheets come from a file path, from resources or
 * from lookup by sheet id, with GetConfig picking one item by sheet id and config id.
 */
using System;
using Alvario.Modules.Core;

namespace Alvario.Modules.ConfigModule
{
    public interface IConfigModule : IModule
    {
        string ApiToken { get; set; }

        bool DevelopMode { get; set; }

        bool ShowDebugLogs { set; }

        EventHandler<ConfigServerHandlerArgs> ConfigDownloadHandler { get; set; }

        void SetSerializer(ISerializer serializer);

        void DownloadAll(bool useCache = false, Action onFinished = null);

        ConfigSheet<T> LoadConfigFromFile<T>(string path, int configSheetId) where T : ConfigItem;

        ConfigSheet<T> LoadConfigFromResources<T>(string path, int configSheetId) where T : ConfigItem;

        ConfigSheet<T> GetSheet<T>(int configSheetId) where T : ConfigItem;

        T GetConfig<T>(int sheetId, int configId) where T : ConfigItem;
    }
}
