/*
 * Stamina bar that sets its sprite fill from StaminaManager's percent event while enabled. A click
 * asks StaminaManager to check buying stamina.
 */
using UnityEngine;

public class UIStaminaBar : MonoBehaviour
{
    [SerializeField]
    UISprite _barSprite;

    void OnEnable()
    {
        StaminaManager.updateStaminaPercentEvent += UpdateBarSprite;
    }

    /// <summary>
    /// The value goes straight into NGUI's fillAmount, a 0–1 fraction, so 0.5 fills half the bar.
    /// </summary>
    void UpdateBarSprite(float percent)
    {
        _barSprite.fillAmount = percent;
    }

    void OnDisable()
    {
        StaminaManager.updateStaminaPercentEvent -= UpdateBarSprite;
    }

    /**** BUTTON ****/
    public void StaminaBarClick()
    {
        StaminaManager.CheckBuyStamina();
    }
}
