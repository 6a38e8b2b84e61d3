// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, and showing one prints a line.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Unity Ads answers true only once an ad has loaded.
        /// </summary>
        public static bool IsReady() => true;

        public static void Show() => System.Console.WriteLine("[Unity Ads] video ad shown");
    }
}
