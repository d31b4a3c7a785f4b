/*
 * Raises static events every half second, every second and every ten seconds, timed on unscaled
 * time so they keep firing while the game is paused. Each second tick also saves the current
 * unbiased time as the last login. It counts nested pauses of the time scale, and formats time
 * spans and survive times for display.
 */
using System;
using UnityEngine;

public class TimeManager : MonoBehaviour {
  public delegate void ActionList();

  public static event ActionList everySecondUpdate;
  public static event ActionList halfASecondUpdate;
  public static event ActionList every10SecondUpdate;

  private const string PREF_LAST_LOGIN = "LastLogin";
  private const float DAY_TO_SECONDS = 86400f;

  private static bool _isFreezing = false;
  private static float _lastFreezeTime;
  private static float _totalSurviveTime;
  private static float _prevSurviveTime;

  private static float _deltaUpdateTime;
  private static float _deltaHalfASecond;
  private static float _delta10Seconds;
  private static int _timeScaleStopCount;

  //this will return when the player last logged into the game
  public static DateTime lastLoginTime
  {
    get
    {
      if(PlayerPrefs.HasKey(PREF_LAST_LOGIN))
      {
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_LAST_LOGIN)));
      }

      return UnbiasedTime.Instance.Now();
    }
  }

  public static DateTime getNextDay
  {
    get
    {
      DateTime current = UnbiasedTime.Instance.Now();
      // Adds the seconds left until midnight: at 18:00 that is 86400 - 64800 = 21600, which gives
      // the next midnight.
      return current.AddSeconds(DAY_TO_SECONDS - UnbiasedTime.Instance.Now().TimeOfDay.TotalSeconds);
    }
  }

  private void Awake()
  {
    _deltaUpdateTime = Time.unscaledTime + 1f;
    _deltaHalfASecond = Time.unscaledTime + 0.5f;
    _delta10Seconds = Time.unscaledTime + 10f;
  }

  private void OnEnable()
  {
    StateManager.OnPreGameState += ResetTimer;
  }
  
  private void Update()
  {
    if(Time.unscaledTime >= _deltaUpdateTime)
    {
      // The next tick is set from the current time, not the old deadline, so a late frame shifts
      // all later ticks.
      _deltaUpdateTime = Time.unscaledTime + 1f;
      
      PlayerPrefs.SetString(PREF_LAST_LOGIN, UnbiasedTime.Instance.Now().ToBinary().ToString()); 

      if(everySecondUpdate != null)
      {
        everySecondUpdate();
      }
    }

    if(Time.unscaledTime >= _deltaHalfASecond)
    {
      _deltaHalfASecond = Time.unscaledTime + 0.5f;

      if(halfASecondUpdate != null)
      {
        halfASecondUpdate();
      }
    }

    if(Time.unscaledTime >= _delta10Seconds)
    {
      _delta10Seconds = Time.unscaledTime + 10f;

      if(every10SecondUpdate != null)
      {
        every10SecondUpdate();
      }
    }
  }

  /// <summary>
  /// Positive when target is later than start.
  /// </summary>
  public static double CompareSeconds(DateTime target, DateTime start)
  {
    return (target - start).TotalSeconds;
  }

  public static void StartRecording()
  {
    _isFreezing = false;
    _lastFreezeTime = Time.time;
  }

  public static void StopRecording()
  {
    _isFreezing = true;
    _prevSurviveTime = _totalSurviveTime;
  }

  public static void ResetTimer()
  {
    _totalSurviveTime = 0f;
    _prevSurviveTime = 0f;
  }

  /// <summary>
  /// Each stop must be matched by one NormalTimeScale: after two stops and one resume the count is
  /// 1 and the game stays paused.
  /// </summary>
  public static void StopTimeScale()
  {
    _timeScaleStopCount++;
    Time.timeScale = 0f;
  }

  public static void NormalTimeScale()
  {
    _timeScaleStopCount--;

    if(_timeScaleStopCount > 0)
      return;

    Time.timeScale = 1f;
    // Clamps the count so surplus resumes cannot leave a negative count that would swallow a later
    // stop.
    _timeScaleStopCount = 0;    
  }

  public static string GetTotalTime()
  {
    // Example: 125.7 seconds gives 125, shown as 2:05.
    return string.Format("{0}:{1:00}", (int)_totalSurviveTime / 60, (int)_totalSurviveTime % 60);
  }

  public static string TimeSpanToString(TimeSpan timeSpan)
  {
    string timeStr = string.Empty;
    string format = string.Empty;

    // The D1 or D2 choice follows each value's size, so no zero padding ever appears: 90 minutes
    // gives 1h30m, and 26 hours gives 26h0m from the total hours.
    if (timeSpan.TotalHours >= 1)
    {
        format = "{0:D2}h{1:D2}m";
        if (timeSpan.Hours < 10 && timeSpan.Minutes < 10)
        {
            format = "{0:D1}h{1:D1}m";
        }
        else if (timeSpan.Hours < 10 && timeSpan.Minutes >= 10)
        {
            format = "{0:D1}h{1:D2}m";
        }
        else if (timeSpan.Hours >= 10 && timeSpan.Minutes < 10)
        {
            format = "{0:D2}h{1:D1}m";
        }

        timeStr = string.Format(format,
            (int)timeSpan.TotalHours,
            timeSpan.Minutes);
    }
    else if (timeSpan.Minutes > 0)
    {
        format = "{0:D2}m{1:D2}s";
        if (timeSpan.Minutes < 10 && timeSpan.Seconds < 10)
        {
            format = "{0:D1}m{1:D1}s";
        }
        else if (timeSpan.Minutes < 10 && timeSpan.Seconds >= 10)
        {
            format = "{0:D1}m{1:D2}s";
        }
        else if (timeSpan.Minutes >= 10 && timeSpan.Seconds < 10)
        {
            format = "{0:D2}m{1:D1}s";
        }

        timeStr = string.Format(format,
            timeSpan.Minutes,
            timeSpan.Seconds);
    }
    else if (timeSpan.Seconds >= 0)
    {
        format = "{0:D2}s";
        if (timeSpan.Seconds < 10)
        {
            format = "{0:D1}s";
        }

        timeStr = string.Format(format,
            timeSpan.Seconds);
    }
    else
    {
        timeStr = "COMPLETE";
    }

    return timeStr;
  }

  private void OnDisable()
  {
    StateManager.OnPreGameState -= ResetTimer;
  }
}
