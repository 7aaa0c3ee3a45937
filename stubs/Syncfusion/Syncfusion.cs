// Stand-in for Syncfusion.Licensing (licence registration refuses: no key is accepted) and for the
// Syncfusion.Pdf.Interactive namespace, which src names in a using and calls nothing from.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            throw new InvalidOperationException("Syncfusion licence refused: this is a stand-in without a licence.");
        }
    }
}

namespace Syncfusion.Pdf.Interactive
{
    // Only makes the namespace exist.
    internal static class NamespaceHolder
    {
    }
}
