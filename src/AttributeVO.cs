/*
 * All bulk work runs through one fixed order. GetValues copies the fields into an array, a method
 * changes that array, and SetValues writes it back. That order is also the save format shared by
 * LoadAttributes and SaveAttributes, and the element-wise pairing used by isDifferent, Add and
 * Subtract. A new field has to go into GetValues, SetValues and the length in Reset together.
 */
using System;

/// <summary>
/// Eleven raw attribute points. The arithmetic methods change this instance and return it, so
/// calls chain on a Clone without touching the original.
/// </summary>
[Serializable]
public class AttributeVO
{
    public int power;
    public int speed;
    public int stamina;
    public int accuracy;
    public int sideSpin;
    public int topSpin;
    public int backSpin;
    public int smash;
    public int serve;
    public int trickShotSkill;
    public int defence;

    public AttributeVO Clone()
    {
        AttributeVO l_copy = new AttributeVO();
        l_copy.SetValues(GetValues());
        return l_copy;
    }

    public void Reset()
    {
        // A new int[11] is all zeros, so every attribute becomes 0.
        SetValues(new int[11]);
    }

    /// <summary>
    /// Clamps every value into p_min..p_max.
    /// </summary>
    public void StrictValue(int p_min, int p_max)
    {
        int[] l_values = GetValues();
        for (int i = 0; i < l_values.Length; i++)
        {
            // Example: with p_min 0 and p_max 10, -3 becomes 0 and 14 becomes 10. If p_min exceeds
            // p_max, every value ends up p_max.
            l_values[i] = Math.Min(Math.Max(l_values[i], p_min), p_max);
        }
        SetValues(l_values);
    }

    /// <summary>
    /// Reads the values in SaveAttributes order. Missing or empty entries leave their value as it
    /// is.
    /// </summary>
    public void LoadAttributes(string[] p_data)
    {
        if (p_data == null)
            return;

        int[] l_values = GetValues();
        // Stops at the shorter of the eleven values and the data. A short array sets only the
        // leading fields, and extra entries are ignored.
        for (int i = 0; i < l_values.Length && i < p_data.Length; i++)
        {
            if (p_data[i] != null && p_data[i].Trim() != string.Empty)
                l_values[i] = int.Parse(p_data[i]);
        }
        SetValues(l_values);
    }

    /// <summary>
    /// "power,speed,stamina,accuracy,sideSpin,topSpin,backSpin,smash,serve,trickShotSkill,defence",
    /// for example "10,0,5,0,0,0,0,0,0,0,0".
    /// </summary>
    public string SaveAttributes()
    {
        return string.Join(",", Array.ConvertAll(GetValues(), v => v.ToString()));
    }

    public bool isDifferent(AttributeVO p_other)
    {
        // A null other counts as different.
        if (p_other == null)
            return true;

        int[] l_mine = GetValues();
        int[] l_other = p_other.GetValues();
        for (int i = 0; i < l_mine.Length; i++)
        {
            if (l_mine[i] != l_other[i])
                return true;
        }
        return false;
    }

    public AttributeVO SwitchNegative()
    {
        int[] l_values = GetValues();
        for (int i = 0; i < l_values.Length; i++)
        {
            l_values[i] = -l_values[i];
        }
        SetValues(l_values);
        // Returns this, so a.Clone().SwitchNegative() gives the negation without changing a.
        return this;
    }

    public AttributeVO Subtract(AttributeVO p_other)
    {
        return Combine(p_other, -1);
    }

    public AttributeVO Add(AttributeVO p_other)
    {
        return Combine(p_other, 1);
    }

    private AttributeVO Combine(AttributeVO p_other, int p_sign)
    {
        // A null other leaves the values as they are and still returns this, so a chain keeps
        // going.
        if (p_other == null)
            return this;

        int[] l_values = GetValues();
        int[] l_other = p_other.GetValues();
        for (int i = 0; i < l_values.Length; i++)
        {
            // Example: power 5 Subtract power 3 uses sign -1, giving 5 + (-1 × 3) = 2.
            l_values[i] += p_sign * l_other[i];
        }
        SetValues(l_values);
        return this;
    }

    private int[] GetValues()
    {
        // A new array on every call, so callers may change it without touching the fields.
        return new int[] { power, speed, stamina, accuracy, sideSpin, topSpin, backSpin, smash, serve, trickShotSkill, defence };
    }

    private void SetValues(int[] p_values)
    {
        // Expects at least eleven entries. A shorter array throws IndexOutOfRangeException part
        // way, after the earlier fields are already written.
        power = p_values[0];
        speed = p_values[1];
        stamina = p_values[2];
        accuracy = p_values[3];
        sideSpin = p_values[4];
        topSpin = p_values[5];
        backSpin = p_values[6];
        smash = p_values[7];
        serve = p_values[8];
        trickShotSkill = p_values[9];
        defence = p_values[10];
    }
}
