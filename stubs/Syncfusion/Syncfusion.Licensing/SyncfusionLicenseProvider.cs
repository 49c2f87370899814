// Stand-in for Syncfusion.Licensing: the licence check. It accepts no key: every call is refused,
// and the refusal is reported once, as the real one warns; the controls keep working after it.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static bool reported;

        public static void RegisterLicense(string licenseKey)
        {
            if (reported) return;
            reported = true;
            Console.Error.WriteLine("Syncfusion licence: the key is not valid (licence stand-in, no key is accepted).");
        }
    }
}
