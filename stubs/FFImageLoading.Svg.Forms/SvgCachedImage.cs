// Stand-in for the package Xamarin.FFImageLoading.Svg.Forms (not served): an SVG image is a
// CachedImage; the file is drawn by the platform, which reads the same Source.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
