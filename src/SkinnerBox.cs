/*
 * Drives the single prize box in the scene: Awake registers the static instance and hides the box,
 * DropBox activates it, and OnEnable resets it to idle. The box opens on a tap, or after one
 * second when the skinner is boosted. SetPrize shows the visual for SkinnerManager.skinnerPrize,
 * and GetItem grants the prize once, notifies OnToggleSkinnerBox listeners and hides the box after
 * the open animation. If the pet runs past the box or it drops below y = -30 before being
 * collected, Update skips it and resets the skinner timer.
 */
using System.Collections;
using UnityEngine;

public class SkinnerBox : MonoBehaviour
{
	public static SkinnerBox instance;

	/// <summary>
	/// Raised with true for syringe or limb prizes when the box opens and with false when it hides;
	/// it may have no listeners.
	/// </summary>
	public static event SkinnerBox.ToggleDelegate OnToggleSkinnerBox;

	public static Vector3 getViewportPosition
	{
		get
		{
			return Camera.main.WorldToViewportPoint(instance.transform.position);
		}
	}

	private void Awake()
	{
		instance = this;
		_myTF = base.transform;
		anim = GetComponent<Animation>();
		// Deactivating inside Awake keeps OnEnable from running now, so the idle setup and any
		// auto-open happen only once DropBox activates the box.
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		anim.Play("SkinnerBoxIdle");
		// Clearing collected lets the reused object grant a prize and run its Update check again.
		collected = false;
		base.transform.eulerAngles = Vector3.zero;
		if (SkinnerManager.boostedSkinner)
		{
			StartCoroutine(AutoOpenCoroutine());
		}
	}

	/// <summary>
	/// Taps are ignored while boosted because AutoOpenCoroutine opens the box instead.
	/// </summary>
	private void OnMouseUp()
	{
		if (SkinnerManager.boostedSkinner)
		{
			return;
		}
		OpenSkinnerBox();
	}

	private IEnumerator AutoOpenCoroutine()
	{
		yield return new WaitForSeconds(1f);
		OpenSkinnerBox();
	}

	private void OpenSkinnerBox()
	{
		SetPrize();
		StartCoroutine(GetItem());
	}

	/// <summary>
	/// Empty turns on only the empty visual and leaves the inner prize objects as they were;
	/// syringe and limb prizes share one visual.
	/// </summary>
	private void SetPrize()
	{
		switch (SkinnerManager.skinnerPrize)
		{
		case SkinnerPrize.Empty:
			_emptyGO.SetActive(true);
			_notEmptyGO.SetActive(false);
			break;
		case SkinnerPrize.Coin1:
			_emptyGO.SetActive(false);
			_notEmptyGO.SetActive(true);
			_syringeGO.SetActive(false);
			_coin1GO.SetActive(true);
			_coin2GO.SetActive(false);
			_lifeGO.SetActive(false);
			break;
		case SkinnerPrize.Coin2:
			_emptyGO.SetActive(false);
			_notEmptyGO.SetActive(true);
			_syringeGO.SetActive(false);
			_coin1GO.SetActive(false);
			_coin2GO.SetActive(true);
			_lifeGO.SetActive(false);
			break;
		case SkinnerPrize.SyringeRare:
		case SkinnerPrize.SyringeUncommon:
		case SkinnerPrize.SyringeCommon:
		case SkinnerPrize.Limb:
			_emptyGO.SetActive(false);
			_notEmptyGO.SetActive(true);
			_syringeGO.SetActive(true);
			_coin1GO.SetActive(false);
			_coin2GO.SetActive(false);
			_lifeGO.SetActive(false);
			break;
		case SkinnerPrize.Life:
			_emptyGO.SetActive(false);
			_notEmptyGO.SetActive(true);
			_syringeGO.SetActive(false);
			_coin1GO.SetActive(false);
			_coin2GO.SetActive(false);
			_lifeGO.SetActive(true);
			break;
		}
	}

	private IEnumerator GetItem()
	{
		// collected keeps the prize from being granted twice and also stops the Update skip check.
		if (!collected)
		{
			collected = true;
			UISkinner.lastBoxTime = Time.time;
			UISkinner.opened = true;
			// Syringe and limb prizes pass true to listeners, who get false when the box closes.
			bool isSyringePrize = (SkinnerManager.skinnerPrize == SkinnerPrize.SyringeCommon || SkinnerManager.skinnerPrize == SkinnerPrize.Limb || SkinnerManager.skinnerPrize == SkinnerPrize.SyringeUncommon || SkinnerManager.skinnerPrize == SkinnerPrize.SyringeRare);
			// The prize is granted before the pop-up shows, so the pop-up shows this prize.
			SkinnerManager.OpenSkinnerBox();
			if (SkinnerBox.OnToggleSkinnerBox != null)
			{
				SkinnerBox.OnToggleSkinnerBox(isSyringePrize);
			}
			anim.Play("SkinnerBoxOpen");
			// The box closes after the 2 s open animation.
			yield return new WaitForSeconds(2f);
			if (SkinnerBox.OnToggleSkinnerBox != null)
			{
				SkinnerBox.OnToggleSkinnerBox(false);
			}
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (collected)
		{
			return;
		}
		Vector3 itemPosition = _myTF.position;
		float petPosition = MyPet.distance;
		float distancePastBox = petPosition - itemPosition.x;
		// Example: with the box at x = 50, a pet distance of 60 or more skips it.
		if ((petPosition > itemPosition.x && distancePastBox >= 10f) || itemPosition.y <= -30f)
		{
			SkipSkinner();
		}
	}

	private void SkipSkinner()
	{
		SkinnerManager.ResetSkinnerTime();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Relies on Awake having set instance.
	/// </summary>
	public static void DropBox()
	{
		instance.gameObject.SetActive(true);
	}

	[SerializeField]
	private GameObject _emptyGO;

	[SerializeField]
	private GameObject _notEmptyGO;

	[SerializeField]
	private GameObject _syringeGO;

	[SerializeField]
	private GameObject _coin1GO;

	[SerializeField]
	private GameObject _coin2GO;

	[SerializeField]
	private GameObject _lifeGO;

	private Transform _myTF;

	private Animation anim;

	private bool collected;

	public delegate void ToggleDelegate(bool show = true);
}
