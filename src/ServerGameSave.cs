/*
 * Holds save data that is synced to the cloud. It serializes itself to bytes for upload and merges
 * downloaded bytes into the current instance. Downloaded bytes are deserialized through a binder
 * that admits only the save's own types. Merge keeps the larger counts and distance, unions
 * finished tutorials, and takes downloaded syringes only in narrow cases. Fields that Merge does
 * not touch keep their local values.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/**
 * NOT: MUST synchronize to server
 **/
[Serializable()]
public class ServerGameSave : GameSave {
    private static ServerGameSave _instance;

    public bool freshInstall = true;
    public Dictionary<int, int> ownedSyringes = new Dictionary<int, int>();
    public int numUnlockedSlots = 8;
    public int numAllowableResets = 10;
    public bool isUnlimited = false;
    public bool hasSpecial = false;
    public bool removedAd = false;
    public List<int> finishedTutorials = new List<int>();
    public long lifeTimeDistance = 0L;

    public ServerGameSave() : base() {
    }

    public bool Merge(ServerGameSave serverGameSave) {
        if (serverGameSave == null) {
            return false;
        }
        Debug.Log(string.Format("GameSave:Merge - local={0}, server={1}", this, serverGameSave));

        // freshInstall stays true only if both the local and the downloaded saves are fresh.
        freshInstall = freshInstall && serverGameSave.freshInstall;

        // Downloaded syringes replace local ones on a fresh install, or when local holds exactly
        // {1: 20} and the download has at least one entry. In any other case local syringes are
        // kept unchanged.
        if (freshInstall || ((ownedSyringes.Count == 1 && ownedSyringes.ContainsKey(1) && ownedSyringes[1] == 20) && serverGameSave.ownedSyringes.Count > 0)) {
            ownedSyringes = serverGameSave.ownedSyringes;
        }

        numUnlockedSlots = Mathf.Max(numUnlockedSlots, serverGameSave.numUnlockedSlots);
        numAllowableResets = Mathf.Max(numAllowableResets, serverGameSave.numAllowableResets);

        // This forms the union of both tutorial lists without repeats; for example, local [1, 2]
        // and server [2, 3] give [1, 2, 3].
        finishedTutorials.AddRange(serverGameSave.finishedTutorials);
        finishedTutorials = DistinctList(finishedTutorials);

        lifeTimeDistance = lifeTimeDistance > serverGameSave.lifeTimeDistance ? lifeTimeDistance : serverGameSave.lifeTimeDistance;

        // The result is true whenever a non-null save was given, whether or not any field changed.
        return true;
    }

    public override void Validate() {
    }

    public static ServerGameSave instance {
        get {
            if (_instance == null) {
                // Load assigns _instance through the setter, so this getter returns the loaded or
                // newly created save.
                GameSaveManager.Load();
            }
            return _instance;
        }
        set {
            _instance = value;
        }
    }

    static List<int> DistinctList(List<int> list) {
        return list.Distinct().ToList<int>();
    }

    /// <summary>
    /// Adds keys that mainDict lacks, then keeps the larger value per key, changing and returning
    /// mainDict itself. For example, {1:3} merged with {1:5, 2:1} gives {1:5, 2:1}.
    /// </summary>
    static Dictionary<int, int> MergeDictionary(Dictionary<int, int> mainDict, Dictionary<int, int> dict) {
        foreach (var key in dict.Keys) {
            if (!mainDict.ContainsKey(key)) {
                mainDict.Add(key, dict[key]);
            }
        }
        foreach (var key in dict.Keys) {
            if (mainDict.ContainsKey(key)) {
                var v1 = mainDict[key];
                var v2 = dict[key];
                mainDict[key] = Mathf.Max(v1, v2);
            }
        }
        return mainDict;
    }

    //
    // Convert from/to bytes
    //
    public bool Merge(byte[] bytes) {
        // Any failure yields false, so OnLoadSnapshotSucceeded raises no download events.
        try {
            return Merge(FromBytes(bytes));
        } catch (Exception ex) {
            Debug.LogWarning("ServerGameSave:Merge - " + ex);
            return false;
        }
    }

    public static ServerGameSave FromBytes(byte[] bytes) {
        // Null or empty bytes give null, which Merge turns into false.
        if (bytes == null || bytes.Length == 0) {
            Debug.LogWarning("SavedGameData:FromBytes - Serialization of zero sized array");
            return null;
        }

        using (var memoryStream = new MemoryStream(bytes)) {
            try {
                var binary = new BinaryFormatter();
                // The binder is set before Deserialize, so every type named in the stream is
                // checked against the allowed list.
                binary.Binder = new SaveBinder();
                return (ServerGameSave)binary.Deserialize(memoryStream);
            } catch (Exception ex) {
                Debug.LogError("SavedGameData:FromBytes - Error when reading stream: " + ex.Message);
            }
        }

        return null;
    }

    // Bytes from the server or cloud storage may only hold the save's own types.
    sealed class SaveBinder : SerializationBinder {
        /// <summary>
        /// Dictionary&lt;int, int&gt; serializes its comparer and its entries as KeyValuePair
        /// items, so those types must be admitted as well.
        /// </summary>
        static readonly Type[] allowedTypes = { typeof(ServerGameSave), typeof(List<int>), typeof(Dictionary<int, int>), typeof(KeyValuePair<int, int>), EqualityComparer<int>.Default.GetType() };

        public override Type BindToType(string assemblyName, string typeName) {
            // A type that cannot be resolved comes back as null and is rejected too. FromBytes
            // catches the exception, logs it and returns null.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(allowedTypes, type) < 0) {
                throw new SerializationException("Not a save type: " + typeName);
            }
            return type;
        }
    }

    /// <summary>
    /// Serializes without a binder. DoSaveOnline uploads the result, and the debug log in
    /// SaveOnline reports its length.
    /// </summary>
    public byte[] ToBytes() {
        BinaryFormatter binary = new BinaryFormatter();
        using (MemoryStream memoryStream = new MemoryStream()) {
            binary.Serialize(memoryStream, this);
            return memoryStream.ToArray();
        }
    }
}
