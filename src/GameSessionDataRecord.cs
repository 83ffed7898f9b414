/*
 * Holds one session's game counts, level, experience, rank and start time, and formats them as a
 * text report. Export builds the report from a template whose placeholders it replaces. It returns
 * an empty string while initted is false, and Init and Save have empty bodies.
 */
using UnityEngine;
using System;

public static class GameSessionDataRecord
{
    public static bool initted = false;
    public static long expStart;
    public static int levelStart;
    public static int rankStart;
    public static long expEnd;
    public static int levelEnd;
    public static int rankEnd;

    public static int totalGames;
    public static int totalWins;
    public static int totalLoses;

    public static float timeStart;
    public static float timeEnd;

    public static void Init(long p_exp, int p_level, int p_rank)
    {

    }

    public static string Export()
    {
        if (!initted)
            return string.Empty;

        string data = string.Empty;
        // The braced tokens are placeholders that the Replace calls below fill in.
        data += "===== Game Session: {date} =====\r\n";
        data += "Total Games: {total} -> wins:{wins} / loses:{loses}\r\n";
        data += "Play Time: {time}\r\n";
        data += "Level: {lvl1} -> {lvl2}\r\n";
        data += "Exp: {exp1} -> {exp2}\r\n";
        data += "Rank: {rnk1} -> {rnk2}\r\n";
        data += "\r\n\r\n";

        // time
        float played = Time.realtimeSinceStartup - timeStart;
        // Time is counted from timeStart to now; timeEnd is not used. Example: 125.7 seconds gives
        // 2 mins 5 secs.
        int playMin = Mathf.FloorToInt(played / 60f);
        int playSec = (int)played - (playMin * 60);
        string playTime = string.Empty + playMin + " mins " + playSec + " secs";

        // parse
        data = data.Replace("{date}", DateTime.Today.ToString());

        data = data.Replace("{total}", totalGames.ToString());
        data = data.Replace("{wins}", totalWins.ToString());
        data = data.Replace("{loses}", totalLoses.ToString());
        data = data.Replace("{time}", playTime);

        data = data.Replace("{lvl1}", levelStart.ToString());
        data = data.Replace("{lvl2}", levelEnd.ToString());
        data = data.Replace("{exp1}", expStart.ToString());
        data = data.Replace("{exp2}", expEnd.ToString());
        data = data.Replace("{rnk1}", rankStart.ToString());
        data = data.Replace("{rnk2}", rankEnd.ToString());

        return data;
    }

    public static void Save()
    {

    }
}
