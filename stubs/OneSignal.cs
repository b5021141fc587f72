// Stand-in for the OneSignal Unity SDK 2.x (push notifications). Tags are recorded and printed; the host delivers
// an opened notification with OneSignal.RaiseNotificationOpened.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal : MonoBehaviour
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;
	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

	// Ids of this device, stable for the process.
	private static readonly string userId = Guid.NewGuid().ToString();
	private static readonly string pushToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
	private static NotificationOpened openedHandler;
	private static OSNotificationOpenedResult pending; // opened before init: delivered by EndInit

	private static void Say(string s) { Host.Output?.Invoke("OneSignal: " + s); }

	public class UnityBuilder
	{
		public string appID;
		public string googleProjectNumber;
		private NotificationOpened opened;

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			opened = inNotificationOpenedDelegate;
			return this;
		}

		public void EndInit()
		{
			openedHandler = opened;
			Say("initialised for app " + appID);
			if (pending != null && openedHandler != null)
			{
				OSNotificationOpenedResult r = pending;
				pending = null;
				openedHandler(r);
			}
		}
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
	}

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
		if (inIdsAvailableDelegate != null) inIdsAvailableDelegate(userId, pushToken);
	}

	public static void SendTag(string tagName, string tagValue)
	{
		Tags[tagName] = tagValue;
		Say("tag " + tagName + " = " + tagValue);
	}

	/// <summary>Host side: the user opens a notification carrying additionalData. Delivered to the handler given
	/// at init, or kept until init when the app is not initialised yet.</summary>
	public static void RaiseNotificationOpened(Dictionary<string, object> additionalData)
	{
		OSNotificationOpenedResult r = new OSNotificationOpenedResult
		{
			action = new OSNotificationAction { type = OSNotificationAction.ActionType.Opened },
			notification = new OSNotification
			{
				isAppInFocus = openedHandler != null,
				shown = true,
				payload = new OSNotificationPayload { notificationID = Guid.NewGuid().ToString(), additionalData = additionalData }
			}
		};
		Say("notification opened");
		if (openedHandler != null) openedHandler(r); else pending = r;
	}
}

public class OSNotificationOpenedResult
{
	public OSNotificationAction action;
	public OSNotification notification;
}

public class OSNotificationAction
{
	public enum ActionType { Opened, ActionTaken }
	public string actionID;
	public ActionType type;
}

public class OSNotification
{
	public bool isAppInFocus;
	public bool shown;
	public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
	public string notificationID;
	public string title;
	public string body;
	public Dictionary<string, object> additionalData;
}
