// Stand-in for FFImageLoading.Svg.Forms (the package is not served here): an Image that keeps
// its Source and draws nothing.
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : Image
    {
    }
}
