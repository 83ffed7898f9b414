/*
 * Covers creating a profile in GenderSelect, buying and choosing characters in CharacterSelection,
 * and the dressed avatar prefab. CharacterTests works through separate runs: NewProfile creates a
 * profile, later runs reuse its data folder, and results are read back from printed output and
 * saved files. AvatarTests instead builds a selection prefab in-process on a fresh data folder and
 * puts hand-made parts on it to check burning, costumes and stats.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>New profile (GenderSelect), character selection and the dressed character prefabs.</summary>
public class CharacterTests
{
    private const string Sanjay = "NickSanjayCharacter_selection(Clone)";

    /// <summary>The first-run profile: Sanjay's card chosen, the name typed, Japan picked, then confirmed.</summary>
    private static readonly string[] NewProfile =
    {
        "send HomeScreen StartMatch", "wait 5", "send " + Sanjay + " OnSelectChooseItem",
        "send GenderSelectUI EnterName", "type Ace", "send Japan OnClick", "send GenderSelectUI ChangeScreen", "wait 3", "show",
    };

    /// <summary>
    /// Index 0 of the split holds the output before the first show, hence p_show + 1; the first
    /// line after the marker is the scene name.
    /// </summary>
    private static string Scene(string p_output, int p_show)
    {
        return p_output.Split("scene: ")[p_show + 1].Split('\n')[0];
    }

    [Fact]
    public void FirstRunCreatesTheProfileFromTheChosenCharacterAndStartsTheTutorial()
    {
        using (Game game = new Game())
        {
            // Three attempts at a name: a single letter, a refused name, then Ace with a country;
            // only the last leaves GenderSelect.
            string output = game.Run("send HomeScreen StartMatch", "wait 5", "show", "send " + Sanjay + " OnSelectChooseItem",
                "send GenderSelectUI EnterName", "type A", "send GenderSelectUI ChangeScreen", "wait 2", "show",
                "type shit head", "send GenderSelectUI ChangeScreen", "wait 2", "show",
                "type Ace", "send Japan OnClick", "send GenderSelectUI ChangeScreen", "wait 3", "show", "quit");

            Assert.Equal("GenderSelect", Scene(output, 0));
            // The first show lists each card's name, price and the avatar string the card is
            // dressed from.
            Assert.Contains("lblName: Spongebob\n  lblPrice: 5000\n  NickSpongebobCharacter_selection(Clone): avatar NickSpongebob,Australia,0,0,8,SpongebobRacket1,0,10,NickSpongebobBody,0", output);
            Assert.Equal("GenderSelect", Scene(output, 1));
            // After the one-letter name the label is back at its prompt and the scene has not
            // changed.
            Assert.Contains("nameLabel: Enter Name\n", output.Split("scene: ")[2]);
            Assert.Equal("GenderSelect", Scene(output, 2));
            // The refused name stays in the label, yet the scene is still GenderSelect.
            Assert.Contains("nameLabel: shit head\n", output.Split("scene: ")[3]);
            Assert.Equal("PlayTutorial", Scene(output, 3));

            // md.dat is split on '|', and field 1 holds the typed name.
            Assert.Equal("Ace", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "md.dat"), '|')[1]);
            // av.dat starts with 0[] and the chosen character's avatar string with Japan, followed
            // by the other characters' strings.
            Assert.StartsWith("0[]NickSanjay,Japan,0,0,8,SanjayRacket1,0,10,NickSanjayBody,0||NickMegan,", string.Join(",", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "av.dat"))));
            Assert.True(File.Exists(Path.Combine(game.DataPath, "ad.dat")));
            Assert.Equal("1", File.ReadAllText(Path.Combine(game.DataPath, "ProfileIndex")));
            // ic.dat holds the head icon made for the new profile.
            Assert.Equal(128, Icon(game).width);
        }
    }

    [Fact]
    public void APlayerWhoFinishedTheTutorialGoesOnToTheAvatarEditor()
    {
        using (Game game = new Game())
        {
            File.WriteAllText(Path.Combine(game.DataPath, "tutorialFinished"), "True");
            // With tutorialFinished written, the same NewProfile steps end in AvatarEditor instead
            // of PlayTutorial.
            Assert.Equal("AvatarEditor", Scene(game.Run(NewProfile), 0));
        }
    }

    [Fact]
    public void ASignedInPlayerIsNamedFromFacebookAndTheNewProfileIsSent()
    {
        using (Game game = new Game())
        {
            // The user file reaches the run through FB_USER, since the started process inherits
            // this process's environment.
            string user = Path.Combine(game.DataPath, "fb.json");
            File.WriteAllText(user, "{\"id\":\"1001\",\"name\":\"Player One\",\"first_name\":\"Player\",\"friends\":[]}");
            Environment.SetEnvironmentVariable("FB_USER", user);
            string output;
            try
            {
                output = game.Run("send NavigationMenu OnClickConnectFacebook", "wait 5", "send HomeScreen StartMatch", "wait 5",
                    "send " + Sanjay + " OnSelectChooseItem", "show", "send GenderSelectUI ChangeScreen", "wait 3", "show", "quit");
            }
            finally
            {
                // Cleared in finally so later runs from this process do not inherit the signed-in
                // user, even if Run throws.
                Environment.SetEnvironmentVariable("FB_USER", null);
            }
            // Signed in, the name comes from the user file, so no name is typed before
            // ChangeScreen.
            Assert.Contains("nameLabel: Player One", output);
            Assert.Contains("Send full profile to server", output);
            Assert.Equal("PlayTutorial", Scene(output, 1));
            // The range [0..2] takes the first two fields, the user id and the name.
            Assert.Equal(new[] { "1001", "Player One" }, SavedDataTests.ReadFields(Path.Combine(game.DataPath, "md.dat"), '|')[0..2]);
        }
    }

    [Fact]
    public void CharacterSelectionBuysWithCoinsAndSavesTheChosenCharacter()
    {
        using (Game game = new Game())
        {
            string[] commands =
            {
                "load CharacterSelection", "wait 4", "show", "send NickSpongebobCharacter_selection(Clone) OnSelectBuyItem", "show",
                "send CharacterSelectionUI ConfirmPurchase Yes", "wait 2", "show", "send CharacterSelectionUI StartMatch", "wait 2", "show", "quit",
            };
            // The profile is made first, in a run of its own, so CharacterSelection starts from a
            // saved profile.
            game.Run(NewProfile);
            string output = game.Run(commands);

            Assert.Contains("lblName: Sanjay and Craig", output.Split("scene: ")[1]);
            // The character asks for 5000 coins; 999,888,777 minus 5000 gives the 999,883,777 of
            // the third show.
            Assert.Contains("moneyLabel: 999,888,777\n  characterPrice: Use 5000 coins.", output);
            Assert.Contains("moneyLabel: 999,883,777", output.Split("scene: ")[3]);
            Assert.Contains("lblName: Spongebob", output.Split("scene: ")[3]);
            Assert.Equal("WorldMap", Scene(output, 3));
            // The first av.dat field now starts with 2[] instead of the 0[] a new profile saves,
            // and the bought character keeps Japan from the profile.
            Assert.StartsWith("2[]", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "av.dat"))[0]);
            Assert.Contains("NickSpongebob,Japan,0,0,10,NickSpongebobBody,0,8,SpongebobRacket1,0", string.Join(",", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "av.dat"))));
            Assert.Equal(128, Icon(game).height);

            string file = Path.Combine(game.DataPath, "ud.dat");
            string[] fields = SavedDataTests.ReadFields(file);
            // Field 3 of ud.dat is the coin count, and 50 is too few for another character.
            fields[3] = "50";
            SavedDataTests.WriteFields(file, fields);
            output = game.Run("load CharacterSelection", "wait 4", "send NickPatrickCharacter_selection(Clone) OnSelectBuyItem", "show",
                "send CharacterSelectionUI ShopScreen", "wait 2", "show", "quit");
            // The refused purchase plays the negative sound and opens no price dialog.
            Assert.Contains("Audio: play ui_negative", output);
            Assert.DoesNotContain("characterPrice", output);
            // The shop button in CharacterSelection leads to AvatarEditor.
            Assert.Equal("AvatarEditor", Scene(output, 1));
        }
    }

    [Fact]
    public void CharacterSelectionWithNoProfileYetStillGoesOnToTheMatchSelect()
    {
        using (Game game = new Game())
        {
            // No profile was ever made, yet StartMatch still leads to WorldMap without throwing.
            string output = game.Run("load CharacterSelection", "wait 4", "send CharacterSelectionUI StartMatch", "wait 2", "show", "quit");

            Assert.Equal("WorldMap", Scene(output, 0));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void ThePlayerSelectDialogSlidesOutFromWhereItStandsInTheScaledUI()
    {
        using (Game game = new Game())
        {
            game.Boot();
            Host.LoadScene("GenderSelect");
            // As under NGUI's root, which scales the UI to the screen, the dialog slides in to a
            // place of its own.
            Transform ui = GameObject.Find("GenderSelectUI").transform;
            ui.localScale = Vector3.one * (2f / 720);
            TweenPosition dialog = ui.Find("playerSelectDialog").GetComponent<TweenPosition>();
            dialog.from = new Vector3(-3000, 200, 0);
            dialog.to = new Vector3(0, 200, 0);
            // After six seconds the dialog stands at (3000, 200, 0), its from point mirrored
            // across the to point, in its own local units, so the parent's 2/720 scale does not
            // shrink the move.
            Host.Run(6);

            Assert.Equal(new Vector3(3000, 200, 0), dialog.transform.localPosition);
        }
    }

    private static Texture2D Icon(Game p_game)
    {
        // ic.dat holds the image bytes in reverse order; reversed back, LoadImage reads them and
        // resizes the 2x2 texture to the icon's size.
        byte[] bytes = File.ReadAllBytes(Path.Combine(p_game.DataPath, "ic.dat"));
        Array.Reverse(bytes);
        Texture2D icon = new Texture2D(2, 2);
        Assert.True(icon.LoadImage(bytes));
        return icon;
    }
}

/// <summary>Rules of the dressed character prefab, in-process.</summary>
public class AvatarTests
{
    /// <summary>
    /// Each call points the engine at a new unique data folder and resets it, so avatars from
    /// earlier tests do not carry over.
    /// </summary>
    private static Avatar Selection(Gender p_gender)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        SceneTable.Install();
        return AvatarLoader.CreateAvatarPrefab_Selection(p_gender);
    }

    /// <summary>
    /// The part is named after its slot and gets the given power and a comma-separated list of
    /// unlocks.
    /// </summary>
    private static T Part<T>(AvatarParts p_slot, int p_power, string p_unlocks) where T : AvatarPart
    {
        T part = ScriptableObject.CreateInstance<T>();
        part.name = p_slot.ToString();
        part.part = p_slot;
        part.shopInfo.stats.power = p_power;
        part.shopInfo.unlocks = p_unlocks;
        return part;
    }

    [Fact]
    public void TheSelectionPrefabWearsTheSavedDataAndGivesAHeadIcon()
    {
        Avatar avatar = Selection(Gender.Female);
        string data = "Female,Japan,1,2,0,FemaleHairPonytail,0,8,FemaleRacket1,0,10,FemaleBody,0";
        // Loading and then saving must give back the same string, character for character.
        avatar.LoadAvatar(new AvatarData(data));

        Assert.Equal(Gender.Female, avatar.gender);
        Assert.Equal(data, avatar.SaveAvatar().Save());
        Assert.Equal("Bip01 R Hand", avatar.FindHandTrophyBone().name);
        Texture2D icon;
        // The head camera's screenshot gives a 128-pixel-wide icon.
        avatar.AddHeadCamera().TakeScreenshot(out icon);
        Assert.Equal(128, icon.width);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void APartPutOnAgainBurnsWithTheCharacter()
    {
        Avatar avatar = Selection(Gender.Male);
        AvatarPartRenderer renderer = avatar.GetComponent<AvatarPartRenderer>();
        Shader burnt = new Shader();
        // Two distinct shaders let the assertion tell the burnt one from the plain one.
        SceneTable.Set(renderer, "diffuseShader", new Shader());
        SceneTable.Set(renderer, "diffuseBurntShader", burnt);
        SkinnedMeshRenderer mesh = new GameObject("shirt", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        mesh.sharedMaterial = new Material((Shader)null);
        AvatarPart shirt = Part<AvatarPart>(AvatarParts.Shirts, 0, "");
        // The part's one component uses the shirt mesh, whose material starts with no shader.
        shirt.components.Add(new AvatarPartComponent { skinnedMeshRenderer = Host.Asset(mesh) });

        // Putting the same part on, off and on again is the case under test: the re-added renderer
        // must still take the burnt shader.
        avatar.AddPart(shirt);
        avatar.RemovePart(AvatarParts.Shirts);
        avatar.AddPart(shirt);
        renderer.Burnt = true;

        Assert.Same(burnt, renderer.rendererHolders[(int)AvatarParts.Shirts].GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.shader);
    }

    [Fact]
    public void ACostumePutsAwayTheClothesItCoversAndWornItemsGiveTheirStatsAndPowers()
    {
        Avatar avatar = Selection(Gender.Male);
        avatar.AddPart(Part<AvatarPart>(AvatarParts.Shirts, 3, "superDash"));
        // The costume is added after the shirt, so it must put away the shirt it covers.
        avatar.AddPart(Part<AvatarCostume>(AvatarParts.Costume, 5, "boomerang,whirlwind"));
        PlayerAttributes stats = null;

        Assert.True(avatar.IsSlotEmpty(AvatarParts.Shirts));
        avatar.CalculateStats(ref stats);
        // Only the costume's power of 5 counts while the shirt is put away.
        Assert.Equal(5, stats.gear.power);
        Assert.Equal(new[] { "boomerang", "whirlwind" }, avatar.GetAvatarUnlockPowers());

        // Taking the costume off brings the shirt back, with its power of 3 and its single unlock.
        avatar.RemoveCostume();
        Assert.False(avatar.IsSlotEmpty(AvatarParts.Shirts));
        avatar.CalculateStats(ref stats);
        Assert.Equal(3, stats.gear.power);
        Assert.Equal(new[] { "superDash" }, avatar.GetAvatarUnlockPowers());
    }
}
