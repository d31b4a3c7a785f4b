/*
 * Samples the skinner prize generator 2000 times when enabled, counting how often each prize's
 * string form appears, and logs one line per distinct prize with its count.
 */
using UnityEngine;
using System.Collections.Generic;

public class SyringeTester : MonoBehaviour
{
	void OnEnable() 
	{
		TestSkinnerBox();
	}

	private void TestSkinnerBox()
    {
        Dictionary<string, int> results = new Dictionary<string, int>();

        for (int i = 0; i < 2000; i++)
        {
            SkinnerManager.GenerateSkinnerPrize();
            string skinnerPrize = SkinnerManager.skinnerPrize.ToString();

            if (results.ContainsKey(skinnerPrize))
            {
                results[skinnerPrize] += 1;
            }
            else
            {
                results[skinnerPrize] = 1;
            }
        }

        foreach (var result in results.Keys)
        {
            Debug.Log(result + " : " + results[result]);
        }
    }

    private void TestSyringeMutation()
    {

    }

    private void TestInitRandomSyringe()
    {

    }

    private void ValidSyringeData(Syringe tmp)
    {
    }
}
