// Stand-in for the licence classes of Aspose.Email, Aspose.Pdf and Aspose.Words: every SetLicense call refuses.
using System;
using System.IO;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(Stream stream) { throw new InvalidOperationException("Aspose.Email licence refused by the stand-in."); }
    }
}

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(Stream stream) { throw new InvalidOperationException("Aspose.Pdf licence refused by the stand-in."); }
    }
}

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream) { throw new InvalidOperationException("Aspose.Words licence refused by the stand-in."); }
    }
}
