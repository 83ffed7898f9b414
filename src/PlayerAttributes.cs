/*
 * Models player stats as four layers of AttributeVO points (basic, assign, gear and inPlay), each
 * weighted and summed into a float per stat. Most stats are clamped to 1–2 and the three spins to
 * 0–1. The constructor sets basic points to 100 for the main stats and 1 for the spins. CopyFrom
 * clones three layers from another instance and resets inPlay. SaveOwnAttributes writes basic plus
 * assign values as text, and LoadOwnAttributes reads assign points back from fixed indices.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAttributes
{
    /// <summary>
    /// These weights turn points into stat value. In-play points count half as much as the others.
    /// </summary>
    private const float BASIC_RATE = 0.01f;
    private const float ASSIGN_RATE = 0.01f;
    private const float GEAR_RATE = 0.01f;
    private const float INPLAY_RATE = 0.005f;

    /// <summary>
    /// At ASSIGN_RATE, 100 assigned points add 1.0.
    /// </summary>
    public const int MAX_ASSIGN_POINT = 100;

    public AttributeVO basic;
    public AttributeVO assign;
    public AttributeVO gear;
    public AttributeVO inPlay;

    public PlayerAttributes()
    {
        basic = new AttributeVO();
        assign = new AttributeVO();
        gear = new AttributeVO();
        inPlay = new AttributeVO();

        // 100 basic points times 0.01 puts each main stat at exactly the 1.0 floor.
        basic.power = MAX_ASSIGN_POINT;
        basic.speed = MAX_ASSIGN_POINT;
        basic.stamina = MAX_ASSIGN_POINT;
        basic.accuracy = MAX_ASSIGN_POINT;

        // One basic point gives each spin 0.01, well under its 1.0 ceiling.
        basic.sideSpin = 1;
        basic.topSpin = 1;
        basic.backSpin = 1;

        basic.smash = MAX_ASSIGN_POINT;
        basic.serve = MAX_ASSIGN_POINT;
        basic.trickShotSkill = MAX_ASSIGN_POINT;
        basic.defence = MAX_ASSIGN_POINT;
    }

    #region Property

    public float power
    {
        get
        {
            // Example: basic 100, assign 50, gear 20 and inPlay 10 give 1.0+0.5+0.2+0.05 = 1.75.
            // Past a raw sum of 2 the stat stops rising, and it never falls below 1.
            float v = basic.power * BASIC_RATE + assign.power * ASSIGN_RATE + gear.power * GEAR_RATE + inPlay.power * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float speed
    {
        get
        {
            float v = basic.speed * BASIC_RATE + assign.speed * ASSIGN_RATE + gear.speed * GEAR_RATE + inPlay.speed * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float stamina
    {
        get
        {
            float v = basic.stamina * BASIC_RATE + assign.stamina * ASSIGN_RATE + gear.stamina * GEAR_RATE + inPlay.stamina * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float accuracy
    {
        get
        {
            float v = basic.accuracy * BASIC_RATE + assign.accuracy * ASSIGN_RATE + gear.accuracy * GEAR_RATE + inPlay.accuracy * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float sideSpin
    {
        get
        {
            float v = basic.sideSpin * BASIC_RATE + assign.sideSpin * ASSIGN_RATE + gear.sideSpin * GEAR_RATE + inPlay.sideSpin * INPLAY_RATE;
            // Spins use the 0–1 range instead. With basic 1, reaching 1.0 takes 99 more weighted
            // points.
            return Mathf.Clamp(v, 0.0f, 1.0f);
        }
    }
    public float topSpin
    {
        get
        {
            float v = basic.topSpin * BASIC_RATE + assign.topSpin * ASSIGN_RATE + gear.topSpin * GEAR_RATE + inPlay.topSpin * INPLAY_RATE;
            return Mathf.Clamp(v, 0.0f, 1.0f);
        }
    }
    public float backSpin
    {
        get
        {
            float v = basic.backSpin * BASIC_RATE + assign.backSpin * ASSIGN_RATE + gear.backSpin * GEAR_RATE + inPlay.backSpin * INPLAY_RATE;
            return Mathf.Clamp(v, 0.0f, 1.0f);
        }
    }
    public float smash
    {
        get
        {
            float v = basic.smash * BASIC_RATE + assign.smash * ASSIGN_RATE + gear.smash * GEAR_RATE + inPlay.smash * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float serve
    {
        get
        {
            float v = basic.serve * BASIC_RATE + assign.serve * ASSIGN_RATE + gear.serve * GEAR_RATE + inPlay.serve * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float trickShotSkill
    {
        get
        {
            float v = basic.trickShotSkill * BASIC_RATE + assign.trickShotSkill * ASSIGN_RATE + gear.trickShotSkill * GEAR_RATE + inPlay.trickShotSkill * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }
    public float defence
    {
        get
        {
            float v = basic.defence * BASIC_RATE + assign.defence * ASSIGN_RATE + gear.defence * GEAR_RATE + inPlay.defence * INPLAY_RATE;
            return Mathf.Clamp(v, 1.0f, 2.0f);
        }
    }

    #endregion

    public void LoadGearAttributeFromAvatarData(AvatarData p_avatarData) { }
    public void CopyFrom(PlayerAttributes p_att)
    {
        // Basic, assign and gear come from the source, while inPlay is not taken from it but reset
        // on this instance.
        basic = p_att.basic.Clone();
        assign = p_att.assign.Clone();
        gear = p_att.gear.Clone();
        inPlay.Reset();
    }

    #region Data Io

    public string SaveOwnAttributes()
    {
        // Only basic and assign count here, and the values are not clamped. With defaults and no
        // assigned points, power is written as 1.
        float power = basic.power * BASIC_RATE + assign.power * ASSIGN_RATE;
        float speed = basic.speed * BASIC_RATE + assign.speed * ASSIGN_RATE;
        float stamina = basic.stamina * BASIC_RATE + assign.stamina * ASSIGN_RATE;
        float accuracy = basic.accuracy * BASIC_RATE + assign.accuracy * ASSIGN_RATE;
        float sideSpin = basic.sideSpin * BASIC_RATE + assign.sideSpin * ASSIGN_RATE;
        float topSpin = basic.topSpin * BASIC_RATE + assign.topSpin * ASSIGN_RATE;
        float backSpin = basic.backSpin * BASIC_RATE + assign.backSpin * ASSIGN_RATE;
        float smash = basic.smash * BASIC_RATE + assign.smash * ASSIGN_RATE;
        float serve = basic.serve * BASIC_RATE + assign.serve * ASSIGN_RATE;
        float trickShotSkill = basic.trickShotSkill * BASIC_RATE + assign.trickShotSkill * ASSIGN_RATE;
        float defence = basic.defence * BASIC_RATE + assign.defence * ASSIGN_RATE;

        // This writes 11 comma-separated values in the same stat order as the properties.
        string data = string.Empty;
        data += power + ",";
        data += speed + ",";
        data += stamina + ",";
        data += accuracy + ",";
        data += sideSpin + ",";
        data += topSpin + ",";
        data += backSpin + ",";
        data += smash + ",";
        data += serve + ",";
        data += trickShotSkill + ",";
        data += defence;

        return data;
    }

    public void LoadOwnAttributes(string[] p_data)
    {
        if (p_data == null || p_data.Length == 0)
            return;

        // Assign points are read from indices 5 to 15, so the array must hold at least 16 entries.
        // Indices 0 to 4 are ignored here.
        int assignPower = 5;
        int assignSpeed = 6;
        int assignStamina = 7;
        int assignAccuracy = 8;
        int assignSideSpin = 9;
        int assignTopSpin = 10;
        int assignBackSpin = 11;
        int assignSmash = 12;
        int assignServe = 13;
        int assignTrickShot = 14;
        int assignDefence = 15;

        // Each entry must be a whole number, or int.Parse throws.
        assign.power = int.Parse(p_data[assignPower]);
        assign.speed = int.Parse(p_data[assignSpeed]);
        assign.stamina = int.Parse(p_data[assignStamina]);
        assign.accuracy = int.Parse(p_data[assignAccuracy]);
        assign.sideSpin = int.Parse(p_data[assignSideSpin]);
        assign.topSpin = int.Parse(p_data[assignTopSpin]);
        assign.backSpin = int.Parse(p_data[assignBackSpin]);
        assign.smash = int.Parse(p_data[assignSmash]);
        assign.serve = int.Parse(p_data[assignServe]);
        assign.trickShotSkill = int.Parse(p_data[assignTrickShot]);
        assign.defence = int.Parse(p_data[assignDefence]);

        // The loaded points are then passed to StrictValue with bounds 0 and MAX_ASSIGN_POINT.
        assign.StrictValue(0, MAX_ASSIGN_POINT);
    }

    #endregion
}
