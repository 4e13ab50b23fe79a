using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

/// <summary>
/// The game as Program.Main starts it, run a frame at a time on one thread of its own (OpenGL and
/// MonoGame want the thread that made the window), with a virtual pad plugged in through SDL.
/// </summary>
internal static class Play
{
    public static EvraRo Game;
    public static GameScreen[] StartScreens;
    public static string StartMusic;
    public static int Exits;

    static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
    static object s_platform;
    static MethodInfo s_pollEvents;
    static IntPtr s_pad;
    static SetVirtualButton s_setButton;

    delegate int AttachVirtual(int type, int naxes, int nbuttons, int nhats);
    delegate IntPtr JoystickOpen(int index);
    delegate int SetVirtualButton(IntPtr joystick, int button, byte value);

    static Play()
    {
        new Thread(() => { foreach (Action work in s_work.GetConsumingEnumerable()) work(); }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Runs a test's body on the game's thread, starting the game the first time.
    /// </summary>
    public static void Run(Action test)
    {
        ExceptionDispatchInfo error = null;
        using (var done = new ManualResetEventSlim())
        {
            s_work.Add(() =>
            {
                try
                {
                    if (Game == null)
                        Start();
                    test();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                done.Set();
            });
            done.Wait();
        }
        if (error != null)
            error.Throw();
    }

    static void Start()
    {
        StorageDevice.RootFolder = Directory.CreateTempSubdirectory("saves").FullName;
        Game = new EvraRo();
        Game.Exiting += (sender, e) => { Exits++; e.Cancel = true; };
        // One update a frame, however long a test takes between frames.
        Game.IsFixedTimeStep = false;
        Game.RunOneFrame();
        StartScreens = Game.ScreenManager.GetScreens();
        StartMusic = MusicCue().Name;

        s_platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        s_pollEvents = s_platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
        int index = Export<AttachVirtual>(sdl, "SDL_JoystickAttachVirtual")(1, 6, 15, 0);
        s_pad = Export<JoystickOpen>(sdl, "SDL_JoystickOpen")(index);
        s_setButton = Export<SetVirtualButton>(sdl, "SDL_JoystickSetVirtualButton");
        Frames(3);
    }

    static T Export<T>(IntPtr library, string name)
    {
        return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            s_pollEvents.Invoke(s_platform, null);
            Game.RunOneFrame();
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after max frames.
    /// </summary>
    public static void Until(Func<bool> condition, int max = 300)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < max, "the game did not get there in " + max + " frames");
            Frames(1);
        }
    }

    /// <summary>
    /// Holds the button for two frames, then lets go.
    /// </summary>
    public static void Press(Buttons button)
    {
        int sdlButton = Array.IndexOf(new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton,
            Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight }, button);
        s_setButton(s_pad, sdlButton, 1);
        Frames(2);
        s_setButton(s_pad, sdlButton, 0);
        Frames(1);
    }

    public static GameScreen Top
    {
        get { GameScreen[] screens = Game.ScreenManager.GetScreens(); return screens[screens.Length - 1]; }
    }

    public static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); ; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
                return (T)field.GetValue(owner);
        }
    }

    public static Cue MusicCue()
    {
        return Field<Cue>(Game, "m_musicCue");
    }

    public static string SaveFile
    {
        get { return Path.Combine(StorageDevice.RootFolder, "Labyrinth X", "SavedData.sd"); }
    }

    /// <summary>
    /// Clears the stack and the save, shows the intro as the game does, and presses A on it.
    /// </summary>
    public static MainMenuScreen ToMenu(bool keepSave = false)
    {
        if (!keepSave && File.Exists(SaveFile))
            File.Delete(SaveFile);
        foreach (GameScreen screen in Game.ScreenManager.GetScreens())
            Game.ScreenManager.RemoveScreen(screen);
        Game.ScreenManager.AddScreen(new IntroScreen(), PlayerIndex.One);
        Frames(1);
        Press(Buttons.A);
        Assert.True(Top is MainMenuScreen, string.Join(",", Game.ScreenManager.GetScreens().Select(s => s.GetType().Name)));
        MainMenuScreen menu = (MainMenuScreen)Top;
        Until(() => menu.ScreenState == ScreenState.Active);
        return menu;
    }

    /// <summary>
    /// Moves the menu's selection down to the entry and selects it.
    /// </summary>
    public static void Select(MenuScreen menu, int entry)
    {
        while (menu.selectedEntry != entry)
            Press(Buttons.DPadDown);
        Press(Buttons.A);
    }

    /// <summary>
    /// Draws the stack (or one screen) into a 1280x720 target and reads one pixel of it.
    /// </summary>
    public static Color Pixel(int x, int y, GameScreen screen = null)
    {
        GraphicsDevice device = Game.GraphicsDevice;
        using (var target = new RenderTarget2D(device, 1280, 720))
        {
            device.SetRenderTarget(target);
            GameTime time = new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(1 / 60.0));
            if (screen == null)
                Game.ScreenManager.Draw(time);
            else
                screen.Draw(time);
            device.SetRenderTarget(null);
            Color[] pixel = new Color[1];
            target.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }
    }

    /// <summary>
    /// The colour a flat placeholder texture has at row y.
    /// </summary>
    public static Color Colour(Texture2D texture, int y = 0)
    {
        Color[] pixel = new Color[1];
        texture.GetData(0, new Rectangle(0, y, 1, 1), pixel, 0, 1);
        return pixel[0];
    }
}
