/*
 * Defines a model holding a cache version that starts at zero, and a DefaultSettings
 * specialization for it that forwards the file name and message flag.
 */
using BrimeRix.ACADLib;

namespace UiConnector
{
    public class InitModel
    {
        public InitModel()
        {
            UserDataCacheVersion = 0;
        }
        public int UserDataCacheVersion { get; set; }
    }

    public class InitSettings : DefaultSettings<InitModel>
    {
        public InitSettings(string FileName, bool showMessages) : base(FileName, showMessages)
        {

        }
    }
}
