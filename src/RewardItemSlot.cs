/*
 * Shows one reward in a slot. SetReward fills the amount label, and for a syringe reward it also
 * fills the syringe pop-up. It then calls ToggleReward, which hides all five reward icons and
 * shows the one that matches the reward type. LoadAndAttachBodyPart is separate from that path: it
 * loads a prefab, strips its animation controller and parents it under a given transform on the UI
 * layer.
 */
using UnityEngine;

public class RewardItemSlot : MonoBehaviour {
    [SerializeField] private GameObject _syringeRewardGO;
    [SerializeField] private GameObject _lifeRewardGO;
    [SerializeField] private GameObject _energyRewardGO;
    [SerializeField] private GameObject _poopRewardGO;
    [SerializeField] private GameObject _skinnerBoxGO;

    [SerializeField] private UILabel _rewardAmountLabel;

    [SerializeField] private UISkinnerSyringePopUp _syringeReward;

    // Variables
    private RewardItem _rewardItem;

    public void SetReward(RewardItem rewardItem) {
        // The pop-up is filled only when the type says Syringe and the object really is a
        // SyringeRewardItem. If the cast fails, the syringe icon is still shown, but the pop-up
        // keeps whatever it held before.
        if (rewardItem.rewardType == RewardType.Syringe) {
            var asSyringeRewardItem = rewardItem as SyringeRewardItem;
            if (asSyringeRewardItem != null) {
                _syringeReward.SetSyringePopUp(asSyringeRewardItem.syringe);
            }
        }

        _rewardAmountLabel.text = rewardItem.amount.ToString();
        ToggleReward(true, rewardItem.rewardType);
    }

    public void ToggleReward(bool show = true, RewardType rewardType = RewardType.None) {
        // Every icon is switched off first, so a slot that is reused never shows two rewards at
        // once. RewardType.None, or any type without a case below, leaves all of them hidden.
        _syringeRewardGO.SetActive(false);
        _lifeRewardGO.SetActive(false);
        _energyRewardGO.SetActive(false);
        _poopRewardGO.SetActive(false);
        _skinnerBoxGO.SetActive(false);

        gameObject.SetActive(show);

        if (!show) { return; }
        switch (rewardType) {
            case RewardType.Syringe: {
                    _syringeRewardGO.SetActive(true); break;
                }
            case RewardType.Life: {
                    _lifeRewardGO.SetActive(true); break;
                }
            case RewardType.Stamina: {
                    _energyRewardGO.SetActive(true); break;
                }
            case RewardType.Poop: {
                    _poopRewardGO.SetActive(true); break;
                }
            case RewardType.SkinnerUnlock: {
                    _skinnerBoxGO.SetActive(true); break;
                }
        }
    }

    /// <summary>
    /// Instantiates the prefab at the given Resources path and removes its MutationAnimController.
    /// It then places the copy at zero local position and rotation with unit scale under the
    /// parent. Every transform in its hierarchy is moved to the "UI" layer.
    /// </summary>
    private void LoadAndAttachBodyPart(string prefabPath, Transform parent) {
        var instanceObj = Instantiate(Resources.Load(prefabPath)) as GameObject;
        var animController = instanceObj.GetComponent<MutationAnimController>();

        if (animController != null) {
            Destroy(animController);
        }

        if(instanceObj != null) {
            var instanceTf = instanceObj.transform;
            instanceTf.parent = parent;
            instanceTf.localPosition = Vector3.zero;
            instanceTf.localScale = Vector3.one;
            instanceTf.localEulerAngles = Vector3.zero;
        }

        var tfArray = instanceObj.GetComponentsInChildren<Transform>();

        foreach(var tf in tfArray) {
            tf.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }
}
