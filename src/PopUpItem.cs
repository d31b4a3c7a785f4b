/*
 * A UI popup that appears over a world position and flies to the coin or score counter while
 * shrinking. When it arrives it refreshes that counter and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class PopUpItem : MonoBehaviour
{
    #region Inspector
    [SerializeField] private GameObject _popGO;
    [SerializeField] private PopUpType _popUpType = PopUpType.Point;
    #endregion

    #region Properties
    public PopUpType popUpType{
        get{ return _popUpType; }
    }
    #endregion

    #region Members
    private Vector2 _spawnPos = Vector2.zero;
    #endregion

    #region Methods

    /// <summary>
    /// Call this right after creating the popup. Start runs on a later frame, so the position is
    /// set before the coroutine reads it.
    /// </summary>
    public void Init(Vector2 spawnPos)
    {
        _spawnPos = spawnPos;
    }

    void Start()
    {
        StartCoroutine(MoveCoroutine());
    }

    IEnumerator MoveCoroutine()
    {
        // Waiting until the end of the frame lets layout and camera update before the popup is
        // placed.
        yield return new WaitForEndOfFrame();

        NGUIMath.OverlayPosition(transform, _spawnPos, Camera.main);
        _popGO.SetActive(true);

        yield return new WaitForEndOfFrame();

        Vector2 endPos = Vector2.zero;
        if (_popUpType == PopUpType.Coin)
        {
            endPos = UIGameplay.coinValuePos;
        }
        else 
        {
            // Every type other than Coin flies to the score counter.
            endPos = UIGameplay.scoreValuePos;
        }

        GameObject myGO = gameObject;
        LeanTween.move(myGO, endPos, 1f).setEase(LeanTweenType.easeInBack);
        LeanTween.scale(myGO, transform.localScale * 0.5f, 1f);
        // Fires just after the one-second move ends, so the counter updates as the popup arrives.
        LeanTween.delayedCall(1.01f, EndOfMoveTween);
    }

    void EndOfMoveTween()
    {
        if (_popUpType == PopUpType.Coin)
        {
            GameplayUIManager.UpdateMoney();
        }
        else
        {
            GameplayUIManager.UpdateScore();
        }

        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    #endregion
}
