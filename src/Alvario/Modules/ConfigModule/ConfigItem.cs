/*
 * Abstract serializable base for items with an Id, a Name and a table id that is excluded from
 * serialization; Id starts at -1.
 */
using System;

namespace Alvario.Modules.ConfigModule
{
    [Serializable]
    public abstract class ConfigItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        [NonSerialized]
        public int ConfigTableId;

        protected ConfigItem()
        {
            Id = -1;
        }
    }
}
