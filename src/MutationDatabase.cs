/*
 * Reads a CSV of mutation definitions from Resources into a static table of MutationItem rows,
 * then answers lookups over that table by id, name, type, species and rarity. Load must run before
 * any query. Every getter reads the shared static list and path dictionary that Load clears and
 * refills, so before Load they find nothing. Prefab paths are built during loading from each
 * item's type and name, and items whose type has no folder stay queryable but get no path. The
 * query methods never add or remove table entries. Syringe and random picks choose from freshly
 * built candidate lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationDatabase : MonoBehaviour
{

    /// <summary>
    /// Cache behind the instance property, filled on first access.
    /// </summary>
    private static MutationDatabase _instance;

    /// <summary>
    /// Every row Load parses, in file order, including items that got no prefab path. The lookups
    /// scan it linearly and return the first match.
    /// </summary>
    private static List<MutationItem> _mutationItems = new List<MutationItem>();

    // This dictionary as a reference for the prefab's path by ID
    private static Dictionary<int, string> _prefabPaths = new Dictionary<int, string>();

    /// <summary>
    /// Clears both tables first, so a second call rebuilds them instead of appending duplicates.
    /// Duplicates would make Dictionary.Add throw on a repeated id.
    /// </summary>
    public static void Load ()
    {

        // Clear lists
        _mutationItems.Clear();
        _prefabPaths.Clear();

        TextAsset file = Resources.Load("Databases/MutationDatabase") as TextAsset;
        string[] rows = CSVHelper.SplitCsvToRows (file);

        // Starts at 1 and stops before the last element, so neither the first row nor the final
        // row of the split text is parsed as an item.
        for (int i = 1; i < rows.Length - 1; i++) 
		{
			MutationItem item = new MutationItem(rows[i]);
			_mutationItems.Add(item);

            // Add the item's prefab path
            string prefabPath = "Prefabs/BodyParts/";
            // Example: a Wing item named Bat maps to Prefabs/BodyParts/Wings/Bat. The folder names
            // are fixed here, so a MutationType without a case gets no path.
            switch (item.mutationType)
            {
                case MutationType.Wing:
                    prefabPath += "Wings/";
                    break;
                case MutationType.Leg:
                    prefabPath += "Legs/";
                    break;
                case MutationType.Head:
                    prefabPath += "Head/";
                    break;
                case MutationType.Limb:
                    prefabPath += "Limbs/";
                    break;
                default:
                    Debug.Log(item.mutationName + " => doesn't have a type yet");
                    // continue skips only the path entry. The item was already added to
                    // _mutationItems above, so every other lookup still finds it.
                    continue;
            }
            // Dictionary.Add throws if two typed rows share an id, which stops the rest of the
            // load.
            _prefabPaths.Add(item.id, prefabPath + item.mutationName);   
		}
    }

    // This method will get the Mutation location for each time it is loaded
    public static string GetPrefabPathByID(int id)
    {
        // Returns null for an unknown id and for an item whose type had no folder, so callers must
        // check before loading a prefab.
        if (!_prefabPaths.ContainsKey(id))
        {
            Debug.Log(string.Format("MutationDatabase.GetPrefabPathByID ID:{0} was not found.", id));
            return null;
        }

        return _prefabPaths[id];
    }

    public static MutationItem GetMutationByName(string mutationName)
    {
        foreach (MutationItem item in _mutationItems)
        {
            if(item.mutationName == mutationName)
            {     
                return item;
            }
        }
        return null;
    }

    public static MutationType GetMutationTypeByName(string mutationName)
    {
        foreach (MutationItem item in _mutationItems)
        {
            if(item.mutationName == mutationName)
            {     
                return item.mutationType;
            }
        }
        // Any is also the fallback for an unknown name, so it cannot be told apart from an item
        // whose type really is Any.
        return MutationType.Any;
    }
    
    public static MutationItem GetItemById(int id)
    {
        foreach (MutationItem item in _mutationItems)
        {
            if(item.id == id)
            {     
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Filters by rarity first, then by type, into a new list. An empty list means no item matches
    /// both.
    /// </summary>
    public static List<MutationItem> GetMutationsByTypeWithRarity(MutationType mutationType, Rarity rarity)
    {
        List<MutationItem> rarityList = GetAllMutationByRarity(rarity);
        List<MutationItem> newMutations = new List<MutationItem>();
        for (int i = 0; i < rarityList.Count; i++)
        {
            MutationItem item = rarityList[i];
            if(item.mutationType == mutationType)
            {
                newMutations.Add(item);
            }
        }

        return newMutations;
    }

    /// <summary>
    /// Picks the mutation a syringe grants. It uses a fixed item when mutationID is zero or more.
    /// Otherwise it chooses uniformly at random among items matching the syringe's type and
    /// species, where Any turns that filter off.
    /// </summary>
    public static MutationItem GetMutationBySyringe(Syringe syringe)
    {
        MutationItem item = null;
        if(syringe.mutationID > -1)
        { 
            // GetItemById returns null for an unknown id, and the Copy call below then throws.
            item = GetItemById (syringe.mutationID); 
        }
        else
        {
           List<MutationItem> listOfItems = new List<MutationItem>();

            if(syringe.mutationType != MutationType.Any)
            {
                listOfItems = GetMutationsFromType (syringe.mutationType);
            }
            else
            {
                for (int i = 0; i < _mutationItems.Count; i++)
                {
                    listOfItems.Add(_mutationItems[i]);
                }
            }

            List<MutationItem> speciesItems = new List<MutationItem>();
            if(syringe.mutationSpecies != MutationSpecies.Any)
            {
                for (int i = 0; i < listOfItems.Count; i++)
                {
                    if(listOfItems[i].mutationSpecies == syringe.mutationSpecies)
                    {
                        speciesItems.Add(listOfItems[i]);
                    }
                }
            }
            else
            {
                speciesItems = listOfItems;
            }
                    
            // Random.Range with int arguments excludes the upper bound, so r is a valid index.
            // With no candidates r is 0 and the indexing throws.
            int r = Random.Range (0, speciesItems.Count);
            item = speciesItems[r];

        }
        // The bonus goes on a copy, so the shared table entry keeps its loaded points.
        item = item.Copy();
        // The syringe bonus replaces the loaded points rather than being added to them.
        item.points = syringe.scoreBonus;
							
        return item;
    }

    /// <summary>
    /// The exclusion lists are checked before the type test, and a null list excludes nothing.
    /// </summary>
    public static List<MutationItem> GetMutationsFromType(MutationType mutationType, List<MutationSpecies> avoidSpecies = null, List<MutationType> avoidTypes = null)
    {
        List<MutationItem> newMutations = new List<MutationItem>();

        for (int i = 0; i < _mutationItems.Count; i++)
        {
            MutationItem item = _mutationItems[i];
            if(avoidSpecies != null)
            {
                if(avoidSpecies.Contains(item.mutationSpecies))
                {
                    continue;
                }
            }

            if(avoidTypes != null)
            {
                if(avoidTypes.Contains(item.mutationType))
                {
                    continue;
                }
            }

            if(item.mutationType == mutationType)
            {
                newMutations.Add(item);
            }
        }

        return newMutations;
    }

    public static List<MutationItem> GetMutationsBySpecies(MutationSpecies mutationSpecies, List<MutationSpecies> avoidSpecies = null, List<MutationType> avoidTypes = null)
    {
        List<MutationItem> newMutations = new List<MutationItem>();
        
        for (int i = 0; i < _mutationItems.Count; i++)
        {
            MutationItem item = _mutationItems[i];
            if(avoidSpecies != null)
            {
                if(avoidSpecies.Contains(item.mutationSpecies))
                {
                    continue;
                }
            }
            
            if(avoidTypes != null)
            {
                if(avoidTypes.Contains(item.mutationType))
                {
                    continue;
                }
            }
            
            if(item.mutationSpecies == mutationSpecies)
            {
                newMutations.Add(item);
            }
        }
        
        return newMutations;
    }

    public static List<MutationItem> GetRandomAmountOfMutations(Rarity rarity, int count)
    {
        List<MutationItem> itemList = GetAllMutationByRarity (rarity);

        List<MutationItem> chosenList = new List<MutationItem>();

        // Draws count distinct items without replacement. Each pick is removed from itemList,
        // which is a fresh list, so the table is untouched. Example: with 3 matches and count 2,
        // the second draw chooses among the remaining 2. If count exceeds the matches, the draw on
        // the emptied list throws.
        for (int i = 0; i < count; i++)
        {
            int r = Random.Range(0, itemList.Count);
            MutationItem item = itemList[r];
            chosenList.Add(item);
            itemList.Remove(item);
        }

        return chosenList;
    }

	public static List<MutationItem> GetAllMutationByRarity (Rarity rarity)
	{
        List<MutationItem> returnList = new List<MutationItem>();
        foreach (MutationItem item in _mutationItems)
        {
            if (rarity == item.mutationRarity)
            {
                returnList.Add(item);
            }
        }
       
        return returnList;
    }

    /// <summary>
    /// Inspector context-menu command that logs each item. The static table only has content once
    /// Load has run during play.
    /// </summary>
    [ContextMenu("PrintItems")]
    void PrintItems()
    {
        if(!Application.isPlaying)
        {
            Debug.LogError("Can only be use when the game is running!");
            return;
        }

        foreach(MutationItem item in _mutationItems)
        {
            Debug.Log(item.ToString());
        }
    }

    /// <summary>
    /// Lazily finds the scene's MutationDatabase and caches it. If none exists it returns null and
    /// searches again on the next access.
    /// </summary>
    public static MutationDatabase instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MutationDatabase>();
            }
            return _instance;
        }
    }
}

/// <summary>
/// One parsed mutation row. All fields are value types or strings, so the shallow clone made by
/// Copy shares nothing mutable with the original.
/// </summary>
[System.Serializable]
public class MutationItem
{
	public int id;
	public string mutationName;
	public MutationType mutationType;
    public MutationSpecies mutationSpecies;
    public Rarity mutationRarity;
    public float cooldown;

    // Variation
    public int variant =1;

    public float successChance;

    public int points;

    public float spawnTime;

    /// <summary>
    /// Expects the columns id, name, type, species, rarity, cooldown, variant, points, spawnTime.
    /// Enum.Parse throws if a type, species or rarity name is not an enum member.
    /// </summary>
    public MutationItem(string rawData)
    {
        string[] rawRows = CSVHelper.SplitCsvLine(rawData);
        id = DatabaseHelper.GetInt (rawRows[0], 0);
        mutationName = rawRows [1];
		mutationType = (MutationType)System.Enum.Parse(typeof(MutationType), rawRows[2]);
		mutationSpecies = (MutationSpecies)System.Enum.Parse(typeof(MutationSpecies), rawRows[3]);
        mutationRarity = (Rarity)System.Enum.Parse (typeof(Rarity), rawRows[4]);
        cooldown = DatabaseHelper.GetFloat (rawRows [5], 0);
        variant = DatabaseHelper.GetInt(rawRows[6], 0);
        // successChance has no column and is set to 1 for every item.
        successChance = 1f;
        points = DatabaseHelper.GetInt(rawRows[7], 0);
        spawnTime = DatabaseHelper.GetFloat(rawRows[8], 0);
    }

    public MutationItem Copy()
    {
        return (MutationItem)MemberwiseClone();
    }

    public override string ToString ()
    {
        // Rarity, variant, points and spawnTime are left out of this text.
        return string.Format ("[MutationItem: id={0}, mutationName={1}, mutationType={2}, mutationSpecies={3}, cooldown={4}, successChance={5}]", id, mutationName, mutationType, mutationSpecies, cooldown, successChance);
    }
}
