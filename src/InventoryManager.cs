using UnityEngine;
public class InventoryManager
{
    // number of total inventory slots, expected
    private const int MAX_SLOT = 9;
    // the identifier key for storing the number of inventory
    // that user currently unlocked
    private const string PREF_AVAILABLE_SLOT = "AVAILABLE_SLOT";

    // it's set to true if the number of available 
    // inventory slot exceeding the expected MAX_SLOT
    private static bool infiniteSlot;

    // number of inventory the player currently unlocked
    private static int availableSlots = 2;

    static InventoryManager()
    {
        ReadLocalData();
    }

    private static void ReadLocalData()
    {
        // A stored count above MAX_SLOT means infinite slots were obtained, since
        // ObtainInfiniteSlot adds 10.
        availableSlots = PlayerPrefs.GetInt(PREF_AVAILABLE_SLOT, 2);
        if (availableSlots > MAX_SLOT) { infiniteSlot = true; }
    }

    public static void UnlockSlots(int i)
    {
        // Saved immediately; the value is not capped here.
        availableSlots += i;
        PlayerPrefs.SetInt(PREF_AVAILABLE_SLOT, availableSlots);
    }

    public static int GetAvailableSlot()
    {
        // 2 available slot can be unlocked by default
        return availableSlots > MAX_SLOT ? MAX_SLOT : availableSlots;
    }

    public static int GetLockedSlots()
    {
        return infiniteSlot ? 0 : (MAX_SLOT - availableSlots);
    }

    public static void ObtainInfiniteSlot()
    {
        UnlockSlots(10);
        infiniteSlot = true;
    }
}
