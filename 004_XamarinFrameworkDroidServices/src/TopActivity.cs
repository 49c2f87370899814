using Android.App;

namespace XamarinFramework.Droid.Services
{
    /// <summary>
    /// 当前Activity: set by the platform's activity when it starts
    /// </summary>
    public static class TopActivity
    {
        public static Activity Activity { get; set; }
    }

    /// <summary>
    /// 下载的安装包, shared by UpdateAppService and UpdateAppReceiver
    /// </summary>
    public static class FileInfo
    {
        public static string FileName { get; set; }
        public static long DownloadId { get; set; }
    }
}
