/*
 * Drives the syringe that mutates the pet. SetSyringe previews a mutation by loading its prefab
 * into one or two holder objects and tinting the fill sprite. Toggle tweens the syringe on or off
 * screen and keeps the static isInUse in step. Touching an object on the Limb layer starts
 * DoMutation, which after a one-second wait adds the mutation to that Limb, consumes the syringe
 * and hides it.
 */
using UnityEngine;
using System.Collections;

public class SyringeMechanic : InteractableObject {

    [SerializeField]
    private SpriteRenderer _fillSprite;

    [SerializeField]
    private GameObject _head1HolderGO;
    [SerializeField]
    private GameObject _head2HolderGO;
    [SerializeField]
    private GameObject _wing1HolderGO;
    [SerializeField]
    private GameObject _wing2HolderGO;
    [SerializeField]
    private GameObject _leg1HolderGO;
    [SerializeField]
    private GameObject _leg2HolderGO;
    [SerializeField]
    private GameObject _limbHolderGO;

    public Vector3 injectionPos;

    private GameObject _myGO;
    private SphereCollider col;
    private float chanceKilling;
    private Syringe syringe;
    private Animation _myAnim;

    private static SyringeMechanic _instance;

    public static bool isInUse {
        get;
        private set;
    }

    protected override void Essentials() {
        base.Essentials();
        _myGO = gameObject;
        _myAnim = GetComponent<Animation>();
        Init();
        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1.2f, 10f));
    }

    public override void Init() {
        // Stopping coroutines here cancels a pending ToggleCoroutine wait or DoMutation.
        StopAllCoroutines();
        col = GetComponent<SphereCollider>();
    }

    public void SetSyringe(Syringe s) {

        // Old previews are hidden and their first child destroyed before the new ones load; each
        // holder receives one part per call.
        HideMutationIcons();
        DestroyChild(_head1HolderGO.transform);
        DestroyChild(_head2HolderGO.transform);
        DestroyChild(_leg1HolderGO.transform);
        DestroyChild(_leg2HolderGO.transform);
        DestroyChild(_wing1HolderGO.transform);
        DestroyChild(_wing2HolderGO.transform);
        DestroyChild(_limbHolderGO.transform);

        syringe = s;
        _fillSprite.color = SyringeManager.SpeciesToColor(syringe.mutationSpecies);

        string prefabPath = MutationDatabase.GetPrefabPathByID(syringe.mutationID);
        // Head, Leg and Wing fill a pair of holders and Limb fills one; any other type leaves all
        // holders hidden.
        switch(s.mutationType) {
        case MutationType.Head:
            _head1HolderGO.SetActive(true);
            _head2HolderGO.SetActive(true);
            LoadAndAttachBodyPart(prefabPath, _head1HolderGO.transform);
            LoadAndAttachBodyPart(prefabPath, _head2HolderGO.transform);
            break;
        case MutationType.Leg:
            _leg1HolderGO.SetActive(true);
            _leg2HolderGO.SetActive(true);
            LoadAndAttachBodyPart(prefabPath, _leg1HolderGO.transform);
            LoadAndAttachBodyPart(prefabPath, _leg2HolderGO.transform);
            break;
        case MutationType.Wing:
            _wing1HolderGO.SetActive(true);
            _wing2HolderGO.SetActive(true);
            LoadAndAttachBodyPart(prefabPath, _wing1HolderGO.transform);
            LoadAndAttachBodyPart(prefabPath, _wing2HolderGO.transform);
            break;
        case MutationType.Limb:
            _limbHolderGO.SetActive(true);
            LoadAndAttachBodyPart(prefabPath, _limbHolderGO.transform);
            break;
        }
    }

    private void HideMutationIcons() {
        _head1HolderGO.SetActive(false);
        _head2HolderGO.SetActive(false);
        _leg1HolderGO.SetActive(false);
        _leg2HolderGO.SetActive(false);
        _wing1HolderGO.SetActive(false);
        _wing2HolderGO.SetActive(false);
        _limbHolderGO.SetActive(false);
    }

    public override void Reset() {
        Init();
        Toggle(false);
    }

    private void OnCollisionEnter(Collision collision) {
        GameObject contactGO = collision.contacts[0].otherCollider.gameObject;
        if(contactGO.layer == LayerMask.NameToLayer("Limb")) {
            // Contact point in the limb's local space, pulled toward its origin: local (1, 0.5, 0)
            // becomes (0.6, 0.3, 0).
            injectionPos = (contactGO.transform.InverseTransformPoint(collision.contacts[0].point)) * 0.6f;
            StartCoroutine(DoMutation(contactGO.transform));
        }
    }

    private IEnumerator DoMutation(Transform target) {
        
        // Disabling the collider first stops further contacts from starting a second mutation
        // during the one-second wait.
        col.enabled = false;
        MyPet.animController.SetActionState(ActionState.Mutate);
        _myAnim.Play();
        yield return new WaitForSeconds(1f);

        // If the pet died during the wait, the method ends with nothing applied or consumed.
        if(MyPet.ai.CheckState(CurrentState.Dead)) {
            yield break;
        }

        MutationItem mutation = MutationDatabase.GetMutationBySyringe(syringe);
        Limb limbJoint = target.GetComponent<Limb>();
        if(limbJoint != null) {
            limbJoint.AddBodyPart(mutation);
        }
        if(MyPet.ai.currentState == CurrentState.Sick) {
            GameplayUIManager.UpdateStatus("CURED!");
        }

        SyringeSystem.instance.NeedFullfiled();
        SyringeManager.ConsumeSyringe();
        GetComponent<Draggable>().ReleaseDrag();
        Toggle(false);

        // Mathf.RoundToInt rounds halves to the even integer, so a value of 2.5 would be passed as
        // 2.
        int syringePrice = Mathf.RoundToInt(SyringeManager.MutationTypeToBuyValue(mutation.mutationType));

        GameAnalytics.UseSyringesEvent(mutation.id, MoneyManager.coins, syringePrice);
    }

    public override void Toggle(bool show = true) {

        if(show) {
            _myGO.SetActive(true);
        }

        if(col == null) {
            col = GetComponent<SphereCollider>();
        }
        // The collider is active only while shown, so a hidden syringe cannot reach
        // OnCollisionEnter.
        col.enabled = show;

        isInUse = show;
        if(!show) {
            SyringeManager.ToggleEnableSyringeButton(true);
        }

        // Coroutines cannot start on an inactive object, so hiding an already inactive syringe
        // skips the tween.
        if(gameObject.activeSelf) {
            StartCoroutine(ToggleCoroutine());
        }
    }

    private IEnumerator ToggleCoroutine() {
        if(isInUse) {
            // Counts slow samples, not consecutive ones: the pet must be at speed 1 or below on
            // five checks 0.15 s apart, so the show move waits at least 0.75 s.
            int stableCount = 0;
            while(stableCount < 5) {
                yield return new WaitForSeconds(0.15f);
                if(MyPet.rb.velocity.magnitude <= 1f) {
                    stableCount++;
                }
            }
        }

        // Depth of minus the camera z reaches the z = 0 plane for an unrotated camera on the z
        // axis; e.g. a camera at z -10 gives depth 10.
        Vector3 showPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.85f, -Camera.main.transform.position.z));
        Vector3 hidePos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 2f, -Camera.main.transform.position.z));
        
        // When the 0.25 s move ends, iTween calls OnReachedTargetPosition on this object.
        iTween.MoveTo(gameObject, iTween.Hash("position", isInUse ? showPos : hidePos, "time", 0.25f, "easeType", "linear", "OnComplete", "OnReachedTargetPosition"));
    }

    private void OnReachedTargetPosition() {
        StartCoroutine(ResetAnimCoroutine());
    }

    private IEnumerator ResetAnimCoroutine() {

        // Seeking the Injecting state to its end before playing puts the syringe in that clip's
        // final pose at once.
        AnimationState injectAnimState = _myAnim["Injecting"];
        injectAnimState.time = injectAnimState.length;
        _myAnim.Play();
        yield return null;

        // Deactivation waits a frame so the pose is applied first; a shown syringe stays active.
        if(!isInUse) {
            _myGO.SetActive(false);
        }
    }

    private void LoadAndAttachBodyPart(string prefabPath, Transform parent) {

        GameObject bodyPart = Instantiate(Resources.Load(prefabPath)) as GameObject;
        MutationAnimController animCont = bodyPart.GetComponent<MutationAnimController>();
        if(animCont != null) {
            // The loaded prefab's MutationAnimController, if any, is destroyed so the preview copy
            // carries none.
            Destroy(animCont);
        }

        if(bodyPart != null) {
            Transform myTF = bodyPart.transform;
            myTF.parent = parent;
            // Resetting the local transform puts the part at the holder's origin, with the
            // holder's rotation and scale.
            myTF.localPosition = Vector3.zero;
            myTF.localScale = Vector3.one;
            myTF.localEulerAngles = Vector3.zero;
        }
    }

    private void DestroyChild(Transform parent) {
        if(parent.childCount > 0) {
            Transform oldBodyPartTF = parent.GetChild(0);
            if(oldBodyPartTF != null) {
                Destroy(oldBodyPartTF.gameObject);
            }
        }
    }

    private void RenableCollider() {
    }

    public static SyringeMechanic instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<SyringeMechanic>();
            }
            return _instance;
        }
    }
}
