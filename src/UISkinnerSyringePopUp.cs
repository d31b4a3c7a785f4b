/*
 * Pop-up showing the syringe just won from the skinner box. OnAddSkinnerSyringe sets the name,
 * tints the fill by species, and places copies of the mutation prefab in the holders for its body
 * part. OnToggleSkinnerBox moves the pop-up above the box in the UI camera's world space and shows
 * it after a delay, or hides it at once.
 */
using UnityEngine;
using System.Collections;

public class UISkinnerSyringePopUp : MonoBehaviour
{
    [SerializeField]
    GameObject _syringeItemGO;

    [SerializeField]
    SpriteRenderer _fillSprite;

    [SerializeField]
    UILabel _nameLabel;

    [SerializeField]
    GameObject _head1HolderGO;

    [SerializeField]
    GameObject _head2HolderGO;

    [SerializeField]
    GameObject _wing1HolderGO;

    [SerializeField]
    GameObject _wing2HolderGO;

    [SerializeField]
    GameObject _leg1HolderGO;

    [SerializeField]
    GameObject _leg2HolderGO;

    [SerializeField]
    GameObject _limbHolderGO;

    /// <summary>
    /// World-space lift above the box position. For example, (1.2, -0.5, 0) becomes (1.2, -0.2, 0).
    /// </summary>
    static readonly Vector3 POP_UP_OFFSET = new Vector3(0, .3f, 0);

    void OnEnable()
    {
        SyringeManager.OnAddSkinnerSyringe += SetSyringePopUp;
        SkinnerBox.OnToggleSkinnerBox += ToggleSkinnerSyringe;
    }

    public void SetSyringePopUp(Syringe syringe)
    {
        _nameLabel.text = syringe.name;
        // All holders are hidden first, so only the holders for this syringe's body part end up
        // visible.
        HideMutationIcons();
        _fillSprite.color = SyringeManager.SpeciesToColor(syringe.mutationSpecies);

        string mutationPrefabPath = MutationDatabase.GetPrefabPathByID(syringe.mutationID);

        // Head, Leg and Wing each fill two holders with the same prefab, and Limb fills one. Any
        // other type leaves every holder hidden.
        switch (syringe.mutationType)
        {
            case MutationType.Head:
                _head1HolderGO.SetActive(true);
                _head2HolderGO.SetActive(true);

                // Removes the part from the previous syringe before attaching the new one. Destroy
                // takes effect after the current update, so the old child still exists for the
                // rest of this frame.
                DestroyChild(_head1HolderGO.transform);
                DestroyChild(_head2HolderGO.transform);

                LoadAndAttachBodyPart(mutationPrefabPath, _head1HolderGO.transform);
                LoadAndAttachBodyPart(mutationPrefabPath, _head2HolderGO.transform);
                break;
            case MutationType.Leg:
                _leg1HolderGO.SetActive(true);
                _leg2HolderGO.SetActive(true);

                DestroyChild(_leg1HolderGO.transform);
                DestroyChild(_leg2HolderGO.transform);

                LoadAndAttachBodyPart(mutationPrefabPath, _leg1HolderGO.transform);
                LoadAndAttachBodyPart(mutationPrefabPath, _leg2HolderGO.transform);
                break;
            case MutationType.Wing:
                _wing1HolderGO.SetActive(true);
                _wing2HolderGO.SetActive(true);

                DestroyChild(_wing1HolderGO.transform);
                DestroyChild(_wing2HolderGO.transform);

                LoadAndAttachBodyPart(mutationPrefabPath, _wing1HolderGO.transform);
                LoadAndAttachBodyPart(mutationPrefabPath, _wing2HolderGO.transform);
                break;
            case MutationType.Limb:
                _limbHolderGO.SetActive(true);

                DestroyChild(_limbHolderGO.transform);

                LoadAndAttachBodyPart(mutationPrefabPath, _limbHolderGO.transform);
                break;
        }
    }

    void HideMutationIcons()
    {
        _head1HolderGO.SetActive(false);
        _head2HolderGO.SetActive(false);
        _leg1HolderGO.SetActive(false);
        _leg2HolderGO.SetActive(false);
        _wing1HolderGO.SetActive(false);
        _wing2HolderGO.SetActive(false);
        _limbHolderGO.SetActive(false);
    }

    /// <summary>
    /// Removes only the first child. Any further children of the holder stay.
    /// </summary>
    void DestroyChild(Transform parent)
    {
        if (parent.childCount > 0)
        {
            Transform child = parent.GetChild(0);

            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Makes a static copy of the mutation prefab. It removes the MutationAnimController and
    /// Animation components, puts the copy at the holder's origin with unit scale and no rotation,
    /// and moves its whole hierarchy onto the UI layer and the UITop sorting layer so the UI camera
    /// draws it.
    /// </summary>
    void LoadAndAttachBodyPart(string prefabPath, Transform parent)
    {
        GameObject newObj = Instantiate(Resources.Load(prefabPath)) as GameObject;

        MutationAnimController animController = newObj.GetComponent<MutationAnimController>();

        if (animController != null)
        {
            Destroy(animController);
        }

        Animation mutationAnimator = newObj.GetComponent<Animation>();

        if (mutationAnimator != null)
        {
            Destroy(mutationAnimator);
        }

        if (newObj != null)
        {
            Transform newObjTF = newObj.transform;
            // Setting parent keeps the world pose, so the local values are reset right after to
            // snap the copy into the holder.
            newObjTF.parent = parent;
            newObjTF.localPosition = Vector3.zero;
            newObjTF.localScale = Vector3.one;
            newObjTF.localEulerAngles = Vector3.zero;
        }

        Transform[] tfs = newObj.GetComponentsInChildren<Transform>();

        foreach (Transform tf in tfs)
        {
            tf.gameObject.layer = LayerMask.NameToLayer("UI");

            SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();

            if (sr != null)
            {
                sr.sortingLayerName = "UITop";
            }
        }
    }

    void ToggleSkinnerSyringe(bool show = true)
    {
        if (show)
        {
            Vector3 position = Vector3.zero;

            // Converts the box's viewport position through the current UI camera. With no current
            // camera, the pop-up sits at the world origin plus the offset.
            if (UICamera.currentCamera != null)
            {
                position = UICamera.currentCamera.ViewportToWorldPoint(SkinnerBox.getViewportPosition);
            }

            position.z = 0;

            transform.position = position + POP_UP_OFFSET;
        }

        // Showing is delayed by 0.75 seconds through the coroutine. Hiding happens at once.
        if (show)
        {
            StartCoroutine(ShowSkinnerCoroutine());
        }
        else
        {
            _syringeItemGO.SetActive(show);
        }
    }

    IEnumerator ShowSkinnerCoroutine()
    {
        yield return new WaitForSeconds(.75f);
        _syringeItemGO.SetActive(true);
    }

    /// <summary>
    /// Must mirror the subscriptions in OnEnable.
    /// </summary>
    void OnDisable()
    {
        SyringeManager.OnAddSkinnerSyringe -= SetSyringePopUp;
        SkinnerBox.OnToggleSkinnerBox -= ToggleSkinnerSyringe;
    }
}
