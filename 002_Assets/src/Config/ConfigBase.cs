/*
 * Base for each settings group: constructing one applies Default values first, then Load overlays
 * the stored values.
 */
namespace Config
{
    public abstract class ConfigBase
    {
        public abstract void Load();
        public abstract void Save();
        public abstract void Default();
        public abstract void Replace(ConfigBase config);

        public ConfigBase()
        {
            Default();
            Load();
        }
    }
}
