/*
 * Switches the trap objects set in the inspector on one at a time, or all off. A lazy static
 * accessor finds the single scene instance on first use.
 */
using UnityEngine;

public class TrapSystem : MonoBehaviour {

  //Make Instance for easy acces
  static private TrapSystem _instance;
  static public TrapSystem instance
  {
    get
    {
      if(_instance == null)
        _instance = FindObjectOfType(typeof(TrapSystem)) as TrapSystem;
      return _instance;
    }
  }

  [SerializeField] private GameObject[] difficultyItems;


  public void EnableItem(int i)
  {
    Debug.Log("ENabling "+i);
    // Indexes at or past the array length are ignored, and no status message is shown for them.
    if(difficultyItems.Length > 0 && i< difficultyItems.Length)
    {
      Debug.Log("ENabling ---  "+i);
      difficultyItems[i].SetActive(true);
      GameplayUIManager.UpdateStatus("NEW TRAP INSTALLED!");
    }
  }

  public void DisableAllItems()
  {
    int l = difficultyItems.Length;

    for (int i = 0; i < l; i++)
    {
      difficultyItems[i].SetActive(false);
    }
  }
}
