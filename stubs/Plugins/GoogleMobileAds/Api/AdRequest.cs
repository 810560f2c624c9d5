// Stand-in for the Google Mobile Ads plug-in: an ad request, built by its Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
