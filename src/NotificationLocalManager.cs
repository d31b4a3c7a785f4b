using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Device reminders. Keeps the options screen's switches in PlayerPrefs: the master switch starts
/// on, the four reminder kinds start off (the game offers to turn each on). When the app goes to
/// the background or quits, scheduleNotificationsEvent asks each subscribed manager to schedule
/// its own reminders through ScheduleFixedTimeNotifications. The first subscriber creates the
/// object that receives those messages.
/// </summary>
public class NotificationLocalManager : MonoBehaviour {

	private const string PREF_NOTIFICATION = "Notification";
	private const string PREF_EVOLUTION = "NotificationEvolutionLocal";
	private const string PREF_MUTATION = "NotificationMutationLocal";
	private const string PREF_ENERGY = "NotificationEnergyLocal";
	private const string PREF_VIDEO_POOP = "NotificationVideoPoopLocal";

	private static NotificationLocalManager _instance;
	private static UnityAction _scheduleNotifications;

	public static event UnityAction scheduleNotificationsEvent {
		add {
			CreateInstance();
			_scheduleNotifications += value;
		}
		remove {
			_scheduleNotifications -= value;
		}
	}

	public static bool isNotificationEnabled {
		get { return PlayerPrefs.GetInt( PREF_NOTIFICATION, 1 ) > 0; }
		set { PlayerPrefs.SetInt( PREF_NOTIFICATION, value ? 1 : 0 ); }
	}

	public static bool isNotificationEvolutionLocalEnabled {
		get { return PlayerPrefs.GetInt( PREF_EVOLUTION, 0 ) > 0; }
		set { PlayerPrefs.SetInt( PREF_EVOLUTION, value ? 1 : 0 ); }
	}

	public static bool isNotificationMutationLocalEnabled {
		get { return PlayerPrefs.GetInt( PREF_MUTATION, 0 ) > 0; }
		set { PlayerPrefs.SetInt( PREF_MUTATION, value ? 1 : 0 ); }
	}

	public static bool isNotificationEnergyLocalEnabled {
		get { return PlayerPrefs.GetInt( PREF_ENERGY, 0 ) > 0; }
		set { PlayerPrefs.SetInt( PREF_ENERGY, value ? 1 : 0 ); }
	}

	public static bool isNotificationVideoPoopLocalEnabled {
		get { return PlayerPrefs.GetInt( PREF_VIDEO_POOP, 0 ) > 0; }
		set { PlayerPrefs.SetInt( PREF_VIDEO_POOP, value ? 1 : 0 ); }
	}

	/// <summary>
	/// Schedules one reminder on the device clock; nothing is scheduled while the master switch is
	/// off. The device has no notification service here, so the reminder is logged.
	/// </summary>
	public static void ScheduleFixedTimeNotifications( string title, string message, DateTime fireTime, bool repeat = false, int badge = 0 ) {

		if ( !isNotificationEnabled ) {
			return;
		}

		Debug.Log( string.Format( "NotificationLocalManager: \"{0}\" - \"{1}\" at {2:yyyy-MM-dd HH:mm:ss} (repeat={3}, badge={4})", title, message, fireTime, repeat, badge ) );

	}

	static void CreateInstance() {

		if ( _instance != null ) {
			return;
		}

		GameObject go = new GameObject( "NotificationLocalManager" );
		_instance = go.AddComponent<NotificationLocalManager>();
		DontDestroyOnLoad( go );

	}

	void Awake() {

		if ( _instance == null ) {
			_instance = this;
		}

	}

	/// <summary>
	/// Only the one kept instance asks, so each reminder is scheduled once.
	/// </summary>
	void ScheduleNotifications() {

		if ( this == _instance && isNotificationEnabled && _scheduleNotifications != null ) {
			_scheduleNotifications();
		}

	}

	void OnApplicationPause( bool isPaused ) {

		if ( isPaused ) {
			ScheduleNotifications();
		}

	}

	void OnApplicationQuit() {

		ScheduleNotifications();

	}

}
