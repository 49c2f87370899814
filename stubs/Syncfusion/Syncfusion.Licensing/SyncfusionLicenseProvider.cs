// Stand-in for Syncfusion.Licensing: the licence check. It accepts no key: each call (the app makes
// one a launch) is refused and says so once, as the real one warns; the controls keep working after it.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            Console.Error.WriteLine("Syncfusion licence: the key is not valid (licence stand-in, no key is accepted).");
        }
    }
}
