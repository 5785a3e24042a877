// Stand-ins for the ad service (Adds) and the analytics service (GoogleAnalytics): no network,
// each call prints one line saying what would have been shown or logged.
using System;

public class Adds
{
    public static Adds instance = new Adds();

    public void ShowAdmobBannerAd()
    {
        Console.WriteLine("[ad] banner");
    }

    public void ShowAdmobInterstitialAd()
    {
        Console.WriteLine("[ad] interstitial");
    }

    public void ShowUnityAd()
    {
        Console.WriteLine("[ad] video");
    }

    public void ShowChartboost()
    {
        Console.WriteLine("[ad] chartboost");
    }
}

public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    public void LogScreen(string title)
    {
        Console.WriteLine("[analytics] " + title);
    }
}
