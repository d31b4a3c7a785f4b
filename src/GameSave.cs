/*
 * Serves as the serializable base for save data. Validate is a post-load hook for subclasses.
 * ToString lists every public instance field through reflection as name=value, formatting lists
 * and dictionaries through StringHelper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

[System.Serializable]
public class GameSave {

	public GameSave() {
	}

    public virtual void Validate() {
    }

    public override string ToString() {
        var sb = new StringBuilder();
        sb.Append(string.Format("[{0}: ", GetType()));

        foreach (FieldInfo fieldInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            sb.Append(fieldInfo.Name);
            sb.Append("=");

            if (typeof(IList).IsAssignableFrom(fieldInfo.FieldType)) {
                sb.Append(StringHelper.ListToString(fieldInfo.GetValue(this) as IList));
            } else if (typeof(IDictionary).IsAssignableFrom(fieldInfo.FieldType)) {
                sb.Append(StringHelper.DictionaryToString(fieldInfo.GetValue(this) as IDictionary));
            } else {
                sb.Append(fieldInfo.GetValue(this));
            }
            sb.Append(", ");
        }
        // This removes the trailing ", " after the last field. With no public fields, the ": "
        // after the type name is removed instead.
        sb.Length -= 2;
        sb.Append("]");
        return sb.ToString();
    }
}
