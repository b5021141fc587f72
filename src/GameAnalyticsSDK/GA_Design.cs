/*
 * Forwards named design events to the GameAnalytics wrapper, with or without a numeric value; both
 * public overloads go through one private helper.
 */
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK
{
    // Design
    public static class GA_Design
    {
        // Create a new event with a value
        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        // Create a new event without a value
        public static void NewEvent(string eventName)
        {
            CreateNewEvent(eventName, null);
        }

        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            // A null value selects the wrapper call that sends no value, so an event logged
            // without a value stays distinct from one logged with 0.
            if (eventValue != null)
            {
                // create the event
                GA_Wrapper.AddDesignEvent(eventName, (float)eventValue);
            }
            else
            {
                // create the event
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}
