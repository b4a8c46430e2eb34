/*
 * Keeps a single scene-wide component that reschedules the game's reminder notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationManager:MonoBehaviour
{

	const string K_KEYLOCALRANDOM1 = "keyLocalNotification1";
	const string K_KEYLOCALRANDOM2 = "keyLocalNotification2";
	const string K_KEYLOCALRANDOM3 = "keyLocalNotification3";

	const string K_LOCALNOT_TITLE = "Street Music";

	public const string K_PLAYERPREFS_MISSION_PREFIX = "completed";
	const int K_1DAY_SECONDS = (60) * (60) * (24);

	private static LocalNotificationManager instance;

	/// <summary>
	/// Reuses a component already in the scene, or else creates a GameObject named
	/// LocalNotificationManager to host one; only a newly created instance goes through init.
	/// </summary>
	public static LocalNotificationManager getInstance ()
	{
		if (instance == null) {
			instance = FindObjectOfType (typeof(LocalNotificationManager)) as LocalNotificationManager;
			
			if (instance == null) {
				GameObject container = new GameObject ();
				container.name = "LocalNotificationManager";
				instance = container.AddComponent (typeof(LocalNotificationManager)) as LocalNotificationManager;
				instance.init ();
			}
		}
		return instance;
	}

	void init ()
	{
	}
	
	void OnDestroy ()
	{
	}
	
	/// <summary>
	/// Checks for local notification. Delete old and reload
	/// </summary>
	public void checkForLocalNotification ()
	{

		// All pending notifications are cancelled first, so repeated calls leave just the three
		// scheduled below instead of adding more.
		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications ();
		
		List<string> keysList = new List<string> ();
		keysList.Add (K_KEYLOCALRANDOM1);
		keysList.Add (K_KEYLOCALRANDOM2);
		keysList.Add (K_KEYLOCALRANDOM3);
		
		// Shuffling changes which message is paired with which delay from one call to the next.
		RandomHelper.ShuffleList<string> (keysList);
		
		var localNotificationMessage1 = LocalizationManager.getInstance ().getTranslationForIdLocalization (keysList [0]);
		var localNotificationMessage2 = LocalizationManager.getInstance ().getTranslationForIdLocalization (keysList [1]);
		var localNotificationMessage3 = LocalizationManager.getInstance ().getTranslationForIdLocalization (keysList [2]);
		// The delays are 10, 20 and 40 times K_1DAY_SECONDS, each one double the one before.
		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification (K_LOCALNOT_TITLE, localNotificationMessage1, 864000);

		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification (K_LOCALNOT_TITLE, localNotificationMessage2, 1728000);

		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification (K_LOCALNOT_TITLE, localNotificationMessage3, 3456000);
	}
}
