/*
 * Shows a menu of sub-panels one at a time and cycles through them with the arrow keys or the
 * public Next and Previous methods, wrapping at both ends. The static Toggle is the entry point:
 * it hides every panel, moves the menu on or off screen by its local position, and on show resets
 * to the first panel. The link buttons open a page and grant an accessory. The claw machine button
 * hides the menu and returns the pet to normal time.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISubMenu : MonoBehaviour
{
	private static readonly string FACEBOOK_URL = "https://www.facebook.com/examplegamepage/";
	private static readonly string APP_URL = "https://itunes.apple.com/us/app/example-game/id000000000";

	public List<Transform> subPanels = new List<Transform>();

	private Transform _myTF;
	private Transform _currentPanel;
	private int _panelIndex = 0;

	private static UISubMenu _instance;
	/// <summary>
	/// Found in the scene on first use and cached, so the static Toggle can reach the menu without
	/// a prior registration.
	/// </summary>
	public static UISubMenu instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<UISubMenu>();
			}

			return _instance;
		}
	}

	private void Awake()
	{
		_myTF = transform;
	}

	public static void Toggle(bool show = true)
	{
		instance.HideAllPanels();

		// _myTF is normally set in Awake; this covers a Toggle call that arrives before Awake has
		// run.
		if (instance._myTF == null)
		{
			instance._myTF = instance.transform;
		}

		// Hiding moves the menu off screen to (-1000, -2000) instead of deactivating the object.
		instance._myTF.localPosition = show ? Vector3.zero : new Vector3(-1000f, -2000f);

		if (show)
		{
			instance.Reset();
		}
	}

	private void HideAllPanels()
	{
		foreach (Transform panel in subPanels)
		{
			panel.gameObject.SetActive(false);
		}
	}

	private void Reset()
	{
		_panelIndex = 0;
		// Needs at least one entry in subPanels, or indexing throws here.
		SetCurrentPanel(subPanels[_panelIndex]);
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			NextPanel();
		}
		else if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			PreviousPanel();
		}
	}

	public void NextPanel()
	{
		_panelIndex++;

		// Wraps around: with 3 panels, index 2 advances to 0 instead of going out of range.
		if (_panelIndex >= subPanels.Count)
		{
			_panelIndex = 0;
		}

		SetCurrentPanel(subPanels[_panelIndex]);
	}

	public void PreviousPanel()
	{
		_panelIndex--;

		if (_panelIndex < 0)
		{
			_panelIndex = subPanels.Count - 1;
		}

		SetCurrentPanel(subPanels[_panelIndex]);
	}

	private void SetCurrentPanel(Transform panel)
	{
		// Null only before the first panel is shown; after that the previous panel is switched off
		// so only one stays active.
		if (_currentPanel != null)
		{
			_currentPanel.gameObject.SetActive(false);
		}

		_currentPanel = panel;
		_currentPanel.gameObject.SetActive(true);
	}

	public void HideMe()
	{
		Toggle(false);
	}

	public void LikeUsClick()
	{
		float clickTime = Time.timeSinceLevelLoad;
		Application.OpenURL(FACEBOOK_URL);

		if (Time.timeSinceLevelLoad - clickTime <= 1f)
		{
			Application.OpenURL(FACEBOOK_URL);
		}

		AccessoriesHandler.AddAccessory("Cigar");
	}

	public void RateUsClick()
	{
		float clickTime = Time.timeSinceLevelLoad;
		Application.OpenURL(APP_URL);

		if (Time.timeSinceLevelLoad - clickTime <= 1f)
		{
			Application.OpenURL(APP_URL);
		}

		AccessoriesHandler.AddAccessory("Glasses");
	}

	public void ClawMachineClick()
	{
		Toggle(false);
		MyPet.ai.NormalTime();
	}
}
