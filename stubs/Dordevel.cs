// Stand-in for the Dordevel ad plug-in: no ad is fetched or shown; it prints that an interstitial is shown.
using System;

namespace Dordevel
{
    public static class DordevelLocator
    {
        private static readonly DordevelPlugin plugin = new DordevelPlugin();

        public static DordevelPlugin getPlugin() => plugin;
    }

    public class DordevelPlugin
    {
        public void ShowInterstitial() => Console.WriteLine("Dordevel: interstitial shown");
    }
}
