/*
 * Shows one energy item and forwards purchase clicks to EnergyManager. SetItemSlot must run before
 * ToggleSelectable(true), because that call reads energyItemData. While the slot is not
 * selectable, the sprite fades to 0.2 alpha and BuyEnergyPressed does nothing.
 */
using UnityEngine;

public class EnergyItemSlot : MonoBehaviour {

    [SerializeField]
    private UILabel _descriptionLabel;

    [SerializeField]
    private UILabel _costLabel;

    [SerializeField]
    private UISprite _mySprite;

    public bool isClickable { get; private set; }
    public EnergyItemData energyItemData { get; private set; }

    public void SetItemSlot(EnergyItemData itemData)
    {
        energyItemData = itemData;

        _descriptionLabel.text = energyItemData.description;
        _costLabel.text = energyItemData.cost.ToUIString();


    }

    public void ToggleSelectable(bool selectable = true)
    {

        // The sprite is looked up lazily, so toggling works even when nothing was assigned in the
        // inspector.
        if (_mySprite == null)
            _mySprite = GetComponentInChildren<UISprite>();

        if (selectable)
        {

            // Labels are refreshed here as well, so reselecting a slot shows the current item
            // data.
            isClickable = true;

            _descriptionLabel.text = energyItemData.description;
            _costLabel.text = energyItemData.cost.ToUIString();
            _mySprite.alpha = 1f;

        }
        else
        {

            isClickable = false;
            _mySprite.alpha = .2f;

        }
    }

    public void BuyEnergyPressed()
    {

        if (!isClickable)
            return;

        EnergyManager.BuyEnergy(energyItemData);

    }

}
