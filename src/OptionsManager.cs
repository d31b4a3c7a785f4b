using UnityEngine;

public static class OptionsManager {

	private const string PREF_ASK_REVIEW_FROM_POOP_DATE = "AskReviewFromPoopDate";

	private const string PREF_ASK_REVIEW_POPUP = "ReviewPopUp";
	private const string PREF_AUDIO = "Audio";
	private const string PREF_NOTIFICATION = "Notification";

	private static System.DateTime _scheduledAskReview;

	public delegate void ToggleDelegate( bool enable = true );
	public static event ToggleDelegate OnToggleOptions;
	public static event ToggleDelegate OnToggleAudio;
	public static event ToggleDelegate OnToggleEvolutionNotificationLocal;
	public static event ToggleDelegate OnToggleMutationNotificationLocal;
	public static event ToggleDelegate OnToggleEnergyNotificationLocal;
	public static event ToggleDelegate OnToggleVideoPoopNotificationLocal;
	public static event ToggleDelegate OnToggleNotification;

	public static bool didAskReviewPopUpBefore {
		get {
			return PlayerPrefs.GetInt( PREF_ASK_REVIEW_POPUP, 0 ) > 0;
		}
		set {
			PlayerPrefs.SetInt( PREF_ASK_REVIEW_POPUP, value ? 1 : 0 );
		}
	}

	public static bool audioOn {
		get {
			return PlayerPrefs.GetInt( PREF_AUDIO, 1 ) > 0;
		}
		set {
			PlayerPrefs.SetInt( PREF_AUDIO, value ? 1 : 0 );
		}
	}

	public static void Init() {
		if ( OnToggleAudio != null ) {
			OnToggleAudio( audioOn );
		}

		if ( OnToggleNotification != null ) {
			OnToggleNotification( NotificationLocalManager.isNotificationEnabled );
		}

		if ( OnToggleEvolutionNotificationLocal != null ) {
			OnToggleEvolutionNotificationLocal( NotificationLocalManager.isNotificationEvolutionLocalEnabled );
		}
		
		if ( OnToggleMutationNotificationLocal != null ) {
			OnToggleMutationNotificationLocal( NotificationLocalManager.isNotificationMutationLocalEnabled );
		}

		if ( OnToggleEnergyNotificationLocal != null ) {
			OnToggleEnergyNotificationLocal( NotificationLocalManager.isNotificationEnergyLocalEnabled );
		}

		if ( OnToggleVideoPoopNotificationLocal != null ) {
			OnToggleVideoPoopNotificationLocal( NotificationLocalManager.isNotificationVideoPoopLocalEnabled );
		}

		ToggleAudio( audioOn );

		// Check popup time
		if ( !didAskReviewPopUpBefore ) {
			if ( PlayerPrefs.HasKey( PREF_ASK_REVIEW_FROM_POOP_DATE ) ) {
				_scheduledAskReview = System.DateTime.FromBinary( System.Convert.ToInt64( PlayerPrefs.GetString( PREF_ASK_REVIEW_FROM_POOP_DATE ) ) );
			} else {
				// If its new and user hasn't played more than 3 days, wait until three days after the first play
				_scheduledAskReview = UnbiasedTime.Instance.Now().AddDays( 3 );
				PlayerPrefs.SetString( PREF_ASK_REVIEW_FROM_POOP_DATE, _scheduledAskReview.ToBinary().ToString() );
			}
		}
	}

	public static void ToggleOptions( bool show = true ) {
		if ( OnToggleOptions != null ) {
			OnToggleOptions( show );
		}
	}

	public static void ToggleAudio() {
		ToggleAudio( !audioOn );
	}

	private static void ToggleAudio( bool enable = true ) {
		audioOn = enable;

		if ( OnToggleAudio != null ) {
			OnToggleAudio( enable );
		}

		// Background music
		if ( enable ) {
			BackgroundMusicController.RestartBackgroundMusic();
		} else {
			BackgroundMusicController.StopBackgroudMusic();
		}
	}

	public static void DoAskPopUpReviewAfterPoop() {
		if ( didAskReviewPopUpBefore || UnbiasedTime.Instance.Now() < _scheduledAskReview ) {
			return;
		}
		DoAskPopUpReview();
	}

	public static void DoAskPopUpReview() {
		if ( didAskReviewPopUpBefore ) {
			return;
		}

		didAskReviewPopUpBefore = true;

#if !UNITY_EDITOR
		EtceteraComboManager.AskForReview();
#endif
	}

	// Local Notification Options
	public static void ToggleEvolutionNotification() {
		NotificationLocalManager.isNotificationEvolutionLocalEnabled = !NotificationLocalManager.isNotificationEvolutionLocalEnabled;
		if ( OnToggleEvolutionNotificationLocal != null ) {
			OnToggleEvolutionNotificationLocal(NotificationLocalManager.isNotificationEvolutionLocalEnabled);
		}
	}

	public static void ToggleMutationNotification() {
		NotificationLocalManager.isNotificationMutationLocalEnabled = !NotificationLocalManager.isNotificationMutationLocalEnabled;
		if ( OnToggleMutationNotificationLocal != null ) {
			OnToggleMutationNotificationLocal(NotificationLocalManager.isNotificationMutationLocalEnabled);
		}
	}

	public static void ToggleEnergyNotification() {
		NotificationLocalManager.isNotificationEnergyLocalEnabled = !NotificationLocalManager.isNotificationEnergyLocalEnabled;
		if ( OnToggleEnergyNotificationLocal != null ) {
			OnToggleEnergyNotificationLocal(NotificationLocalManager.isNotificationEnergyLocalEnabled);
		}
	}

	public static void ToggleVideoPoopNotification() {
		NotificationLocalManager.isNotificationVideoPoopLocalEnabled = !NotificationLocalManager.isNotificationVideoPoopLocalEnabled;
		if ( OnToggleVideoPoopNotificationLocal != null ) {
			OnToggleVideoPoopNotificationLocal(NotificationLocalManager.isNotificationVideoPoopLocalEnabled);
		}
	}

	public static void ToggleNotification() {
		NotificationLocalManager.isNotificationEnabled = !NotificationLocalManager.isNotificationEnabled;
		if ( OnToggleNotification != null ) {
			OnToggleNotification( NotificationLocalManager.isNotificationEnabled );
		}
	}

}
