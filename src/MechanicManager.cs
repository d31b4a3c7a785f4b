/*
 * Keeps the registry of need systems the pet can have and chooses which one it faces next. Init
 * clears the lists, registers five systems as unlocked in a fixed order and resets each one. The
 * tutorial indices and the syringe-last slot in GetRandomSystemFromUnlocked depend on that order.
 * A cycle count stored in PlayerPrefs goes up once every four non-tutorial picks and is zeroed
 * when an hour window has run out; the window's deadline is stored as a binary DateTime. Locked
 * systems can be moved to the unlocked list by name or at random, and prefData serializes the
 * unlocked titles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MechanicManager
{
	/// <summary>
	/// PlayerPrefs key for the cycle count; every get or set of cycleCount goes through it.
	/// </summary>
	private const string PREF_CYCLE_COUNT = "CycleCount";

	/// <summary>
	/// PlayerPrefs key for the hour-window deadline, stored as a DateTime.ToBinary value written as
	/// a decimal string.
	/// </summary>
	private const string PREF_CYCLE_RESET_TIME = "CycleResetTime";

	/// <summary>
	/// Every registered system; GetSystemByName searches only this list.
	/// </summary>
	private static List<NeedSystem> systems = new List<NeedSystem>();

	/// <summary>
	/// Order matters here: tutorial picks index this list directly, and the last entry is treated
	/// as the syringe need.
	/// </summary>
	private static List<NeedSystem> unlockedSystems = new List<NeedSystem>();

	private static List<NeedSystem> lockedSystems = new List<NeedSystem>();

	/// <summary>
	/// Last system handed out by the non-tutorial path, kept so the random branch can avoid
	/// repeating it.
	/// </summary>
	private static NeedSystem _previousNeed = null;

	/// <summary>
	/// Counts ordinary picks since the last forced syringe need; Init sets it to 0.
	/// </summary>
	private static int _nextNeedSyringeCount = 3;

	/// <summary>
	/// Counts picks toward the next cycleCount increment.
	/// </summary>
	private static int _needCounter = 0;

	/// <summary>
	/// Reads and writes go straight to PlayerPrefs, so the value survives restarts; a missing key
	/// reads as 0.
	/// </summary>
	public static int cycleCount
	{
		get { return PlayerPrefs.GetInt(PREF_CYCLE_COUNT, 0); }
		private set { PlayerPrefs.SetInt(PREF_CYCLE_COUNT, value); }
	}

	public static void Init()
	{
		Reset();

		// The reset deadline is rewritten on every Init: once it has passed, the count clears
		// and a fresh hour starts; otherwise the deadline is recalculated from whatever is left of
		// the hour.
		if (PlayerPrefs.HasKey(PREF_CYCLE_RESET_TIME))
		{
			// The string is parsed as an Int64 and rebuilt with DateTime.FromBinary, so it must
			// have been written by ToBinary as in the branches below.
			DateTime resetDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_CYCLE_RESET_TIME)));
			// The stored time is the deadline, so the hour began one hour before it.
			TimeSpan datePassed = TimeSpan.FromSeconds((UnbiasedTime.Instance.Now() - resetDate.AddHours(-1)).TotalSeconds);

			// Example: a deadline 10 minutes in the past makes datePassed 70 minutes, so the count
			// clears and a deadline one hour from now is stored.
			if (datePassed.TotalHours >= 1)
			{
				cycleCount = 0;
				PlayerPrefs.SetString(PREF_CYCLE_RESET_TIME, UnbiasedTime.Instance.Now().AddHours(1).ToBinary().ToString());
			}
			else
			{
				// Example: 1,200 s since the hour began leaves 3,600 - 1,200 = 2,400 s, so the
				// deadline stays at now plus 2,400 s.
				double resetHourLeftInSeconds = (60 * 60) - datePassed.TotalSeconds;
				PlayerPrefs.SetString(PREF_CYCLE_RESET_TIME, UnbiasedTime.Instance.Now().AddSeconds(resetHourLeftInSeconds).ToBinary().ToString());
			}
		}
		else
		{
			PlayerPrefs.SetString(PREF_CYCLE_RESET_TIME, UnbiasedTime.Instance.Now().AddHours(1).ToBinary().ToString());
		}

		_nextNeedSyringeCount = 0;

		// Registration order fixes indices 0 to 4, matching the Boredom, Hygene, Sleep, Hunger and
		// Sickness tutorial cases, and leaves the syringe system last for the forced syringe pick.
		AddSystem(BoredomSystem.instance, true);
		AddSystem(HygeneSystem.instance, true);
		AddSystem(SleepSystem.instance, true);
		AddSystem(HungerSystem.instance, true);
		AddSystem(SyringeSystem.instance, true);
	}

	private static void AddSystem(NeedSystem system, bool unlocked = false)
	{
		systems.Add(system);
		if (unlocked)
		{
			unlockedSystems.Add(system);
		}
		else
		{
			lockedSystems.Add(system);
		}
		system.Reset();
	}

	/// <summary>
	/// Weighted pick: with frequencies 1, 2 and 0 the total is 3 and r is 0, 1 or 2; r = 0 returns
	/// the first system, 1 or 2 the second, and the zero-weight system is never returned. If every
	/// frequency is 0, no system passes the freq &gt; 0 check and null comes back.
	/// </summary>
	public static NeedSystem GetRandomUnlockSystem()
	{
		int totalFrequency = 0;

		foreach (NeedSystem system in unlockedSystems)
		{
			totalFrequency += system.frequency;
		}
		int r = UnityEngine.Random.Range(0, totalFrequency);
		int cumulativeFrequency = 0;

		foreach (NeedSystem system in unlockedSystems)
		{
			int freq = system.frequency;
			cumulativeFrequency += freq;
			if (freq > 0 && r < cumulativeFrequency)
			{
				return system;
			}
		}
		return null;
	}

	/// <summary>
	/// Resets unlocked systems only; locked ones keep their state.
	/// </summary>
	public static void ResetUnlockedSystem()
	{
		foreach (NeedSystem system in unlockedSystems)
		{
			system.Reset();
		}
	}

	public static void StopUnlockedSystemFromRunning()
	{
		foreach (NeedSystem system in unlockedSystems)
		{
			system.StopRunning();
		}
	}

	/// <summary>
	/// Passes the same flag to all four machine singletons.
	/// </summary>
	public static void ToggleMachines(bool show = true)
	{
		Shower.instance.Toggle(show);
		FoodTube.instance.Toggle(show);
		LightSource.instance.Toggle(show);
		SyringeMechanic.instance.Toggle(show);
	}

	/// <summary>
	/// Init registers every system with unlocked set, which leaves the locked list empty, so after
	/// Init this logs and returns without change.
	/// </summary>
	public static void UnlockRandomSystem()
	{
		NeedSystem system = GetRandomSystemFromLocked();
		if (system == null)
		{
			Debug.Log("MechanicManager :: UnlockRandomSystem - null");
			return;
		}
		UnlockSystem(system);
	}

	public static void UnlockSystem(string n)
	{
		NeedSystem system = GetSystemByName(n);
		if (system == null)
		{
			Debug.Log("MechanicManager :: system named " + n + " is null Check GetSystemByName");
			return;
		}
		UnlockSystem(system);
	}

	/// <summary>
	/// Moves a system from locked to unlocked; one that is already unlocked is only logged. A
	/// system that was never registered is still appended to the unlocked list.
	/// </summary>
	public static void UnlockSystem(NeedSystem system)
	{
		if (unlockedSystems.Contains(system))
		{
			Debug.Log("MechanicManager :: system named " + system.title + " is already added on the unlocked list!");
		}
		else
		{
			unlockedSystems.Add(system);
			lockedSystems.Remove(system);
		}
	}

	/// <summary>
	/// Exact, case-sensitive title match over all registered systems; the first match wins, and a
	/// miss logs and returns null.
	/// </summary>
	public static NeedSystem GetSystemByName(string n)
	{
		foreach (NeedSystem system in systems)
		{
			if (n == system.title)
			{
				return system;
			}
		}
		Debug.Log("MechanicManager :: No system named " + n + " found on the systems list!");
		return null;
	}

	/// <summary>
	/// Returns null on an empty list. While tutorials run, the current tutorial type picks a fixed
	/// index; a type outside the five cases falls through to the normal pick.
	/// </summary>
	public static NeedSystem GetRandomSystemFromUnlocked()
	{
		if (unlockedSystems.Count <= 0)
		{
			Debug.Log("MechanicManager :: GetRandomSystemFromUnlocked () -- There aren't any systems on unlocked list!");
			return null;
		}
		if (!TutorialManager.areAllTutorialsCompleted)
		{
			switch (TutorialManager.GetCurrentTutorialType())
			{
			case TutorialType.Boredom:
				return unlockedSystems[0];
			case TutorialType.Hygene:
				return unlockedSystems[1];
			case TutorialType.Sleep:
				return unlockedSystems[2];
			case TutorialType.Hunger:
				return unlockedSystems[3];
			case TutorialType.Sickness:
				return unlockedSystems[4];
			}
		}
		// highBound is the syringe slot; the int Range below excludes it, so the random branch
		// only picks indices 0 to highBound - 1.
		int highBound = unlockedSystems.Count - 1;
		// cycleCount rises on every fourth call: _needCounter goes 0, 1, 2, 3, and the fourth call
		// finds 3, increments the count and resets to 0. Tutorial picks return earlier and are not
		// counted.
		if (_needCounter >= 3)
		{
			cycleCount++;
			_needCounter = 0;
		}
		else
		{
			_needCounter++;
		}
		NeedSystem system;
		// After three ordinary needs, the syringe need is forced only if the pet can still mutate
		// and at least one syringe is owned; otherwise it comes at the first pick after that.
		if (_nextNeedSyringeCount >= 3 && MutationManager.mutatable && !MutationManager.hasReachedMaxMutationSeed && SyringeManager.ownedSyringeCount > 0)
		{
			system = unlockedSystems[highBound];
			_nextNeedSyringeCount = 0;
		}
		else
		{
			int index = UnityEngine.Random.Range(0, highBound);
			system = unlockedSystems[index];
			// A repeat takes the next index and wraps before highBound. With five systems
			// highBound is 4, so a repeat at index 3 moves to 0 and a repeat at 1 moves to 2.
			if (system == _previousNeed)
			{
				index++;
				if (index >= highBound)
				{
					index = 0;
				}
				system = unlockedSystems[index];
			}
			// Only ordinary picks advance the syringe countdown; a forced syringe pick resets it.
			_nextNeedSyringeCount++;
		}
		_previousNeed = system;
		return system;
	}

	/// <summary>
	/// Uniform pick over the locked entries; Range excludes Count, so every index from 0 to Count -
	/// 1 can come up.
	/// </summary>
	public static NeedSystem GetRandomSystemFromLocked()
	{
		if (lockedSystems.Count <= 0)
		{
			Debug.Log("MechanicManager :: GetRandomSystemFromUnlocked () -- There aren't any systems on locked list!");
			return null;
		}
		int index = UnityEngine.Random.Range(0, lockedSystems.Count);
		return lockedSystems[index];
	}

	/// <summary>
	/// Joins unlocked titles with hyphens in list order, for example "SleepSystem-SyringeTime"; an
	/// empty list gives an empty string.
	/// </summary>
	public static string prefData
	{
		get
		{
			string data = string.Empty;
			for (int i = 0; i < unlockedSystems.Count; i++)
			{
				if (i > 0)
				{
					data += "-";
				}
				data += unlockedSystems[i].title;
			}
			return data;
		}
	}

	/// <summary>
	/// Clears only the three lists; the counters, _previousNeed and the stored cycle values are
	/// untouched.
	/// </summary>
	private static void Reset()
	{
		unlockedSystems.Clear();
		systems.Clear();
		lockedSystems.Clear();
	}

	/// <summary>
	/// Zeroes the stored count without moving the reset deadline.
	/// </summary>
	public static void ResetCycleCounter()
	{
		cycleCount = 0;
	}
}
