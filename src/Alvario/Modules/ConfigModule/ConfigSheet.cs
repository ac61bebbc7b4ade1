using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Alvario.Modules.ConfigModule
{
    [System.Serializable]
    public class ConfigSheet<T> : ConfigSheet where T : ConfigItem
    {
        List<T> _configItems;
        public Dictionary<int, T> ConfigItemsDictionary;
        /// <summary>
        /// A generic config sheet.
        /// </summary>
        [UsedImplicitly]
        public List<T> ConfigItems
        {
            get
            {
                return _configItems;
            }
            set
            {
                _configItems = value;
                ConfigItemsDictionary = value.ToDictionary(i => i.Id, i => i);
            }
        }

        /// <inheritdoc cref="ConfigSheet.GetItems"/>
        public override IEnumerable<ConfigItem> GetItems()
        {
            return ConfigItems;
        }

        /// <inheritdoc cref="ConfigSheet.AddOrReplace"/>
        public override void AddOrReplace(ConfigItem item)
        {
            var actualItem = ConfigItems.Find(i => i.Id == item.Id);
            if (actualItem != null)
            {
                ConfigItems.Remove(actualItem);
            }

            ConfigItems.Add((T)item);
            ConfigItemsDictionary[item.Id] = (T) item;
        }
    }

    /// <summary>
    /// A base class supporting multiple config items
    /// </summary>
    [System.Serializable]
    public class ConfigSheet
    {
        [System.NonSerialized]
        public int Id;
        public string Name;

        /// <summary>
        /// Adds the given item, replacing an item with the same id if necessary.
        /// </summary>
        public virtual void AddOrReplace(ConfigItem item)
        {
            
        }
        /// <summary>
        /// Gets all the items of this sheet
        /// </summary>
        public virtual IEnumerable<ConfigItem> GetItems()
        {
            return null;
        }
    }
}
