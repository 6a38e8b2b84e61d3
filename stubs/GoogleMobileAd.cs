// Stand-in for the Google Mobile Ads plug-in's GoogleMobileAd: each call prints a line.
public static class GoogleMobileAd
{
    public static void ShowInterstitialAd() => System.Console.WriteLine("[AdMob] interstitial shown");

    public static void LoadInterstitialAd() => System.Console.WriteLine("[AdMob] interstitial loaded");
}
