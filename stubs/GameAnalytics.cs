// Stand-in for the GameAnalytics Unity SDK: the GameAnalytics front class, GA_Progression and the native
// wrapper GA_Wrapper (GA_Design and GA_ContinuationManager are the project's own, in src/GameAnalyticsSDK).
// Every event is recorded in GA_Wrapper.Events and printed; nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

namespace GameAnalyticsSDK.Wrapper
{
	public class GA_Wrapper
	{
		public static readonly List<string> Events = new List<string>();

		internal static void Record(string e)
		{
			Events.Add(e);
			Host.Output?.Invoke("GameAnalytics: " + e);
		}

		public static void AddDesignEvent(string eventID) { Record("design " + eventID); }
		public static void AddDesignEvent(string eventID, float eventValue)
		{
			Record("design " + eventID + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}

namespace GameAnalyticsSDK
{
	public static class GA_Progression
	{
		public enum GAProgressionStatus { Undefined = 0, GAProgressionStatusStart = 1, GAProgressionStatusComplete = 2, GAProgressionStatusFail = 3 }
	}

	public class GameAnalytics : MonoBehaviour
	{
		public static void NewDesignEvent(string eventName) { GA_Wrapper.AddDesignEvent(eventName); }

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01)
		{
			GA_Wrapper.Record("progression " + progressionStatus + " " + progression01);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			GA_Wrapper.Record("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + " receipt=" + receipt + " signature=" + signature);
		}
	}
}
