/*
 * Starts OneSignal push notifications on Start, sends device and version tags, and stores the
 * device's user id and push token on GameManager. When a notification is opened, its "screen"
 * value is copied to GameManager, which is then asked to open that screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushNotificationCtrl : MonoBehaviour {

    /// <summary>
    /// Static, so the handler delegate is created once and reused whenever Start runs again.
    /// </summary>
    static OneSignal.NotificationOpened lookForPayload;

    void Start()
    {
        OneSignal.UnityBuilder builder = OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER");
        if (lookForPayload == null)
            lookForPayload = new OneSignal.NotificationOpened(NotificationHandler);
        builder.HandleNotificationOpened(lookForPayload).EndInit();
        OneSignal.IdsAvailable(IdsAvailable);

        // Notifications are shown as system notifications even while the app is in the foreground.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

        OneSignal.SendTag("app_version",Application.version.ToString());
		OneSignal.SendTag("user_os",Application.platform.ToString());
        OneSignal.SendTag("user_os_version",SystemInfo.operatingSystem.ToString());
        OneSignal.SendTag("user_device_type",SystemInfo.deviceType.ToString());
        OneSignal.SendTag("user_client_version",GameManager.Instance.CLIENT_VERSION);
    }

    /// <summary>
    /// OneSignal calls this once ids are known; the stored user id later becomes the did parameter
    /// of the feedback URL in SettingOptCtrl.
    /// </summary>
    void IdsAvailable(string userID, string pushToken)
    {
        print("** UserID:"+userID);
        print("** pushToken:"+pushToken);
        GameManager.Instance.PushNotiUserId = userID;
        GameManager.Instance.PushNotiToken = pushToken;
    }

    /// <summary>
    /// Returns without action when the payload has no additional data, no "screen" key or a null
    /// value there; otherwise the value's ToString text becomes PNS_screenName before
    /// OnPnsOpenScreen runs.
    /// </summary>
    private static void NotificationHandler(OSNotificationOpenedResult result)
    {
        Dictionary <string,object> additionalData = result.notification.payload.additionalData;
        if(additionalData == null){
            return;
        }
        if(additionalData != null){
            if(additionalData.ContainsKey("screen")){
                if(additionalData["screen"] != null){
                    GameManager.Instance.PNS_screenName = additionalData["screen"].ToString();
                    GameManager.Instance.OnPnsOpenScreen();
                }
            }
        }
    }
}
