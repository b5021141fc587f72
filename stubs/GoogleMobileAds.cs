// Stand-in for the Google Mobile Ads Unity plugin: only the type the scripts name (a field that is never used).
namespace GoogleMobileAds.Api
{
	public class NativeExpressAdView { }
}
