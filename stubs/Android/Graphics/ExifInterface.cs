// Stand-in of Android.Media.ExifInterface: reads the orientation tag from a JPEG's EXIF segment.
using System.IO;

namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        private readonly int? _orientation;

        /// <summary>
        /// Throws FileNotFoundException for a missing file; a file that is no JPEG or has no EXIF
        /// orientation has no tags.
        /// </summary>
        public ExifInterface(string filename)
        {
            var d = File.ReadAllBytes(filename);
            for (var i = 2; d.Length > 1 && d[0] == 0xFF && d[1] == 0xD8 && i + 4 <= d.Length && d[i] == 0xFF;)
            {
                int marker = d[i + 1], length = d[i + 2] << 8 | d[i + 3];
                if (marker == 0xDA || marker == 0xD9) break;
                if (marker == 0xE1 && length > 16 && i + 2 + length <= d.Length && d[i + 4] == 'E' && d[i + 5] == 'x' && d[i + 6] == 'i' && d[i + 7] == 'f')
                {
                    int tiff = i + 10, end = i + 2 + length;
                    var le = d[tiff] == 'I';
                    int U(int at, int n)
                    {
                        var v = 0;
                        for (var k = 0; at >= tiff && at + n <= end && k < n; k++) v |= d[at + k] << 8 * (le ? k : n - 1 - k);
                        return v;
                    }
                    int ifd = tiff + U(tiff + 4, 4), count = U(ifd, 2);
                    for (var e = ifd + 2; e < ifd + 2 + count * 12 && e + 12 <= end; e += 12)
                        if (U(e, 2) == 0x0112) _orientation = U(e + 8, 2);
                    break;
                }
                i += 2 + length;
            }
        }

        /// <summary>
        /// Any tag but the orientation gives defaultValue here, whereas Android's ExifInterface
        /// reads many more tags.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) =>
            tag == TagOrientation && _orientation.HasValue ? _orientation.Value : defaultValue;
    }
}
