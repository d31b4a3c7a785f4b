using UnityEngine;
using System.Collections;
using Prime31;
using System.IO;

public class ShareManager : MonoBehaviour {
    const string SHARE_TITLE = "Brian - Pet Evolution";
    const string SHARE_HASH_TAGS = "#BrianGame";
    const string SHARE_LINK = "http://www.calririo.com/brian/dl";

    static readonly string[] SHARE_CONTENT = new string[] { "Check out my Brian!", "How cute is my Brian :D", "My sweet memory with Brian~" };

    static string _shareTag;

    static ShareManager _instance;

    public static string deathScreenshotFullPath {
        get {
            return Path.Combine(Application.persistentDataPath, string.Format("{0}I{1}.png", PetData.petNumber, "death_" + AlbumManager.albumItemCount));
        }
    }

    public static string selfieScreenshotFullPath {
        get {
            return Path.Combine(Application.persistentDataPath, string.Format("{0}I{1}.png", PetData.petNumber, AlbumManager.albumItemCount));
        }
    }

    static string shareContent {
        get { return LocalizeHelper.Localize(SHARE_CONTENT[Random.Range(0, SHARE_CONTENT.Length)]); }
    }

    public static ShareManager instance {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("ShareManager");
                _instance = go.AddComponent<ShareManager>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    public static event UnityEngine.Events.UnityAction<bool> onToggleShareEvent;

    public static void ToggleShare(bool isShown = true) {
        if (onToggleShareEvent != null)
            onToggleShareEvent(isShown);

        if (!isShown) {
            MyPet.ai.TogglePausePet(false);
        }
    }

    public static event UnityEngine.Events.UnityAction<string> onQuickShareEvent;
    public static void QuickScreenshot(bool quickShare = false, float delay = 0) {
        if (delay <= 0) {
            instance.StartCoroutine(instance.TakeScreenshotCoroutine(false, false, quickShare));
        } else {
            instance.StartCoroutine(instance.DelayScreenshot(delay, quickShare));
        }
    }

    IEnumerator DelayScreenshot(float delay = 0.25f, bool quickShare = false) {
        yield return new WaitForSeconds(delay);
        instance.StartCoroutine(instance.TakeScreenshotCoroutine(false, false, quickShare));
    }

    public static string selectedImageFilePath;
    public static void TakeScreenshot(bool isFullScreenshot = true, bool isDead = true, bool quickShare = false, DiagnosisType diagnosis = DiagnosisType.None) {
        if (!isDead)
            GameplayUIManager.DoLevelUp();

        string diagnosisTag = null;
        string descriptionTag = null;
        switch (diagnosis) {
            case DiagnosisType.NoEnergy:
                diagnosisTag = "#paythebills";
                break;

            case DiagnosisType.Starvation:
                diagnosisTag = "#ForgotToFeedMyPet";
                break;

            case DiagnosisType.Boredom:
                diagnosisTag = "#BoredToDeath";
                break;

            case DiagnosisType.Filthy:
                diagnosisTag = "#ForgotToBatheMyPet";
                break;

            case DiagnosisType.Insomnia:
                diagnosisTag = "#insomnia";
                break;

            case DiagnosisType.SleepDeprivation:
                diagnosisTag = "#PutYourPetToSleep";
                break;

            case DiagnosisType.Hypersomnia:
                diagnosisTag = "#hypersomnia";
                break;

            case DiagnosisType.Nyctophobia:
                diagnosisTag = "#MyPetIsAfraidOfTheDark";
                break;

            case DiagnosisType.Overpoke:
                diagnosisTag = "#poke";
                break;

            case DiagnosisType.Bloated:
                diagnosisTag = "#bloated";
                break;

            case DiagnosisType.ImbalanceDiet:
                diagnosisTag = "#ImbalanceDiet";
                break;

            case DiagnosisType.SoakedToDeath:
                diagnosisTag = "#SoakedBrian";
                break;

            case DiagnosisType.WallCollision:
                diagnosisTag = "#SuckerPunched!";
                break;

            case DiagnosisType.Concussion:
                diagnosisTag = "#SensitiveBrian";
                break;

            case DiagnosisType.VitaminDeficiency:
                diagnosisTag = "#SickBrian";
                break;

            case DiagnosisType.ExperimentalDrug:
                diagnosisTag = "Experimental Drug";
                descriptionTag = "Experimental Syringe has a chance of killing Brian.";
                break;

            default:
                break;
        }

        if (diagnosis == DiagnosisType.None) {
            _shareTag = SHARE_HASH_TAGS;
        } else {
            _shareTag = "\ncalririo.com/brian/get\n#BrianGame";
        }

        instance.StartCoroutine(instance.TakeScreenshotCoroutine(isFullScreenshot, isDead, quickShare, diagnosisTag, descriptionTag));
    }

    IEnumerator TakeScreenshotCoroutine(bool isFullScreenshot, bool isDead = true, bool quickShare = false, string diagnosisTag = null, string descriptionTag = null) {
        selectedImageFilePath = deathScreenshotFullPath;
        if (!isDead)
            selectedImageFilePath = selfieScreenshotFullPath;

        if (isFullScreenshot) {
            TakeFullScreenshot();
        } else {
            ScreenshotCamera.TakeScreenshot(selectedImageFilePath, diagnosisTag, descriptionTag);
        }

        UIShareBoard.SetToShowWhenActive();

        while (!File.Exists(selectedImageFilePath))
            yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(0.1f);

        if (!isFullScreenshot) {
            ScreenshotCamera.Toggle(false);
        }

        if (quickShare && onQuickShareEvent != null) {
            onQuickShareEvent(selectedImageFilePath);
        } else {
            AlbumManager.AddToAlbum(selectedImageFilePath);
        }
    }

    void TakeFullScreenshot() {
        Application.CaptureScreenshot(selectedImageFilePath);
    }

    public static void Show() {
        if (!File.Exists(selectedImageFilePath))
            return;
#if UNITY_ANDROID && !UNITY_EDITOR
        EtceteraAndroid.shareWithNativeShareIntent( shareContent + "\n#BrianGame\n" + SHARE_LINK, LocalizeHelper.Localize( SHARE_TITLE ), shareContent, selectedImageFilePath);
#endif
    }
}
