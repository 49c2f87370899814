/*
 * Holds the bundled database's resource and target names, and the root URLs for API and file
 * requests.
 */
namespace LorvaRel
{
    public static class Config
    {
        public static string BaseDBNameSource = "LorvaRel.Resources.Base.db";
        public static string BaseDbName = "Base";
        public static string ApiBase = "http://www.musicapp.example/api/";
        public static string FilesBase = "http://files.evderix.example/";
    }
}
