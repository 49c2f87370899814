namespace LorvaRel
{
    public static class Config
    {
        public static string BaseDBNameSource = "LorvaRel.Resources.Base.db";
        public static string BaseDbName = "Base";
    }
}
