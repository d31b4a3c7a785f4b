/*
 * Data for one syringe item, serializable and derived from FuseItem, which supplies name and id. A
 * syringe can be built as a copy, as the default common chicken leg, or from a mutation plus a
 * charge. It prices itself in coins per charge through SyringeManager.
 */
using System;

[Serializable]
public class Syringe : FuseItem
{
    public int charge;
    public int mutationID;
    public MutationType mutationType;
    public MutationSpecies mutationSpecies;
    public Rarity rarity;
    /// <summary>
    /// The default and copy constructors overwrite this value; the mutation constructor keeps 50.
    /// </summary>
    public int scoreBonus = 50;

    public Syringe(Syringe syringe)
    {
        this.rarity = syringe.rarity;
        this.mutationType = syringe.mutationType;
        this.mutationSpecies = syringe.mutationSpecies;
        this.scoreBonus = syringe.scoreBonus;
        this.name = syringe.name;
        this.charge = syringe.charge;
        this.id = syringe.id;
        this.mutationID = syringe.mutationID;
    }

    public Syringe()
    {
        this.rarity = Rarity.Common;
        this.mutationType = MutationType.Leg;
        this.mutationSpecies = MutationSpecies.Chicken;
        this.mutationID = SyringeManager.basicMutationID;
        this.scoreBonus = 10;
        this.name = "Twiggy Leg";
        this.charge = 20;
    }

    public Syringe(MutationItem mutation, float chance, int charge)
    {
        this.rarity = mutation.mutationRarity;
        this.mutationID = mutation.id;
        this.mutationType = mutation.mutationType;
        this.mutationSpecies = mutation.mutationSpecies;
        this.charge = charge;
        this.name = mutation.mutationName;
    }

    public Cost sellSingleValue
    {
        get
        {
            return new Cost(CurrencyType.Coin, SyringeManager.RarityToSellValue(this.rarity));
        }
    }

    /// <summary>
    /// Multiplies the per-charge price by charge: 5 coins per charge with 20 charges gives 100.
    /// sellSingleValue builds a new Cost on each call, so the multiplication does not change it.
    /// </summary>
    public Cost sellValue
    {
        get
        {
            Cost cost = this.sellSingleValue;
            cost.value *= this.charge;
            return cost;
        }
    }

    static T GetRandomEnum<T>()
    {
        System.Array values = Enum.GetValues(typeof(T));
        // The int Range excludes values.Length - 1, so the last enum value is never returned.
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length - 1));
    }

    /// <summary>
    /// Identity rests on mutationID alone, so syringes that differ only in charge, rarity or name
    /// compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        Syringe syr = (Syringe)obj;
        if (this.mutationID == syr.mutationID)
        {
            return true;
        }
        return false;
    }
    public override string ToString()
    {
        return string.Format("[Rarity: {0}, mutationType={1}, mutationSpecies={2}, charge={3}, scoreBonus={4}], mutationID={5}",
            this.rarity, mutationType, mutationSpecies, charge, scoreBonus, mutationID);
    }
}
