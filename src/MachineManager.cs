/*
 * Resets the food tube, shower, light source and syringe machines in that order through their
 * singletons.
 */
using UnityEngine;

public class MachineManager {

	public static void Reset()
    {
        FoodTube.instance.Reset();
        Shower.instance.Reset();
        LightSource.instance.Reset();
        SyringeMechanic.instance.Reset();
    }
}
