/*
 * Describes one mutation: its name, its type, the prefab path derived from that type, the path of
 * its parent under MutationRoot.root, an id, and a local position and rotation. ToString writes
 * the form name|parentPath|id|(rx, ry, rz)|(px, py, pz), and the string constructor parses that
 * same form back. Every constructor ends in the path-based Init, which sets all the fields.
 */
using System;
using System.Globalization;
using UnityEngine;

public class Mutation
{
  public string mutationName;
  public string parentPath = string.Empty;
  public int id;
  public MutationType mutationType;

  public string prefabLocation;

  public Vector3 rotation;
  public Vector3 position;
  public Transform tf;
  
  public Mutation()
  {
  }
  
  /// <summary>
  /// When the string lacks a field or a vector fails to parse, the catch logs it and the object
  /// keeps its default fields, with an empty parent path.
  /// </summary>
  public Mutation(string mutationString)
  {
    string[] mutationSplit = mutationString.Split('|');
    
    try
    {
      Transform parentTF = MutationRoot.root.Find(mutationSplit[1]);
      if(parentTF == null)
      {
        parentTF = MutationRoot.root;
      }

      int index = DatabaseHelper.GetInt(mutationSplit[2], 0);
      
      Vector3 rot = getVector3(mutationSplit[3]);
      Vector3 pos = getVector3(mutationSplit[4]);
      
      Init(mutationSplit[0], parentTF, index, rot, pos);
    }
    catch
    {
      Debug.Log("Mutation index out of range rawData: " + mutationString);
    }
  }
  
  public Mutation(string mutationName, Transform target, int index, Vector3 rot, Vector3 pos)
  {
    Init(mutationName, target, index, rot, pos);
  }
  
  public Mutation(MutationSeedData mutationSeedData)
  {
    Init(mutationSeedData.mutationName, mutationSeedData.parentPath, mutationSeedData.id, mutationSeedData.rotation, mutationSeedData.position);
  }

  protected void Init(string name, Transform target, int index, Vector3 rot, Vector3 pos)
  {
    Init(name, GetPath(target), index, rot, pos);
  }

  protected void Init(string name, string pPath, int index, Vector3 rot, Vector3 pos)
  {
    // Example: a Wing named X gets Prefabs/BodyParts/Wings/X; an unknown type keeps only the base
    // folder.
    prefabLocation = "Prefabs/BodyParts/";
    mutationType = MutationDatabase.GetMutationTypeByName(name);
    
    switch(mutationType)
    {
      case MutationType.Wing:
      {
        prefabLocation += "Wings/" + name;
      }
        break;
      case MutationType.Leg:
      {
        prefabLocation += "Legs/" + name;
      }
        break;
      case MutationType.Head:
      {
        prefabLocation += "Head/" + name;
      }
        break;
      case MutationType.Limb:
      {
        prefabLocation += "Limbs/" + name;
      }
        break;
      default:
      {
        Debug.Log(name +" => doesn't have a type yet");
      }
        break;
    }
    
    mutationName = name;
    id = index;
    rotation = rot;
    position = pos;
    parentPath = pPath;
  }
  
  /// <summary>
  /// Drops the first and last characters as the parentheses, then splits on commas; "(1, 2.5, 0)"
  /// gives 1, 2.5 and 0, with invariant culture so the decimal point always parses.
  /// </summary>
  protected Vector3 getVector3(string rString)
  {
    string[] temp = rString.Substring(1, rString.Length - 2).Split(',');
    
    float x = float.Parse(temp[0], CultureInfo.InvariantCulture);
    float y = float.Parse(temp[1], CultureInfo.InvariantCulture);
    float z = float.Parse(temp[2], CultureInfo.InvariantCulture);
    
    return new Vector3(x,y,z);
  }

  /// <summary>
  /// Builds a slash path that stops below the mutation root, so root/Body/Arm becomes Body/Arm,
  /// which MutationRoot.root.Find resolves again.
  /// </summary>
  private string GetPath(Transform tf)
  {
    if(tf.parent == null || tf.parent == MutationRoot.root)
    {
      return tf.name;
    }

    return GetPath(tf.parent) + "/" + tf.name;
  }
  
  public override string ToString()
  {
    // The R format writes floats in round-trip form, so parsing them back gives the same position
    // and rotation.
    return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|({3:R}, {4:R}, {5:R})|({6:R}, {7:R}, {8:R})", mutationName, parentPath, id, rotation.x, rotation.y, rotation.z, position.x, position.y, position.z);
  }
}
