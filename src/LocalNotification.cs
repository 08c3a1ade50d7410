using System;
using UnityEngine;

public class LocalNotification : MonoBehaviour
{
	void Awake ()
	{
		Register ();
		CancelLocalNotification ();
	}

	void Register()
	{
		#if UNITY_IPHONE
		UnityEngine.iOS.NotificationServices.RegisterForNotifications (UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound);
		#endif
	}

	public void AddLocalNotification(string mes, long time)
	{
		CancelLocalNotification ();
		if (Ralnebex.SaveData.SaveManager.Instance.SystemMenu.isNotificationDisabled) {
			return;
		}

		#if UNITY_IPHONE
		UnityEngine.iOS.LocalNotification notification = new UnityEngine.iOS.LocalNotification ();
		notification.fireDate = DateTime.Now.AddHours (21);
		notification.alertBody = mes;
		notification.applicationIconBadgeNumber = 1;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification (notification);

		UnityEngine.iOS.LocalNotification notification2 = new UnityEngine.iOS.LocalNotification ();
		notification2.fireDate = DateTime.Now.AddHours (24);
		notification2.alertBody = mes;
		notification2.applicationIconBadgeNumber = 1;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification (notification2);
		#endif
		// The Java object exists on Android alone.
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		using (AndroidJavaObject obj = new AndroidJavaObject("jp.co.pririmex.ralnebex3.localnotification.LocalNotification",new object[]{})) {
			obj.Call("addLocalNotification",new object[]{
				mes,
				Application.productName,
				(int)time,
				0
			});
		}
	}

	void CancelLocalNotification()
	{
		#if UNITY_IPHONE
		UnityEngine.iOS.LocalNotification notification = new UnityEngine.iOS.LocalNotification ();
		notification.applicationIconBadgeNumber = 0;
		UnityEngine.iOS.NotificationServices.PresentLocalNotificationNow (notification);
		UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications ();
		UnityEngine.iOS.NotificationServices.ClearLocalNotifications ();
		#endif
		// The Java object exists on Android alone.
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		using (AndroidJavaObject obj = new AndroidJavaObject("jp.co.pririmex.ralnebex3.localnotification.LocalNotification",new object[]{})) {
			obj.Call("cancelLocalNotification",new object[]{0});
			obj.Call("cancelLocalNotification",new object[]{1});
		}
    }
}
