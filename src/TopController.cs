/*
 * Forwards top bar button presses to static managers: info popup, coin shop, energy shop and bar,
 * screenshot, syringe generation, skipping all tutorials and the all-time distance leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TopController : MonoBehaviour
{
    public void OnInfoClick()
    {
        InfoPopUp.ToggleInfo();
    }

    public void OnCoinsClick()
    {
        ShopManager.CenterOnCoinShop();
    }

    public void OnEnergyBarClick()
    {
        // Both energy handlers call with the default argument, so they always request showing and
        // never hiding.
        EnergyManager.ToggleUIEnergyShop();
    }

    public void OnTopHiddenButtonClick()
    {
        EnergyManager.ToggleUIEnergyBar();
    }

    public void OnCameraClick()
    {
        ShareManager.TakeScreenshot();
    }

    public void OnResetShopClick()
    {
        ShopManager.DebugGenerateSyringeForSale();
    }

    public void OnSkipTutorialClick()
    {
        TutorialManager.FinishAllTutorial();
    }

    public void OnRankClick()
    {
        GameCenterPlayGamesManager.ShowLeaderboard(LeaderboardName.Distance, TimeScope.AllTime);
    }
}
