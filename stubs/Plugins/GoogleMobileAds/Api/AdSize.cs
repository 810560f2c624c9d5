// Stand-in for the Google Mobile Ads plug-in: an ad's size.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
