// Stand-in for the DevToDev analytics SDK, written for Play2StayRunner.
// Nothing is sent anywhere: each event is kept in Analytics.Events (oldest first) and written to the log.
using System.Collections.Generic;

namespace DevToDev
{
    public enum TutorialState
    {
        Start,
        Finish
    }

    public class CustomEventParams
    {
        internal readonly List<string> items = new List<string>();

        public void AddParam(string key, string value)
        {
            items.Add(key + "=" + value);
        }
    }

    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void InAppPurchase(string name, string type, int amount, int price, string currencyName)
        {
            Record("InAppPurchase " + name + " type=" + type + " amount=" + amount + " price=" + price + " currency=" + currencyName);
        }

        public static void Tutorial(TutorialState state)
        {
            Record("Tutorial " + state);
        }

        public static void Tutorial(int step)
        {
            Record("Tutorial " + step);
        }

        public static void CustomEvent(string eventName)
        {
            Record("CustomEvent " + eventName);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Record("CustomEvent " + eventName + " " + string.Join(" ", eventParams.items));
        }

        private static void Record(string analyticsEvent)
        {
            lock (Events)
                Events.Add(analyticsEvent);
            UnityEngine.Debug.Log("DevToDev: " + analyticsEvent);
        }
    }
}
