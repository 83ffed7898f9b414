/*
 * Holds exhibition and tournament win and loss counts in two sets of fields and converts them to
 * and from one comma-separated line of eight integers; Load expects the order Save writes.
 */
using UnityEngine;

public class ProfileWinsLoses
{
    public int exhibitionWins;
    public int exhibitionLosses;
    public int tournamentWins;
    public int tournamentLosses;
    public int totalExhibitionWins;
    public int totalExhibitionLosses;
    public int totalTournamentWins;
    public int totalTournamentLosses;

    public void Clear()
    {
        exhibitionWins = 0;
        exhibitionLosses = 0;
        tournamentWins = 0;
        tournamentLosses = 0;
        totalExhibitionWins = 0;
        totalExhibitionLosses = 0;
        totalTournamentWins = 0;
        totalTournamentLosses = 0;
    }

    /// <summary>
    /// Writes the eight counts in declaration order with no trailing comma; all zeros give
    /// "0,0,0,0,0,0,0,0".
    /// </summary>
    public string Save()
    {
        string value = string.Empty;
        value += exhibitionWins + ",";
        value += exhibitionLosses + ",";
        value += tournamentWins + ",";
        value += tournamentLosses + ",";
        value += totalExhibitionWins + ",";
        value += totalExhibitionLosses + ",";
        value += totalTournamentWins + ",";
        value += totalTournamentLosses;
        return value;
    }

    /// <summary>
    /// Reads fields by position, so their order must match Save; fields past the eighth are
    /// ignored, while fewer than eight fields or a field that is not a number makes this throw.
    /// </summary>
    public void Load(string p_data)
    {
        string[] data = p_data.Split(new[] { ',' });
        exhibitionWins = int.Parse(data[0]);
        exhibitionLosses = int.Parse(data[1]);
        tournamentWins = int.Parse(data[2]);
        tournamentLosses = int.Parse(data[3]);
        totalExhibitionWins = int.Parse(data[4]);
        totalExhibitionLosses = int.Parse(data[5]);
        totalTournamentWins = int.Parse(data[6]);
        totalTournamentLosses = int.Parse(data[7]);
    }
}
