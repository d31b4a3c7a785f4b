/*
 * Keeps two save objects as binary files under persistentDataPath: ServerGameSave, which is also
 * uploaded as a Google Play Games snapshot, and LocalGameSave, which stays on the device. Typed
 * Get and Set helpers read and write a field of either save by its name through reflection.
 * Writing a server field also requests an online save, limited to one upload per 30 seconds for
 * AutoSync. After sign-in the snapshot is downloaded and merged into the server save, which raises
 * the download events. Both files are written on pause and on quit.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

public class GameSaveManager : MonoBehaviour {
    // Called when ServerGameSave from server had been loaded in all available game save
    // NOTE: Coming from Google play services, this will call when user login too
    public static event UnityEngine.Events.UnityAction onDownloadedServerGameSaveEvent;
    /// <summary>
    /// Raised after the general download event, only when GameManager.freshInstall was true as the
    /// snapshot arrived.
    /// </summary>
    public static event UnityEngine.Events.UnityAction onDownloadedServerGameSaveOnNewInstallEvent;

    const string FILENAME_SERVER_GAME_SAVE = "Physics.dat";
    const string FILENAME_LOCAL_GAME_SAVE = "Graphics.dat";

    static GameSaveManager _instance;

    static bool isInitialized;

    /// <summary>
    /// With the starting value of -10, an AutoSync requested in the first 20 seconds of unscaled
    /// time is still delayed. For example, a request at 5s waits CeilToInt(30 - 15) = 15 seconds.
    /// </summary>
    static float lastSaveOnlineTime = -10;

    /// <summary>
    /// Holds the one pending delayed upload so that a newer request can stop it before starting its
    /// own.
    /// </summary>
    static IEnumerator waitAndSaveOnlineCoroutine;

    [SerializeField]
    private bool _debugMode = false;

    /// <summary>
    /// With no instance yet, this creates a GameObject that survives scene loads. Awake also
    /// assigns _instance, so a scene-placed manager takes over the role.
    /// </summary>
    public static GameSaveManager instance {
        get {
            if (_instance == null) {
                var gameObject = new GameObject("GameSaveManager");
                _instance = gameObject.AddComponent<GameSaveManager>();
                DontDestroyOnLoad(gameObject);
            }
            return _instance;
        }
    }
    public static string serverGameSaveFilePath {
        get {
            return Application.persistentDataPath + "/" + FILENAME_SERVER_GAME_SAVE;
        }
    }
    public static string localGameSaveFilePath {
        get {
            return Application.persistentDataPath + "/" + FILENAME_LOCAL_GAME_SAVE;
        }
    }

    void Awake() {
        _instance = this;

        // The Play Games events are wired up here: sign-in triggers a snapshot load, and the load
        // and save results come back to the handlers below.
        GPGManager.authenticationSucceededEvent += this.OnAuthenticationSucceeded;

        // Listens to all the snapshot events
        GPGManager.loadSnapshotSucceededEvent += this.OnLoadSnapshotSucceeded;
        GPGManager.saveSnapshotSucceededEvent += this.OnSaveSnapshotSucceeded;
        GPGManager.saveSnapshotFailedEvent += this.OnSaveSnapshotFailed;
    }

    // Use this for initialization
    void Start() {
        isInitialized = true;
    }

    /// <summary>
    /// key must be the exact name of a public field on ServerGameSave or LocalGameSave. An unknown
    /// name leaves fieldInfo null, and the exception is caught and logged, returning defaultValue.
    /// Reading the instance may first load that save from disk.
    /// </summary>
    public static object GetObject(string key, object defaultValue, bool isServerGameSave) {
        try {
            var gameSaveType = isServerGameSave ? typeof(ServerGameSave) : typeof(LocalGameSave);
            System.Reflection.FieldInfo fieldInfo = gameSaveType.GetField(key);
            var gameSave = isServerGameSave ? (GameSave)ServerGameSave.instance : (GameSave)LocalGameSave.instance;
            return fieldInfo.GetValue(gameSave);
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:GetObject - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
            return defaultValue;
        }
    }
    static void SetObject(string key, object value, bool isServerGameSave, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        try {
            var gameSaveType = isServerGameSave ? typeof(ServerGameSave) : typeof(LocalGameSave);
            System.Reflection.FieldInfo fieldInfo = gameSaveType.GetField(key);
            var gameSave = isServerGameSave ? (GameSave)ServerGameSave.instance : (GameSave)LocalGameSave.instance;
            // A value of the wrong type throws here, so nothing is stored and no upload follows.
            // Only server saves request an upload, while both files reach disk only when Save
            // runs.
            fieldInfo.SetValue(gameSave, value);

            if (isServerGameSave) {
                instance.SaveOnline(syncBehaviour);
            }
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:SetObject - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
        }
    }

    public static bool GetBool(string key, bool defaultValue = false, bool isServerGameSave = true) {
        // The cast sits outside GetObject's try, so a field of another type throws
        // InvalidCastException to the caller.
        return (bool)GetObject(key, defaultValue, isServerGameSave);
    }
    public static void SetBool(string key, bool value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }

    public static int GetInt(string key, int defaultValue = 0, bool isServerGameSave = true) {
        return (int)GetObject(key, defaultValue, isServerGameSave);
    }
    public static void SetInt(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }

    public static long GetLong(string key, long defaultValue = 0, bool isServerGameSave = true) {
        return (long)GetObject(key, defaultValue, isServerGameSave);
    }
    public static void SetLong(string key, long value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }

    public static void IncrementInt(string key, int value = 1, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        // This is a read, add and write that goes through SetObject. For example, a stored 4 with
        // value 1 becomes 5 and, for a server key, requests an upload.
        SetInt(key, GetInt(key, 0, isServerGameSave) + value, isServerGameSave, syncBehaviour);
    }

    public static string GetString(string key, string defaultValue = "", bool isServerGameSave = true) {
        return (string)GetObject(key, defaultValue, isServerGameSave);
    }
    public static void SetString(string key, string value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }

    public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime), bool isServerGameSave = true) {
        return (DateTime)GetObject(key, defaultValue, isServerGameSave);
    }
    public static void SetDateTime(string key, DateTime value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }

    public static List<int> GetIntList(string key, int defaultValue = 0, int defaultSize = 0, bool isServerGameSave = true) {
        // A missing key or a null field yields a new list of defaultSize copies of defaultValue;
        // for example, (7, 3) gives [7, 7, 7]. An existing list is returned as the save's own
        // object, so changes to it change the save.
        var value = (List<int>)GetObject(key, null, isServerGameSave);
        if (value == null) {
            value = new List<int>();
            for (int i = 0; i < defaultSize; i++) {
                value.Add(defaultValue);
            }
        }
        return value;
    }
    public static void SetIntList(string key, List<int> value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }
    public static void AddIntList(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        try {
            List<int> ints = GetIntList(key, 0, 0, isServerGameSave);

            // The list never gains duplicates. When value is already present nothing is written
            // and no upload is requested.
            if (!ints.Contains(value)) {
                ints.Add(value);
                SetIntList(key, ints, isServerGameSave, syncBehaviour);
            }
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:AddIntList - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
        }
    }
    public static void RemoveIntList(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        try {
            List<int> ints = GetIntList(key, 0, 0, isServerGameSave);
            if (ints.Contains(value)) {
                // Only the first occurrence of value is removed, and the list is written back only
                // if something changed.
                ints.Remove(value);
                SetIntList(key, ints, isServerGameSave, syncBehaviour);
            }
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:RemoveIntList - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
        }
    }

    public static Dictionary<int, int> GetIntDictionary(string key, int defaultValue = 0, int defaultSize = 0, bool isServerGameSave = true) {
        var value = (Dictionary<int, int>)GetObject(key, null, isServerGameSave);
        if (value == null) {
            value = new Dictionary<int, int>();
            // Default keys start at 1; for example, defaultSize 3 with defaultValue 0 gives {1:0,
            // 2:0, 3:0}.
            for (int i = 1; i <= defaultSize; i++) {
                value.Add(i, defaultValue);
            }
        }
        return value;
    }
    public static void SetIntDictionary(string key, Dictionary<int, int> value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        SetObject(key, value, isServerGameSave, syncBehaviour);
    }
    public static void AddIntDictionary(string key, int dictKey, int dictValue, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        try {
            Dictionary<int, int> intDic = GetIntDictionary(key, 0, 0, isServerGameSave);

            // This is an add-or-overwrite. The dictionary is always written back, so a server key
            // requests an upload even when the value is unchanged.
            if (intDic.ContainsKey(dictKey)) {
                intDic[dictKey] = dictValue;
            } else {
                intDic.Add(dictKey, dictValue);
            }
            SetIntDictionary(key, intDic, isServerGameSave, syncBehaviour);
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:AddIntDictionary - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
        }
    }
    public static void RemoveIntDictionary(string key, int dictKey, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
        try {
            Dictionary<int, int> intDic = GetIntDictionary(key, 0, 0, isServerGameSave);
            // A missing dictKey leaves the dictionary unwritten and requests no upload.
            if (intDic.ContainsKey(dictKey)) {
                intDic.Remove(dictKey);
                SetIntDictionary(key, intDic, isServerGameSave, syncBehaviour);
            }
        } catch (Exception e) {
            Debug.LogWarning(string.Format("GameSaveManager:RemoveIntDictionary - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
        }
    }

    /// <summary>
    /// A missing file or an existing empty file both produce a fresh save object, and otherwise the
    /// file is deserialized. The result is assigned through the save's static setter, then Validate
    /// runs on it.
    /// </summary>
    public static void Load(bool isServerGameSave = true) {
        bool isExistedFile = false;
        var filePath = isServerGameSave ? serverGameSaveFilePath : localGameSaveFilePath;
        isExistedFile = File.Exists(filePath);

        if (isExistedFile) {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(filePath, FileMode.OpenOrCreate)) {
                if (isServerGameSave) {
                    if (file.Length == 0) {
                        ServerGameSave.instance = new ServerGameSave();
                    } else {
                        ServerGameSave.instance = (ServerGameSave)bf.Deserialize(file);
                    }
                    Debug.Log("GameSaveManager:Load - ServerGameSave=" + ServerGameSave.instance);
                } else {
                    if (file.Length == 0) {
                        LocalGameSave.instance = new LocalGameSave();
                    } else {
                        LocalGameSave.instance = (LocalGameSave)bf.Deserialize(file);
                    }
                    Debug.Log("GameSaveManager:Load - LocalGameSave=" + LocalGameSave.instance);
                }
            }
        } else {
            Debug.Log(string.Format("GameSaveManager:Load({0}) - Create new", isServerGameSave));
            if (isServerGameSave) {
                ServerGameSave.instance = new ServerGameSave();
            } else {
                LocalGameSave.instance = new LocalGameSave();
            }
        }

        if (isServerGameSave) {
            ServerGameSave.instance.Validate();
        } else {
            LocalGameSave.instance.Validate();
        }
    }
    /// <summary>
    /// Writes both files, server first. Touching either instance here may load it from disk first.
    /// </summary>
    public static void Save() {
        if (instance._debugMode) {
            Debug.Log(string.Format("GameSaveManager:Save - server={0}, local={1}", ServerGameSave.instance, LocalGameSave.instance));
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file;

        using (file = File.Open(serverGameSaveFilePath, FileMode.OpenOrCreate)) {
            bf.Serialize(file, ServerGameSave.instance);
        }

        using (file = File.Open(localGameSaveFilePath, FileMode.OpenOrCreate)) {
            bf.Serialize(file, LocalGameSave.instance);
        }
    }

    //
    // Handlers
    //
    private void OnAuthenticationSucceeded(string param) {
        if (instance._debugMode) {
            Debug.Log("GameSaveManager:OnAuthenticationSucceeded()");
        }
        // The snapshot name "GameSave" is the same one DoSaveOnline writes, so sign-in always
        // pulls the latest upload.
        PlayGameServices.loadSnapshot("GameSave");
    }
    void OnLoadSnapshotSucceeded(GPGSnapshot snapshot) {
        if (instance._debugMode) {
            Debug.Log("GameSaveManager:OnLoadSnapshotSucceeded()");
        }
        // The events fire only when Merge returns true, which happens when the snapshot bytes
        // deserialize to a ServerGameSave.
        var isNewInstall = GameManager.freshInstall;
        if (ServerGameSave.instance.Merge(snapshot.snapshotData)) {
            if (onDownloadedServerGameSaveEvent != null) {
                onDownloadedServerGameSaveEvent();
            }
            if (isNewInstall && onDownloadedServerGameSaveOnNewInstallEvent != null) {
                onDownloadedServerGameSaveOnNewInstallEvent();
            }
        }
    }
    void DoSaveOnline() {
        // Uploads the whole server save as bytes from ToBytes, labelled with the current local
        // time in yyMMdd-HHmmss form.
        PlayGameServices.saveSnapshot("GameSave", true, ServerGameSave.instance.ToBytes(), LocalizeHelper.Localize("Game save on {0}", DateTime.Now.ToString("yyMMdd-HHmmss")), GPGSnapshotConflictPolicy.MOST_RECENTLY_MODIFIED);
    }
    void OnSaveSnapshotSucceeded() {
        if (_debugMode) {
            Debug.Log("OnSaveSnapshotSucceeded");
        }
    }
    void OnSaveSnapshotFailed(string error) {
        if (_debugMode) {
            Debug.Log("OnSaveSnapshotFailed: " + error);
        }
    }

    IEnumerator WaitAndSaveOnlineCoroutine(int waitSeconds, SyncBehaviour syncBehaviour) {
        yield return new WaitForSeconds(waitSeconds);

        SaveOnline(syncBehaviour);
    }
    /// <summary>
    /// SyncBehaviour.None and a signed-out player both return without uploading or queuing
    /// anything.
    /// </summary>
    void SaveOnline(SyncBehaviour syncBehaviour) {
        if (syncBehaviour == SyncBehaviour.None) {
            return;
        }
        if (!PlayGameServices.isSignedIn()) {
            return;
        }

        if (_debugMode) {
            Debug.Log(string.Format("GameSaveManager:SaveOnline - GameSave.instance={0}, bytes.Length={1}", ServerGameSave.instance, ServerGameSave.instance.ToBytes().Length));
        }

        // Any pending delayed upload is cancelled first, so only the newest request survives.
        if (waitAndSaveOnlineCoroutine != null) {
            instance.StopCoroutine(waitAndSaveOnlineCoroutine);
        }

        // For example, with the last upload at 100s and a request at 112s, the upload waits
        // CeilToInt(18) = 18 seconds and reruns at 130s. The gap is then 30, so it uploads. Other
        // behaviours skip this wait.
        if (syncBehaviour == SyncBehaviour.AutoSync && (Time.unscaledTime - lastSaveOnlineTime) < 30) {
            Debug.Log("GameSaveManager:SaveOnline - Sync already run in last 30 seconds, wait for it a bit now");
            waitAndSaveOnlineCoroutine = instance.WaitAndSaveOnlineCoroutine(Mathf.CeilToInt(30 - (Time.unscaledTime - lastSaveOnlineTime)), syncBehaviour);
            StartCoroutine(waitAndSaveOnlineCoroutine);
        } else {
            DoSaveOnline();
            // Every immediate upload restarts the 30-second window, including uploads that are not
            // AutoSync.
            lastSaveOnlineTime = Time.unscaledTime;
        }
    }

    void OnApplicationPause(bool isPaused) {
        if (isPaused) {
            // Saving when the app is paused writes the files before the app is backgrounded.
            Save();
        }
    }

    void OnApplicationQuit() {
        Save();
    }
}
