/*
 * Plays the whole game through Play, which runs real frames and presses buttons on a virtual pad,
 * so each test uses the same input path as a player. Most tests start from ToMenu, which resets
 * the stack and the save. They then walk the story by pressing buttons and reading the private
 * situation number through reflection. Trial mode, the signed-in gamers and the console are
 * static, so the helpers below change them for one action and restore them in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// What the player can do, played through the pad from the intro on, as Program.Main starts it.
/// </summary>
[Collection("Game")]
public class GameTests
{
    /// <summary>
    /// IsType fails the test unless the screen is a GamePlayScreen, and m_sitNum is read by
    /// reflection because it is private.
    /// </summary>
    static int Situation(GameScreen screen)
    {
        return Play.Field<int>(Assert.IsType<GamePlayScreen>(screen), "m_sitNum");
    }

    /// <summary>
    /// Presses the button and waits for the fade to end on the next scene.
    /// </summary>
    static int Follow(Buttons button)
    {
        GameScreen story = Play.Top;
        Play.Press(button);
        // A value other than -1 shows that the screen took the press and started its fade; the
        // wait below ends when the value returns to -1 or the screen leaves the stack.
        Assert.NotEqual(-1, Play.Field<int>(story, "m_buttonPressFrameNum"));
        Func<bool> shown = () => Play.Game.ScreenManager.GetScreens().Contains(story);
        Play.Until(() => Play.Field<int>(story, "m_buttonPressFrameNum") == -1 || !shown());
        return shown() ? Situation(story) : -1;
    }

    static void OutsideTrial(Action action)
    {
        // Guide.IsTrialMode is shared by all tests, so it goes back to true even when the action
        // fails.
        Guide.IsTrialMode = false;
        try
        {
            action();
        }
        finally
        {
            Guide.IsTrialMode = true;
        }
    }

    static string Output(Action action)
    {
        // The Guide stub writes its message boxes and the marketplace to standard output, so tests
        // check that text.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void StartShowsTheIntroWithTheMenuMusic() => Play.Run(() =>
    {
        Assert.IsType<IntroScreen>(Assert.Single(Play.StartScreens));
        Assert.Equal("mainmenu", Play.StartMusic);
        Assert.Equal(1280, Play.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        Assert.Equal(720, Play.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
        Assert.Equal(138, Play.Game.Situations.Count);
    });

    [Fact]
    public void IntroOpensTheStorageAndTheMenuOnAAndQuitsOnB() => Play.Run(() =>
    {
        Play.ToMenu();
        Assert.NotNull(Play.Game.StorageContainer);
        Assert.False(Play.Game.savedData.unlockedContinue);
        Assert.DoesNotContain(Play.Game.ScreenManager.GetScreens(), s => s is IntroScreen);

        Play.Game.ScreenManager.AddScreen(new IntroScreen(), PlayerIndex.One);
        int exits = Play.Exits;
        // Play.Start counts every exit and cancels it, so the game keeps running after B.
        Play.Press(Buttons.B);
        Assert.True(Play.Exits > exits);
        Play.Game.ScreenManager.RemoveScreen(Play.Top);
    });

    [Fact]
    public void MenuMovesAndWrapsWithTheCursorAndFollowsUnlocksAndPurchase() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        EvraRo game = Play.Game;
        Assert.Equal(4, menu.MenuEntries.Count);
        // Up from the first entry wraps to the last, and down from the last wraps back to 0.
        Play.Press(Buttons.DPadUp);
        Assert.Equal(3, menu.selectedEntry);
        Play.Press(Buttons.DPadDown);
        Assert.Equal(0, menu.selectedEntry);
        Play.Press(Buttons.DPadDown);

        // The second entry is centred at y = 280 + 59; the cursor's left half stands 10 to 60
        // pixels left of the 260-pixel entry, and its two pictures alternate every 5 frames.
        Color[] cursor = { Play.Colour(game.texMenuFee1), Play.Colour(game.texMenuFee2) };
        Color first = Play.Pixel(925 - 130 - 35, 339);
        Assert.Contains(first, cursor);
        // Waits for the cursor's picture to change; 12 frames are more than two of its 5-frame
        // alternations.
        Play.Until(() => Play.Pixel(925 - 130 - 35, 339) != first, 12);
        Assert.Contains(Play.Pixel(925 - 130 - 35, 339), cursor);
        Assert.Equal(Play.Colour(game.texMenu), Play.Pixel(925 - 130 - 35, 280));

        game.savedData.unlockedContinue = true;
        game.savedData.unlockedContinue2 = true;
        // After one frame the menu shows five entries for the two unlocks.
        Play.Frames(1);
        Assert.Equal(5, menu.MenuEntries.Count);
        OutsideTrial(() =>
        {
            Play.Frames(1);
            Assert.Equal(0, menu.selectedEntry);
            Assert.Equal(5, menu.MenuEntries.Count);
            Play.Select(menu, 2);
            Assert.Equal(91, Situation(Play.Top));
        });
    });

    [Fact]
    public void StoryFollowsEachButtonsExitAndIgnoresAButtonWithoutOne() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        Play.Select(menu, 0);
        Assert.Equal(1, Situation(Play.Top));
        Assert.Equal("MUSIQUE1", Play.MusicCue().Name);

        Assert.Equal(0, Follow(Buttons.Y));
        Assert.Equal(1, Follow(Buttons.A));
        Assert.Equal(59, Follow(Buttons.X));
        // Situation 59 has no exit on B, so the press is ignored and no fade starts.
        Play.Press(Buttons.B);
        Assert.Equal(-1, Play.Field<int>(Play.Top, "m_buttonPressFrameNum"));
        Assert.Equal(60, Follow(Buttons.A));
    });

    [Fact]
    public void DeathAndEndingReturnToTheMenuOnA() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        Play.Select(menu, 0);
        // B from situation 1 leads to 12, where X does nothing and A leaves the story for the
        // menu.
        Assert.Equal(12, Follow(Buttons.B));
        Play.Press(Buttons.X);
        Assert.Equal(-1, Play.Field<int>(Play.Top, "m_buttonPressFrameNum"));
        Assert.Equal(-1, Follow(Buttons.A));
        Assert.Same(menu, Play.Top);

        Play.Game.savedData.unlockedContinue = true;
        Play.Game.savedData.unlockedContinue2 = true;
        OutsideTrial(() =>
        {
            // The test waits until the returning menu is active and shows the unlocked entries,
            // and only then selects.
            Play.Until(() => menu.MenuEntries.Count == 5 && menu.IsActive);
            Play.Select(menu, 2);
            Assert.Equal(136, Follow(Buttons.X));
            Assert.Equal(137, Follow(Buttons.A));
            Assert.Equal(-1, Follow(Buttons.A));
            Assert.Same(menu, Play.Top);
        });
    });

    [Fact]
    public void ReachingACheckpointSavesItsUnlockAndTheMenuStartsThere() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        Play.Select(menu, 0);
        Follow(Buttons.X);
        Assert.Equal(60, Follow(Buttons.A));
        // Situation 60 sets the save's first byte to 1, and the second byte stays 0.
        Assert.Equal(new byte[] { 1, 0 }, File.ReadAllBytes(Play.SaveFile));

        // keepSave leaves the file in place, so the menu reads it back with five entries, and its
        // second entry starts the story at 60.
        menu = Play.ToMenu(keepSave: true);
        Assert.Equal(5, menu.MenuEntries.Count);
        Play.Select(menu, 1);
        Assert.Equal(60, Situation(Play.Top));

        // Past the trial's end, in the full game, the second checkpoint is saved too.
        OutsideTrial(() =>
        {
            Follow(Buttons.X);
            Assert.Equal(90, Follow(Buttons.A));
            Assert.Equal(91, Follow(Buttons.A));
            Assert.Equal(new byte[] { 1, 1 }, File.ReadAllBytes(Play.SaveFile));
        });
    });

    [Fact]
    public void TrialEndsAtTheBuyScreenWhoseBReturnsToTheMenu() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        Play.Select(menu, 0);
        Follow(Buttons.X);
        Follow(Buttons.A);
        Follow(Buttons.X);
        Assert.Equal(90, Follow(Buttons.A));
        BuyScreen buy = Assert.IsType<BuyScreen>(Play.Top);

        string output = Output(() =>
        {
            // Nobody is signed in, so A shows the rights error; the stub completes its message box
            // at once, and the test waits for the buy screen to return to the top.
            Play.Press(Buttons.A);
            Assert.IsType<NoBuyRightsEcranAchatErrorMenuScreen>(Play.Top);
            Play.Until(() => Play.Top == buy);
        });
        Assert.Contains("Buy privileges required", output);

        // A signed-in gamer who may buy makes A open the marketplace, which the stub only prints,
        // so the buy screen stays on top; the slot is cleared in finally.
        Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer { IsSignedInToLive = true };
        Gamer.SignedInGamers[PlayerIndex.One].Privileges.AllowPurchaseContent = true;
        try
        {
            output = Output(() => Play.Press(Buttons.A));
            Assert.Contains("Marketplace", output);
            Assert.Same(buy, Play.Top);
        }
        finally
        {
            Gamer.SignedInGamers[PlayerIndex.One] = null;
        }

        Play.Press(Buttons.B);
        Assert.Same(menu, Play.Top);
        Assert.DoesNotContain(Play.Game.ScreenManager.GetScreens(), s => s is GamePlayScreen);
    });

    [Fact]
    public void PurchaseFromTheMenuShowsTheNoRightsPopupWithItsMessageBox() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        string output = Output(() =>
        {
            Play.Select(menu, 2);
            Assert.IsType<NoBuyRightsErrorMenuScreen>(Play.Top);
            Play.Until(() => Play.Top == menu);
        });
        Assert.Contains("Buy priviledges required", output);
        Assert.Contains("[Ok]", output);
    });

    [Fact]
    public void CreditsShowTheirPictureAndReturn() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        Play.Select(menu, 1);
        Assert.IsType<CreditsScreen>(Play.Top);
        Assert.Equal(Play.Colour(Play.Game.texCredits), Play.Pixel(640, 360));
        Play.Press(Buttons.A);
        Assert.Same(menu, Play.Top);
    });

    [Fact]
    public void QuitEndsTheGame() => Play.Run(() =>
    {
        MainMenuScreen menu = Play.ToMenu();
        int exits = Play.Exits;
        Play.Select(menu, 3);
        Assert.Equal(exits + 1, Play.Exits);
    });

    [Fact]
    public void SavedFlagsSurviveARestart() => Play.Run(() =>
    {
        Play.ToMenu();
        Play.Game.savedData.unlockedContinue = true;
        Play.Game.savedData.Save();
        // Clearing the device and the container makes the intro open storage again, so the flags
        // must come from the file.
        Play.Game.StorageDevice = null;
        Play.Game.StorageContainer = null;

        MainMenuScreen menu = Play.ToMenu(keepSave: true);
        Assert.True(Play.Game.savedData.unlockedContinue);
        Assert.False(Play.Game.savedData.unlockedContinue2);
        Assert.Equal(5, menu.MenuEntries.Count);
    });

    [Fact]
    public void MusicPlaysOneCueAtATimeAndSoundsOverlap() => Play.Run(() =>
    {
        EvraRo game = Play.Game;
        game.PlayMusic("MUSIQUE1");
        var first = Play.MusicCue();
        // Asking for the name already playing keeps the same cue instead of restarting it.
        game.PlayMusicIfNotAlreadyPlaying("MUSIQUE1");
        Assert.Same(first, Play.MusicCue());
        Assert.True(first.IsPlaying);

        // A different name disposes of the old cue before playing the new one.
        game.PlayMusicIfNotAlreadyPlaying("MUSIQUE2");
        Assert.True(first.IsDisposed);
        Assert.Equal("MUSIQUE2", Play.MusicCue().Name);
        Assert.True(Play.MusicCue().IsPlaying);

        game.PlayMusic("no such cue");
        Assert.Null(Play.MusicCue());

        game.PlaySound("SON1");
        game.PlaySound("SON1");
        // A later sound does not stop an earlier one, so both SON1 cues play, and the unknown name
        // adds none; the engine's active list is private, so it is read by reflection.
        game.PlaySound("no such cue");
        var engine = Play.Field<Microsoft.Xna.Framework.Audio.AudioEngine>(game, "engine");
        var cues = Play.Field<System.Collections.Generic.List<Microsoft.Xna.Framework.Audio.Cue>>(engine, "ActiveCues");
        Assert.Equal(2, cues.Count(c => c.Name == "SON1" && c.IsPlaying));
    });
}
