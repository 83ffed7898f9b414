using UnityEngine;

/// <summary>
/// Dialog telling the player last week's leaderboard rank and the coins it earned (the top three
/// are paid by NavigationMenu.NewRankingRewardWeek). It closes like any LoadingDialog, running
/// actionWhenClose, which is set after Show.
/// </summary>
public class WeeklyLeaderboardRewardDialog : LoadingDialog
{
    public void Show(int p_rank)
    {
        Show(GetRewardText(p_rank), false, true);
    }

    /// <summary>
    /// Example: rank 2 gives "You finished #2 on last week's leaderboard!\nYou win 300 coins!".
    /// </summary>
    private static string GetRewardText(int p_rank)
    {
        int l_coins = GetRewardCoins(p_rank);
        if (l_coins > 0)
            return "You finished #" + p_rank + " on last week's leaderboard!\nYou win " + l_coins + " coins!";
        if (p_rank > 0)
            return "You finished #" + p_rank + " on last week's leaderboard.\nFinish in the top 3 to win coins!";
        return "A new leaderboard week has started.\nFinish in the top 3 to win coins!";
    }

    private static int GetRewardCoins(int p_rank)
    {
        switch (p_rank)
        {
            case 1: return GameConfig.WEEKLY_REWARD_RANK_1;
            case 2: return GameConfig.WEEKLY_REWARD_RANK_2;
            case 3: return GameConfig.WEEKLY_REWARD_RANK_3;
            default: return 0;
        }
    }
}
