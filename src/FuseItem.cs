/*
 * Fuses items by adding each sacrifice's exp to this item. ExpUp levels up at most once per call,
 * once exp exceeds the threshold, and each level raises the threshold by 10. Example: at exp 1, a
 * sacrifice worth 25 gives 26, which is above 10, so the item gains one level and the next
 * threshold is 20. Exp is never reduced.
 */
using UnityEngine;

public class FuseItem
{
    public int id = -1;
    public string name;
    public int lv;
    public int exp = 1;
    private int nextLvExp = 10;

    virtual public void Sacrificed()
    {
        Debug.Log("Item " + name + " is now destroyed");
    }

    virtual protected void LevelUp()
    {
        lv++;
        UpdateNextLvExp();
        Debug.Log("Item " + name + " is now at lv: " + lv);
    }

    virtual protected void UpdateNextLvExp()
    {
        nextLvExp += 10;
    }

    virtual protected void ExpUp(int val)
    {
        exp += val;

        if (exp > nextLvExp)
            LevelUp();
    }

    virtual public FuseItem Fuse(FuseItem[] sacrifices)
    {
        // Any sacrifice rejected by CheckFuseble is skipped and not destroyed. The base version
        // accepts every item.
        foreach (FuseItem item in sacrifices)
        {
            if (CheckFuseble(item))
            {
                ExpUp(item.exp);
                item.Sacrificed();
            }
        }

        return this;

    }

    virtual protected bool CheckFuseble(FuseItem item)
    {
        Debug.Log("item " + item.name + " can be fuse with " + name);

        return true;
    }
}
