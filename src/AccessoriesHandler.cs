/*
 * Equips mouth and eye accessory prefabs onto two holder transforms and stores their names in
 * PlayerPrefs so Load can rebuild them later. AddAccessory and Load both go through
 * GenerateAccessory, which instantiates a prefab from Resources, then through EquipAccessory,
 * which parents it by its name. The static methods reach the scene object through the lazily found
 * instance.
 */
using UnityEngine;

public class AccessoriesHandler : MonoBehaviour
{
    //CONSTANTS
    private const string MOUTH_ACCESSORY = "MouthAccessory";
    private const string EYE_ACCESSORY = "EyeAccessory";
    private const string ACCESSORY_FOLDER_PATH = "Prefabs/Accessories/";

    [SerializeField]
    private Transform _mouthHolderTF;
    [SerializeField]
    private Transform _eyeHolderTF;


    private static AccessoriesHandler _instance;
    /// <summary>
    /// The scene is searched only while the cached reference is null, so the first access after the
    /// object is destroyed searches again.
    /// </summary>
    public static AccessoriesHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AccessoriesHandler>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The parent of each holder must carry a Rigidbody.
    /// </summary>
    public static void ToggleAccessoriesToKinematic(bool isKinematic = true)
    {
        instance._eyeHolderTF.parent.GetComponent<Rigidbody>().isKinematic = isKinematic;
        instance._mouthHolderTF.parent.GetComponent<Rigidbody>().isKinematic = isKinematic;
    }

    public static void Load()
    {
        if (PlayerPrefs.HasKey(MOUTH_ACCESSORY)) EquipAccessory(instance.GenerateAccessory(PlayerPrefs.GetString(MOUTH_ACCESSORY)));
        if (PlayerPrefs.HasKey(EYE_ACCESSORY)) EquipAccessory(instance.GenerateAccessory(PlayerPrefs.GetString(EYE_ACCESSORY)));
    }

    public static void AddAccessory(string itemName)
    {
        // Each slot is filled only once, because a stored key blocks a second equip, and the name
        // is saved only after equipping.
        if (itemName == "Cigar")
        {
            if (PlayerPrefs.HasKey(MOUTH_ACCESSORY)) return;
            EquipAccessory(instance.GenerateAccessory(itemName));
            PlayerPrefs.SetString(MOUTH_ACCESSORY, itemName);
        }
        else if (itemName == "Glasses")
        {
            if (PlayerPrefs.HasKey(EYE_ACCESSORY)) return;
            EquipAccessory(instance.GenerateAccessory(itemName));
            PlayerPrefs.SetString(EYE_ACCESSORY, itemName);
        }
    }

    #region private

    private GameObject GenerateAccessory(string itemName)
    {
        var g = (GameObject)Instantiate(Resources.Load(ACCESSORY_FOLDER_PATH + itemName));
        // The name is set to the item name so that the name check in EquipAccessory matches it.
        if (g != null) g.name = itemName;

        return g;
    }

    private static void EquipAccessory(GameObject itemGO)
    {
        if (itemGO == null) return;

        Transform t = itemGO.transform;

        if (t.name.Contains("Cigar"))
        {
            t.SetParent(instance._mouthHolderTF);
        }

        else if (t.name.Contains("Glasses"))
        {
            t.SetParent(instance._eyeHolderTF);
        }

        t.localPosition = Vector3.zero;
    }
    #endregion
}
