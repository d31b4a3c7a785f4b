/*
 * Holds device-only save data for coins, pet level and experience. Reading instance while it is
 * unset calls GameSaveManager.Load(false), which fills it through the setter.
 */
using UnityEngine;
using System;
using Prime31;

[Serializable()]
public class LocalGameSave : GameSave {
    private static LocalGameSave _instance;

    public int coins = 0;
    public int petLevel = 1;
    public int petExp = 0;

    public LocalGameSave() : base() {
    }

    public static LocalGameSave instance {
        get {
            if (_instance == null) {
                GameSaveManager.Load(false);
            }
            return _instance;
        }
        set {
            _instance = value;
        }
    }
}
