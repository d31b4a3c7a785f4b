/*
 * Holds the saved state of a pending mutation: which mutation, where it sits under the mutation
 * root, when it is due and which prefab shows meanwhile. MutationSeedData converts to and from a
 * pipe-separated string, read back in the order ToString writes it.
 */
using UnityEngine;

public class MutationSeed : MonoBehaviour
{

    public MutationSeedData mutationSeedData { get; private set; }

    // should be called when creating the object
    public void Init(MutationSeedData mSeedData)
    {
        mutationSeedData = mSeedData;
    }
}

public class MutationSeedData : Mutation
{
       
    public MutationSeedData (Mutation mutationData, System.DateTime mTime, string prefabPath) 
    {
        Init(mutationData.mutationName, mutationData.parentPath, mutationData.id, mutationData.rotation, mutationData.position);
        mutationTime = mTime;
        prefabSeedLocation = prefabPath;
    }

    public MutationSeedData (string rawData)
    {
        // Fields: name, parent path, id, rotation, position, due time as DateTime binary, prefab
        // path.
        string[] rows = DatabaseHelper.GetStringArrayBy(rawData, "|");

        // Falls back to the root itself when the saved path no longer exists under it.
        Transform parent = MutationRoot.root.Find(rows[1]);
        if(parent == null)
        {
            parent = MutationRoot.root;
        }
        int mutationId = DatabaseHelper.GetInt(rows[2], 0);
        Vector3 rot = getVector3(rows[3]);
        Vector3 pos = getVector3(rows[4]);
        mutationTime = System.DateTime.FromBinary(System.Convert.ToInt64(rows[5]));
        Debug.Log("MutationTime " + mutationTime);
        prefabSeedLocation = rows[6];

        Init(rows[0], parent, mutationId,
            rot,
            pos
            );
    }

    public System.DateTime mutationTime { get; private set; }

        public string prefabSeedLocation { get; private set; }

    public int mutationCostValue
    {
        get
        {
            // Truncated toward zero and floored at 1. For example, 12.7 minutes gives 12, and a
            // due time already passed gives 1.
            double minutesLeft = (mutationTime - UnbiasedTime.Instance.Now()).TotalMinutes;

            int result = (int)(1 * minutesLeft);
            return Mathf.Max(result, 1);
        }
    }

    // This is for serialization
    public override string ToString ()
    {
        // Invariant culture and the R format keep floats round-trippable. The vectors contain
        // commas but no pipes, so splitting on | keeps them whole.
        return string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0}|{1}|{2}|({3:R}, {4:R}, {5:R})|({6:R}, {7:R}, {8:R})|{9}|{10}", mutationName, parentPath, id, rotation.x, rotation.y, rotation.z, position.x, position.y, position.z, mutationTime.ToBinary().ToString(), prefabSeedLocation);
    }
   
}
