/*
 * Abstract gate that Tutorial.isValidated consults. Subclasses need a public parameterless
 * constructor, because Tutorial creates them with Activator.CreateInstance.
 */
using UnityEngine;

public abstract class TutorialValidator  {

    public abstract bool IsValidated();

    public virtual void OnLoadTutorial() { }

}
