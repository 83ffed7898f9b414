using System;

/// <summary>
/// Conversions between Gender and the text stored in saves, server rows and the UI.
/// </summary>
public static class GenderUtils
{
    /// <summary>
    /// Carousel order: the two custom characters first, then the guest characters in enum order.
    /// None, Max and All are not playable and are left out.
    /// </summary>
    public static readonly Gender[] sortedGenders = new Gender[]
    {
        Gender.Male,
        Gender.Female,
        Gender.NickSpongebob,
        Gender.NickPatrick,
        Gender.NickKrabs,
        Gender.NickLeonardo,
        Gender.NickRaphael,
        Gender.NickDonatello,
        Gender.NickMichaelangelo,
        Gender.NickSanjay,
        Gender.NickMegan,
        Gender.NickHector,
        Gender.NickSandy
    };

    /// <summary>
    /// Accepts an enum name in any case ("Male", "female") or its number ("1"). Null, empty or
    /// unknown text gives Gender.None.
    /// </summary>
    public static Gender EnumGender(string p_gender)
    {
        Gender l_gender;
        if (p_gender == null || !Enum.TryParse(p_gender.Trim(), true, out l_gender) || !Enum.IsDefined(typeof(Gender), l_gender))
            return Gender.None;
        return l_gender;
    }

    /// <summary>
    /// Display name of a character, as shown on the selection cards and store items: the enum
    /// name without "Nick", or the name the tournament lists give.
    /// </summary>
    public static string GenderToName(Gender p_gender)
    {
        switch (p_gender)
        {
            case Gender.NickKrabs: return "Mr. Krabs";
            case Gender.NickSanjay: return "Sanjay and Craig";
            default: return p_gender.ToString().Replace("Nick", string.Empty);
        }
    }
}
