/*
 * Shows a pending mutation seed as a timed slot with its body part and finish cost. Init looks the
 * mutation up by name, loads its prefab into the holder for its body-part type, stores the seed
 * data, then refreshes the timer and cost. Pressing the slot asks for confirmation to pay coins,
 * and only confirming calls MutationManager.BuyFinishMutationSeed.
 */
#region using directives

using System;
using UnityEngine;

#endregion

public class UIMutionTimedSlot : UITimedItemSlot
{
    public MutationSeedData mutationSeedData { get; private set; }
    
    [SerializeField]
    private UILabel _mutationCostLabel;

    [SerializeField]
    private GameObject _headHolderGO;

    [SerializeField]
    private GameObject _wingHolderGO;

    [SerializeField]
    private GameObject _legHolderGO;

    [SerializeField]
    private GameObject _limbHolderGO;

    public void Init(MutationSeedData mutationSeeData, TimeSpan timeSpan)
    {
        // Retrieve body part prefab
        MutationItem mutationItem = MutationDatabase.GetMutationByName(mutationSeeData.mutationName);
        string prefabPath = MutationDatabase.GetPrefabPathByID(mutationItem.id);
        // A mutation type other than the four handled leaves no body part attached.
        switch(mutationItem.mutationType)
        {
            case MutationType.Head:
                LoadAndAttachBodyPart(prefabPath, _headHolderGO.transform);
                break;

            case MutationType.Wing:
                LoadAndAttachBodyPart(prefabPath, _wingHolderGO.transform);
                break;

            case MutationType.Leg:
                LoadAndAttachBodyPart(prefabPath, _legHolderGO.transform);
                break;

            case MutationType.Limb:
                LoadAndAttachBodyPart(prefabPath, _limbHolderGO.transform);
                break;
        }

        // Must be set before UpdateInfo, which reads it for the cost label.
        this.mutationSeedData = mutationSeeData;
        UpdateInfo(timeSpan);
    }

    /// <summary>
    /// Removes the animation controller, resets the part to the holder's origin with unit scale and
    /// zero rotation, and moves its whole hierarchy, root included since GetComponentsInChildren
    /// returns it too, to the "UI" layer.
    /// </summary>
    private void LoadAndAttachBodyPart(string prefabPath, Transform parent)
    {
        // Instantiate and parent the body part
        GameObject mutationGO = Instantiate(Resources.Load(prefabPath)) as GameObject;

        // Remove animation controller script, not required for UI widget
        MutationAnimController mutationAnim = mutationGO.GetComponent<MutationAnimController>();
        if (mutationAnim != null)
        {
            Destroy(mutationAnim);
        }

        // Attach mutation object to UI map
        if (mutationGO != null)
        {
            Transform mutationTF = mutationGO.transform;
            mutationTF.parent = parent;            
            mutationTF.localPosition = Vector3.zero;
            mutationTF.localScale = Vector3.one;
            mutationTF.localEulerAngles = Vector3.zero;
        }

        // Move to UI layer
        Transform[] allChildrenTFList = mutationGO.GetComponentsInChildren<Transform>();
        foreach (Transform t in allChildrenTFList)
        {
            t.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }
    
    public override void UpdateInfo(TimeSpan timeSpan)
    {
        // Runs the base timer update first, then writes the coin cost.
        base.UpdateInfo(timeSpan);
        _mutationCostLabel.text = mutationSeedData.mutationCostValue.ToString();
    }

    public override void OnPressed()
    {
        // Cost is always in coins; no cancel callback is given, so closing the box does nothing
        // further.
        Cost cost = new Cost(CurrencyType.Coin, mutationSeedData.mutationCostValue); 
        UIMessageBox.ConfirmPurchaseMessageBox("Finish Mutation", cost, ConfirmPressed);
    }

    protected override void ConfirmPressed()
    {
        MutationManager.BuyFinishMutationSeed(mutationSeedData);
    }
}
