/*
 * Opens an image embedded in this assembly as a resource stream, found by prefixed name.
 */
using System.IO;

namespace PelvaVia.Catering.Images
{
    public class ImgHelper
    {
        public Stream GetImgStreamFromDll(string imgName)
        {
            string imgPath = "PelvaVia.Catering.Images." + imgName;
            // Returns null when no embedded resource has exactly this name.
            return GetType().Assembly.GetManifestResourceStream(imgPath);
        }
    }
}
