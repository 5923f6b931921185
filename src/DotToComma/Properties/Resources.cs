using System.Drawing;
using System.IO;

namespace DotToComma.Properties
{
    internal static class Resources
    {
        internal static Icon icon
        {
            // Each read builds a new Icon from a fresh resource stream.
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("icon.ico")); }
        }

        internal static string lic
        {
            get
            {
                // Disposing the reader closes the resource stream too.
                using (var reader = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream("lic.txt")))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
