// Stand-in for the ad service (AppodealAds.Unity.Api): prints what was asked; there is no ad network here.
using System;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 128;

        public static void initialize(string appKey, int adTypes) => Console.WriteLine("Appodeal.initialize(" + appKey + ", " + adTypes + ")");

        public static bool show(int adTypes)
        {
            Console.WriteLine("Appodeal.show(" + adTypes + ")");
            return false;
        }

        public static void hide(int adTypes) => Console.WriteLine("Appodeal.hide(" + adTypes + ")");
    }
}
