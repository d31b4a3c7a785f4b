/*
 * Holds an accessory type and a prefab path, both set only within the class.
 */
using UnityEngine;

public class AccessoriesItem 
{
    #region properties

    public AccessoriesItem accessoryType { get; private set; }

    public string prefabPath { get; private set; }

    #endregion
}
