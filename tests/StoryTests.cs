/*
 * These tests check that SaveEtLoad reads level records in each format version, that TexMan splits
 * picture strips into frames, and that GamePlayScreen shows the right frame of a scene's
 * animation. Load overwrites the level data file with hand-built records, calls SaveEtLoad.Load,
 * and restores the shipped bytes in a finally block. ImageShown sets the screen's private frame
 * counter by reflection, samples one drawn pixel, and matches it against a colour sampled from
 * each strip image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

/// <summary>
/// What the story rests on: the level data's formats, the frame strips and the animation frames.
/// </summary>
[Collection("Game")]
public class StoryTests
{
    /// <summary>
    /// Resolved from the test binary's directory, so the copy of the data next to the build output
    /// is what gets overwritten and restored.
    /// </summary>
    static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "Content", "Data", "AVALIS.EDI");

    /// <summary>
    /// Writes the level data in the given format, loads it through SaveEtLoad, and puts the
    /// shipped file back.
    /// </summary>
    static List<Situation> Load(int version, string[] music, string[] sounds, int cutAfter = 0)
    {
        // Kept before anything is written so the finally block can restore the file even when
        // loading throws.
        byte[] shipped = File.ReadAllBytes(DataFile);
        try
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            // The version leads the file; later fields are written only from their format on: cue
            // names from 8, frame length from 9, sequence from 10, a flag from 11, eight ints from
            // 19.
            writer.Write(version);
            for (int i = 0; i < music.Length; i++)
            {
                // Record i gets id i + 1 and picture S{i}.png, so the second record reads back as
                // "2-S1.png".
                writer.Write(i + 1);
                writer.Write("S" + i + ".png");
                // Links run 2 + i to 5 + i, which gives 3, 4, 5, 6 for the second record.
                foreach (int link in new[] { 2, 3, 4, 5 })
                    writer.Write(link + i);
                if (version >= 8) { writer.Write(music[i]); writer.Write(sounds[i]); }
                if (version >= 9) writer.Write(7);
                if (version >= 10) writer.Write("121");
                if (version >= 11) writer.Write(false);
                for (int j = 0; version >= 19 && j < 8; j++)
                    writer.Write(-1);
            }
            byte[] bytes = data.ToArray();
            // Cutting one byte truncates the last record's final int, so that record is
            // incomplete.
            File.WriteAllBytes(DataFile, bytes[..(bytes.Length - cutAfter)]);
            return SaveEtLoad.Load();
        }
        finally
        {
            File.WriteAllBytes(DataFile, shipped);
        }
    }

    [Theory]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(9)]
    [InlineData(10)]
    [InlineData(11)]
    [InlineData(19)]
    public void EachFormatReadsItsFieldsAndDefaultsTheRest(int version) => Play.Run(() =>
    {
        List<Situation> situations = Load(version, new[] { "MUSIQUE1", "STRESS2" }, new[] { "SON1", "SON2" });
        Assert.Equal(2, situations.Count);
        Situation second = situations[1];
        Assert.Equal("2-S1.png", second.ToString());
        Assert.Equal((3, 4, 5, 6), (second.x, second.y, second.b, second.a));
        // Older formats fall back to empty cue names, frame length 0, sequence "1" and looping.
        Assert.Equal(version >= 8 ? "STRESS2" : "", second.musicCueName);
        Assert.Equal(version >= 8 ? "SON2" : "", second.soundCueName);
        Assert.Equal(version >= 9 ? 7 : 0, second.frameLength);
        Assert.Equal(version >= 10 ? "121" : "1", second.animationSequence);
        Assert.Equal(version < 11, second.loopAnimation);
    });

    [Fact]
    public void CueNamesOutsideTheKnownPrefixesAreClearedAndACutRecordIsDropped() => Play.Run(() =>
    {
        List<Situation> situations = Load(19,
            new[] { "musique3", "MainMenu", "IntroMieux", "drums", "SON1" },
            new[] { "son4", "Stress1", "", "MUSIQUE1", "x" }, cutAfter: 1);
        // Five records were written; the truncated fifth is dropped, and the fourth's "drums" and
        // "MUSIQUE1" are cleared.
        Assert.Equal(4, situations.Count);
        Assert.Equal(new[] { "musique3", "MainMenu", "IntroMieux", "" },
            situations.ConvertAll(s => s.musicCueName));
        Assert.Equal(new[] { "son4", "Stress1", "", "" }, situations.ConvertAll(s => s.soundCueName));

        // With no records, cutting four bytes removes the version too, leaving an empty file.
        Assert.Empty(Load(19, new string[0], new string[0], cutAfter: 4));
        // The shipped file is back in place after the finally block, so the real data loads again.
        Assert.Equal(138, SaveEtLoad.Load().Count);
    });

    [Fact]
    public void FramesRunFromTheStripIntoItsSuite() => Play.Run(() =>
    {
        TexMan strip = new TexMan("SITU004.png");
        Assert.Equal(4, strip.ImgCount);
        Assert.Same(strip.getTex(0), strip.getTex(1));
        Assert.NotSame(strip.getTex(1), strip.getTex(2));
        Assert.Same(strip.getTex(2), strip.getTex(3));
        // Each texture holds two images stacked 720 pixels apart, so images 2 and 3 come from the
        // suite texture.
        Assert.Equal(new[] { 0, 720, 0, 720 }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => strip.getSrcRect(i).Y));
        Assert.Equal(1, new TexMan("SITU005.png").ImgCount);
        Assert.ThrowsAny<Exception>(() => new TexMan("no such picture.png"));
    });

    /// <summary>
    /// The picture GamePlayScreen draws at a frame of the scene, as the index of the strip's image.
    /// </summary>
    static int ImageShown(int situation, int frame)
    {
        GamePlayScreen screen = new GamePlayScreen(situation, PlayerIndex.One);
        typeof(GamePlayScreen).GetField("m_currentFrameNum", System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance).SetValue(screen, frame);
        TexMan picture = Play.Field<TexMan>(screen, "m_texNow");
        Color shown = Play.Pixel(640, 360, screen);
        for (int image = 0; image < picture.ImgCount; image++)
        {
            // Returns -1 when no image's colour matches the drawn pixel.
            if (Play.Colour(picture.getTex(image), picture.getSrcRect(image).Y) == shown)
                return image;
        }
        return -1;
    }

    [Fact]
    public void AnimationsFollowTheirSequenceLoopingOrHoldingTheLastImage() => Play.Run(() =>
    {
        // Situation 1: "1232" at 10 frames an image, looping; 2: "123" at 15, once; 3: "1234"
        // at 10, over a strip of two images and its suite of two; 5: a still.
        Assert.Equal(2, ImageShown(1, 67));
        // Frame 85 is image 8 of the sequence; 8 % 4 = 0 gives '1', image 0. Frame 113 gives 11 %
        // 4 = 3, '2', image 1.
        Assert.Equal(0, ImageShown(1, 85));
        Assert.Equal(1, ImageShown(1, 73 + 40));
        // Frame 100 is past 3 × 15 = 45, so the non-looping sequence holds its last '3', image 2.
        Assert.Equal(2, ImageShown(2, 100));
        // 75 / 10 = 7, and 7 % 4 = 3 gives '4', the suite's second image.
        Assert.Equal(3, ImageShown(3, 75));
        Assert.Equal(1, ImageShown(3, 95));
        Assert.Equal(0, ImageShown(5, 61));
    });
}
