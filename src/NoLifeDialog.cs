/*
 * Shows the out-of-lives panel, which offers to buy lives, ask friends for help or just close.
 * While isShowing is true, NavigationMenu.Update pushes the countdown to the next life into
 * ShowTime each frame. Every button hides the panel after its action.
 */
using UnityEngine;

public class NoLifeDialog : MonoBehaviour
{
    /// <summary>
    /// Read by NavigationMenu to decide whether to update the countdown.
    /// </summary>
    [HideInInspector]
    public bool isShowing;

    [SerializeField]
    private TweenPosition tweenPosition;
    [SerializeField]
    private GameObject btnBuy;
    [SerializeField]
    private GameObject btnAskFriend;
    [SerializeField]
    private GameObject btnPlay;
    [SerializeField]
    private UILabel timerText;

    public void OnClickBuy()
    {
		BillingController.Instance.PurchaseItem("pack_lives_standard");
        Hide();
    }

    /// <summary>
    /// When connected, moves to the leaderboard unless that scene is already loaded; otherwise
    /// starts the connect flow, which may show the age gate first.
    /// </summary>
    public void OnClickAskFriends()
    {
        if (SocialController.Instance.isConnected)
        {
            if (Application.loadedLevelName != "LeaderboardScreen")
            {
                ScreenBase.current.ChangeScreen("LeaderboardScreen");
            }
        }
        else
        {
            NavigationMenu.current.ShowFacebookConnectDialog();
        }
        Hide();
    }

    public void OnClickPlay()
    {
        Hide();
    }

    public void OnClickClose()
    {
        Hide();
    }

    /// <summary>
    /// Pads each part to two digits; for example, 5 minutes and 7 seconds show as "05:07".
    /// </summary>
    public void ShowTime(int p_remainMins, int p_remainSecs) {
        var strMins = p_remainMins >= 10 ? "" + p_remainMins : "0" + p_remainMins;
        var strSecs = p_remainSecs >= 10 ? "" + p_remainSecs : "0" + p_remainSecs;

        timerText.text = strMins + ":" + strSecs;
    }

    /// <summary>
    /// Clearing isShowing stops the countdown updates; the tween plays backward and the object is
    /// not deactivated.
    /// </summary>
    public void Hide()     {
        isShowing = false;
        tweenPosition.Play(false);
        PanelsKeyController.RemovePanel("NoLifeDialog");
    }

    public void Show()
    {
        gameObject.SetActive(true);
        tweenPosition.Play(true);

        isShowing = true;
        PanelsKeyController.ActivePanel("NoLifeDialog", gameObject);
    }
}
