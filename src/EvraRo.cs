/*
 * Runs the game as a single instance that other code reaches through the static Inst property,
 * with a 1280x720 back buffer. Initialize builds the audio engine and banks, loads the situation
 * list, creates the sprite batch and screen manager, loads the shared menu textures into public
 * fields and pushes the intro screen. Each frame, Update drives the screens and then the audio
 * engine, and Draw clears the screen and hands drawing to the screen manager. Music is held as a
 * single cue, so starting a track stops and disposes the one before it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

public class EvraRo : Game
{
    public const int CHECKPOINT_COUNT = 2;
    public const int SITNUM_DEBUT = 1;
    public const int SITNUM_DEATH = 12;
    public const int SITNUM_CONTINUE = 60;
    public const int SITNUM_CONTINUE_2 = 91;
    public const int SITNUM_ENDOFDEMO = 90;
    public const int SITNUM_ENDOFGAME = 137;

    public ContentManager contentImageNow;
    public ContentManager contentImageOptionX;
    public ContentManager contentImageOptionY;
    public ContentManager contentImageOptionA;
    public ContentManager contentImageOptionB;

    private SpriteBatch m_spriteBatch;
    GraphicsDeviceManager m_graphics;
    AudioEngine engine;
    SoundBank m_cueBank;
    WaveBank m_bank;

    public Texture2D texMenu;
    public Texture2D texIntro;

    public Texture2D texBestiaryUnlock;
    

    public Texture2D texEcranAchat;

    public Texture2D texMenuItem_QuitEnabled;

    public Texture2D texMenuItem_CreditsEnabled;

    public Texture2D texMenuItem_BestiaryEnabled;
    
    public Texture2D texMenuItem_NewGameEnabled;
   
    public Texture2D texMenuItem_ContinueDisabled;

    public Texture2D texMenuItem_ContinueEnabled;

    public Texture2D texMenuItem_PurchaseEnabled;
   
    public Texture2D texMenuItem_CheckPoint1;

    public Texture2D texMenuItem_CheckPoint2;

    public Texture2D texBlank;

    public Texture2D texCredits;

    public Texture2D texMenuFee1;
    public Texture2D texMenuFee2;

    StorageDevice m_storageDevice;
    bool m_storageDeviceDiscarded;
    StorageContainer m_storageContainer;

    private Cue m_musicCue;

    private List<Situation> m_situations;

    public ScreenManager ScreenManager;
    public SavedData savedData;

    /// <summary>
    /// Set only in the constructor, so Inst returns null until the game object has been
    /// constructed.
    /// </summary>
    static EvraRo m_inst;

    public static EvraRo Inst
    {
        get { return m_inst; }
    }

    public EvraRo()
    {
        m_inst = this;
        Content.RootDirectory = "Content";
        m_graphics = new GraphicsDeviceManager(this);
        Components.Add(new GamerServicesComponent(this));

        //resize
        m_graphics.PreferredBackBufferWidth = 1280;
        m_graphics.PreferredBackBufferHeight = 720;


    }

    protected override void Initialize()
    {
        base.Initialize();

        // The banks below are tied to this engine, so it must be created first; the cue bank is
        // what PlayMusic and PlaySound draw from.
        engine = new AudioEngine("Content\\Avalis.xgs");

        m_cueBank = new SoundBank(engine, "Content\\Sound Bank.xsb");
        m_bank = new WaveBank(engine, "Content\\Wave Bank.xwb");

        m_situations = SaveEtLoad.Load();

        m_spriteBatch = new SpriteBatch(GraphicsDevice);

        ScreenManager = new ScreenManager();

        m_situations = SaveEtLoad.Load();
        
        // Both managers are locals, so after Initialize the loaded textures are reachable only
        // through the public fields they were assigned to.
        ContentManager contentImage1 = new ContentManager(Inst.Services, "Content");

        ContentManager contentImage2 = new ContentManager(Inst.Services, "Content");

        texIntro = contentImage1.Load<Texture2D>("Images\\_INTRO");
        texMenu = contentImage2.Load<Texture2D>("Images\\SPLASHSCREEN_sans_items");
        this.texMenuFee1 = contentImage2.Load<Texture2D>("Images\\curseurFEE_1");
        this.texMenuFee2 = contentImage2.Load<Texture2D>("Images\\curseurFEE_2");
        this.texMenuItem_QuitEnabled = contentImage2.Load<Texture2D>("Images\\QuitEnabled");
        this.texMenuItem_CreditsEnabled = contentImage2.Load<Texture2D>("Images\\CreditsEnabled");
        this.texMenuItem_BestiaryEnabled = contentImage2.Load<Texture2D>("Images\\BestiaryEnabled");
        this.texMenuItem_NewGameEnabled = contentImage2.Load<Texture2D>("Images\\NewGameEnabled");
        this.texMenuItem_ContinueDisabled = contentImage2.Load<Texture2D>("Images\\ContinueDisabled");
        this.texMenuItem_CheckPoint1 = contentImage2.Load<Texture2D>("Images\\CheckPoint1");
        this.texMenuItem_CheckPoint2 = contentImage2.Load<Texture2D>("Images\\CheckPoint2");
        this.texMenuItem_ContinueEnabled = contentImage2.Load<Texture2D>("Images\\ContinueEnabled");
        this.texMenuItem_PurchaseEnabled = contentImage2.Load<Texture2D>("Images\\PurchaseEnabled");
        this.texBlank = contentImage2.Load<Texture2D>("Images\\blank");
        this.texCredits = contentImage2.Load<Texture2D>("Images\\CREDITS");

        this.texBestiaryUnlock = contentImage2.Load<Texture2D>("Images\\BestiaryUnlocked");

        this.texEcranAchat = contentImage2.Load<Texture2D>("Images\\EcranAchat");



        // The intro is the first screen on the stack and is controlled by the first player.
        ScreenManager.AddScreen(new IntroScreen(), PlayerIndex.One);
    }

    public List<Situation> Situations
    {
        get { return m_situations; }
    }

    public SpriteBatch SpriteBatch
    {
        get { return m_spriteBatch; }
    }

    /// <summary>
    /// The old batch is disposed, so any reference taken earlier from the SpriteBatch property
    /// points at a disposed object; callers must read the property again after a reset.
    /// </summary>
    public void resetSpriteBatch()
    {
        m_spriteBatch.Dispose();
        m_spriteBatch = null;

        m_spriteBatch = new SpriteBatch(GraphicsDevice);
    }

    protected override void UnloadContent()
    {
    }

    protected override void Update(GameTime gameTime)
    {
        // Screens update before the audio engine, so cues started by a screen this frame are
        // processed by the engine update in the same frame.
        ScreenManager.Update(gameTime);

        engine.Update();

        base.Update(gameTime);
    }


    protected override void Draw(GameTime gameTime)
    {
        GraphicsDevice.Clear(Color.CornflowerBlue);

        // Any exception thrown while drawing screens is discarded, and the frame is still finished
        // by base.Draw with whatever was drawn up to that point.
        try
        {
            ScreenManager.Draw(gameTime);
        }
        catch (Exception)
        {
        }

        base.Draw(gameTime);
    }

    public StorageContainer StorageContainer
    {
        get { return m_storageContainer; }
        set { m_storageContainer = value; }
    }


    public StorageDevice StorageDevice
    {
        get { return m_storageDevice; }
        set { m_storageDevice = value; }
    }

    public bool StorageDeviceDiscarded
    {
        get { return m_storageDeviceDiscarded; }
        set { m_storageDeviceDiscarded = value; }
    }

    /// <summary>
    /// Leaves the music alone when that cue is the one playing; otherwise plays it as PlayMusic does.
    /// </summary>
    public void PlayMusicIfNotAlreadyPlaying(string cueName)
    {
        // If cue "x" is still playing, a second request for "x" returns at once; once "x" has
        // finished, IsPlaying is false and the track restarts from the beginning.
        if (m_musicCue != null && m_musicCue.Name == cueName && m_musicCue.IsPlaying)
        {
            return;
        }
        PlayMusic(cueName);
    }

    public void PlayMusic(string cueName)
    {
        if (m_musicCue != null)
        {
            // Errors from stopping are ignored, but the cue is still disposed and cleared, so the
            // field never keeps a cue that has already been stopped.
            try
            {
                m_musicCue.Stop(AudioStopOptions.Immediate);
            }
            catch
            {
            }
            m_musicCue.Dispose();
            m_musicCue = null;
        }
        // If fetching or playing the cue throws, the error is ignored; the field then stays null,
        // or holds the cue if only Play failed.
        try
        {
            m_musicCue = m_cueBank.GetCue(cueName);
            m_musicCue.Play();
        }
        catch
        {
        }
    }

    public void PlaySound(string cueName)
    {
        try
        {
            // The cue plays fire-and-forget, and no handle is kept, so these sounds cannot be
            // stopped later and are not affected by PlayMusic.
            m_cueBank.PlayCue(cueName);
        }
        catch
        {
        }
    }
}
