/*
 * Shows game services options on cross-fading pages whose array index matches the GameServicesPage
 * value. The leaderboard and achievement buttons ask GPGSController to log in with that action.
 * The cloud save button moves to its page, and Back on a sub-page returns to the main page instead
 * of closing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;
using CalviNor.UIAnimation;

public class GameServicesPopup : SimplePopup {
    [SerializeField]
    private Localize title;
    [SerializeField]
    private UITweenFadeCrossAnimation[] pages;
    [SerializeField]
    private GameServicesLoginButton loginButton;

    public enum GameServicesPage
    {
        MainPage,
        CloudSave
    }

    GameServicesPage currentPage = GameServicesPage.MainPage;

    public void SwitchPage(int pageIndex)
    {

        int oldIndex = (int)currentPage;

        if (oldIndex != pageIndex)
        {
            // A page must be active before it can fade in. The old page fades out, and the click
            // sound plays even when the index is unchanged.
            if (!pages[pageIndex].gameObject.activeSelf)
            {
                pages[pageIndex].gameObject.SetActive(true);
            }
            pages[pageIndex].FadeIn();
            pages[oldIndex].FadeOut();
            currentPage = (GameServicesPage)pageIndex;
        }
        SoundManager.Instance.Play("UIButtonClick");
    }

    public override void BackAction()
    {
        if (currentPage == GameServicesPage.MainPage)
        {
            base.BackAction();
        }
        else {
            SwitchPage((int)GameServicesPage.MainPage);
        }
    }

    public void OnLeaderboardsButtonPressed()
    {
        SceneInstance<GPGSController>.Instance.LoginInWithAction(GPGSAction.Leaderboard);
    }

    public void OnAchievementsButtonPressed()
    {
        SceneInstance<GPGSController>.Instance.LoginInWithAction(GPGSAction.Achievement);
    }

    public void OnCloudSaveButtonPressed()
    {
        SwitchPage((int)GameServicesPage.CloudSave);
    }

    public void OnLoginButtonPressed()
    {
        if (loginButton)
        {
            loginButton.OnClick();
        }
        Close();
    }
}
