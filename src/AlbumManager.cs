/*
 * Keeps a static list of album screenshots read from PNG files in the persistent data folder and
 * reports changes through static events for UI listeners. Load rebuilds the list from disk on the
 * scene instance and then raises OnSetAlbum. AddToAlbum appends single items, and the Delete
 * methods remove files, list entries or both. SetSelectedSlot stores the slot that
 * DeleteSelectedSlot later reads and shares its file path with ShareManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AlbumManager : MonoBehaviour {
    #region Events and Delegates
        public delegate void SetAlbumItemsDelegate(List<AlbumItem> items);
        public static event SetAlbumItemsDelegate OnSetAlbum;
        public static event SetAlbumItemsDelegate OnSetDiagnosisAlbum;

        public delegate void SetTextureDelegate(AlbumItem item);
        public static event SetTextureDelegate OnAddToAlbum;

        public static event SetTextureDelegate OnSelectedTexture;

        public static event SetTextureDelegate OnDeleteAlbumItem;

        public delegate void ToggleDelegate(bool show = true);
        public static event ToggleDelegate OnToggleAlbum;

        public delegate void DestroySlotDelegate(AlbumItemSlot slotItem);
        public static event DestroySlotDelegate OnDestroySlot;

        public delegate void ScrollAlbumDelegate(ScrollDirection scrollDir);
        public static event ScrollAlbumDelegate OnScrollAlbum;
    #endregion

    [SerializeField]
    private bool _debugMode;

    /// <summary>
    /// Stays null until SetSelectedSlot runs, and while it is null DeleteSelectedSlot does nothing.
    /// </summary>
    private static AlbumItemSlot _selectedSlot;
    private static List<AlbumItem> _albumItems = new List<AlbumItem>();
    private const string PREF_ALBUM = "AlbumFiles";
    private static AlbumManager _instance;

    public static int albumItemCount {
        get {
            return _albumItems.Count;
        }
    }

    public static Texture2D GetAlbumItemImageByIndex(int i) {
        // Returns null when the list is empty or i is past the end; with 3 items, index 3 gives
        // null.
        if(albumItemCount <= 0 || i >= albumItemCount)
            return null;
        return _albumItems[i].texture;
    }

    #region Public Functions

    /// <summary>
    /// Adds to album.
    /// </summary>
    /// <param name="filePath">File path.</param>
    public static void AddToAlbum(string filePath) {
        // The PNG is read from disk now and tagged with the current PetData.petNumber before
        // listeners hear of it.
        AlbumItem newItem = new AlbumItem(filePath, FileHelper.LoadPNG(filePath), PetData.petNumber);
        _albumItems.Add(newItem);
        if(OnAddToAlbum != null) {
            OnAddToAlbum(newItem);
        }
    }

    public static void ToggleAlbum(bool show = true) {
        if(OnToggleAlbum != null) {
            OnToggleAlbum(show);
        }
    }

    public static void SetSelectedSlot(AlbumItemSlot albumSlot) {
        if(OnSelectedTexture != null) {
            // Listeners run before _selectedSlot changes, so during the callback it still holds
            // the previous slot.
            OnSelectedTexture(albumSlot.albumItem);
        }

        _selectedSlot = albumSlot;
        ShareManager.selectedImageFilePath = _selectedSlot.albumItem.filePath;
    }

    public static void ScrollAlbum(ScrollDirection scrollDir) {
        if(OnScrollAlbum != null) {
            OnScrollAlbum(scrollDir);
        }
    }

    #endregion

    public static void Load() {
        // Coroutines need a MonoBehaviour, so this static call runs through the scene instance;
        // without one nothing loads.
        if(instance == null) {
            return;
        }
        instance.StartCoroutine(instance.LoadTextures());
    }

    private IEnumerator LoadTextures() {
        
        _albumItems.Clear();

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
        FileInfo[] info = dir.GetFiles("*.*");

        for(int i = 0; i < info.Length; i++) {

            string filePath = Path.Combine(Application.persistentDataPath, info[i].ToString());

            // The test is on the whole path, so any path containing .png is taken.
            if(!filePath.Contains(".png")) {
                continue;
            }

            Texture2D textTmp = FileHelper.LoadPNG(filePath);
            string[] rawData = DatabaseHelper.GetStringArrayBy(textTmp.name, "I");
            // Pet number is 1 unless DatabaseHelper yields at least two parts from the texture
            // name, in which case the first part is read as an int.
            int petNum = 1;
            if(rawData.Length >= 2) {
                petNum = DatabaseHelper.GetInt(rawData[0]);
            }
            AlbumItem albumItem = new AlbumItem(filePath, textTmp, petNum);
            _albumItems.Add(albumItem);
        }
        // Every file loads within one frame; listeners get the full list only after the end of
        // that frame.
        yield return new WaitForEndOfFrame();
        if(OnSetAlbum != null) {
            OnSetAlbum(_albumItems);
        }
    }

    public static void MutationSreenShotCheck() {
        int mutationCount = MutationManager.appliedMutationCount;

        // Counts 0 to 9 each take a shot; 12 takes one as a multiple of 3 and 13 does not; 45
        // takes one as a multiple of 5; 85 and above never take one.
        if(mutationCount >= 85) {
            return;
        }

        if(mutationCount >= 0 && mutationCount < 10) {
            ShareManager.QuickScreenshot();
        } else if((mutationCount >= 10 && mutationCount < 39) && (mutationCount % 3 == 0)) {
            ShareManager.QuickScreenshot();
        } else if(mutationCount > 39 && mutationCount % 5 == 0) {
            ShareManager.QuickScreenshot();
        }
    }

    public static void DeleteDeathAlbumItems() {
        // Going backwards keeps the indices not yet visited valid while items are removed.
        for(int i = _albumItems.Count - 1; i >= 0; i--) {
            AlbumItem item = _albumItems[i];
            // Any item whose path contains death is deleted from disk and list, and listeners hear
            // of each one.
            if(item.filePath.Contains("death")) {
                FileHelper.DeleteFile(item.filePath);
                _albumItems.Remove(item);
                if(OnDeleteAlbumItem != null) {
                    OnDeleteAlbumItem(item);
                }
            }
        }
    }

    public static void DeleteEntireAlbum() {
        // Empties files and list without raising any event.
        for(int i = _albumItems.Count - 1; i >= 0; i--) {
            AlbumItem item = _albumItems[i];
            FileHelper.DeleteFile(item.filePath);
            _albumItems.Remove(item);
        }
    }

    public static void DeleteSelectedSlot() {
        if(_selectedSlot == null)
            return;

        // Only the file is deleted here; the list entry stays, and the album is then shown through
        // ToggleAlbum's default of true.
        FileHelper.DeleteFile(_selectedSlot.albumItem.filePath);
        if(OnDestroySlot != null)
            OnDestroySlot(_selectedSlot);

        ToggleAlbum();
    }

    public static void DeleteItem(AlbumItem item) {
        _albumItems.Remove(item);
    }

    #region private functions

    private static List<AlbumItem> GetAlbumByPetNumber(int petNumber = 1) {
        List<AlbumItem> itemsFound = new List<AlbumItem>();
        for(int i = 0; i < _albumItems.Count; i++) {
            AlbumItem tmpItem = _albumItems[i];
            if(tmpItem.petNumber == petNumber) {
                itemsFound.Add(tmpItem);
            }
        }
        return itemsFound;
    }

    #endregion

    public static AlbumManager instance {
        get {
            // Looked up once and cached; stays null while no AlbumManager exists, which Load
            // checks for.
            if(_instance == null) {
                _instance = FindObjectOfType<AlbumManager>();
            }
            return _instance;
        }
    }
}

/// <summary>
/// filePath and petNumber can be set only inside AlbumItem, and texture also by subclasses; the
/// parameterless constructor leaves them null and 0.
/// </summary>
public class AlbumItem {
    public string filePath {
        get;
        private set;
    }
    public Texture2D texture {
        get;
        protected set;
    }
    public int petNumber {
        get;
        private set;
    }

    public AlbumItem() {
    }

    public AlbumItem(string fpath, Texture2D txture, int pNumber = 1) {
        filePath = fpath;
        texture = txture;
        petNumber = pNumber;
    }

    public override string ToString() {
        return string.Format("[AlbumItem: filePath={0}, texture={1}, petNumber={2}]", filePath, texture, petNumber);
    }
}
