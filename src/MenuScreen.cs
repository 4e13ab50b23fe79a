/*
 * Base for screens that show a vertical list of menu entries with one selected at a time. Input
 * moves the selection with wraparound and fires the selected entry only when it is enabled. Update
 * and Draw walk the entries in order and flag only the selected one as active, and only while the
 * screen itself is active. Draw slides the whole list sideways during transitions and stacks each
 * entry below the previous one by its reported height.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public abstract class MenuScreen : GameScreen
{
    /// <summary>
    /// Index into menuEntries of the highlighted entry; it is public, so other code can move the
    /// highlight directly.
    /// </summary>
    public int selectedEntry = 0;
    string menuTitle;
    public bool drawBlood = true;
    public Vector2 FirstItemPos = new Vector2(930, 150);
    public bool DoTransition = true;
    public IList<MenuEntry> MenuEntries
    {
        get { return menuEntries; }
    }

    List<MenuEntry> menuEntries = new List<MenuEntry>();
    public MenuScreen(string menuTitle)
    {
        this.menuTitle = menuTitle;
        TransitionOnTime = TimeSpan.FromSeconds(0.5);
        TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }

    public override void HandleInput(InputState input)
    {
        if (input.IsMenuUp(ControllingPlayer))
        {
            selectedEntry--;

            // Up from the first entry wraps to the last: with three entries, 0 becomes -1 and then
            // 2.
            if (selectedEntry < 0)
            {
                selectedEntry = menuEntries.Count - 1;
            }
        }

        if (input.IsMenuDown(ControllingPlayer))
        {
            selectedEntry++;

            // Down past the last entry wraps back to 0.
            if (selectedEntry >= menuEntries.Count)
            {
                selectedEntry = 0;
            }
        }

        PlayerIndex playerIndex;

        // Selection fires only for enabled entries, so a disabled entry can stay highlighted
        // without acting.
        if (input.IsMenuSelect(ControllingPlayer, out playerIndex) && MenuEntries[selectedEntry].enabled)
        {
            OnSelectEntry(selectedEntry, playerIndex);
        }
    }

    /// <summary>
    /// Forwards to the entry at selectedEntry rather than entryIndex, and only when that index lies
    /// inside the list.
    /// </summary>
    protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
    {
        if (selectedEntry < menuEntries.Count)
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);        
    }

    protected virtual void OnCancel(PlayerIndex playerIndex)
    {
        ExitScreen();
    }

    /// <summary>
    /// Has the event handler signature so it can be subscribed to an entry's event, and routes to
    /// the virtual overload.
    /// </summary>
    protected void OnCancel(object sender, PlayerIndexEventArgs e)
    {
        OnCancel(e.PlayerIndex);
    }

    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        for (int i = 0; i < menuEntries.Count; i++)
        {
            bool isActive = IsActive && (i == selectedEntry);
            menuEntries[i].Update(this, isActive, gameTime);
        }
    }

    public override void Draw(GameTime gameTime)
    {
                
        // Calcule de l'illustration de la position des Menus
        Vector2 itemsPosition = FirstItemPos;

        // Squaring TransitionPosition eases the slide: at 0.5 the factor is 0.25, shifting items
        // 64 px right while transitioning on and 256 px in other states.
        float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
        
        if (DoTransition)
        {
            if (ScreenState == ScreenState.TransitionOn)
                itemsPosition.X += transitionOffset * 256;
            else
                itemsPosition.X += transitionOffset * 1024;
        }

        EvraRo.Inst.SpriteBatch.Begin();
        for (int i = 0; i < menuEntries.Count; i++)
        {
            MenuEntry menuEntry = menuEntries[i];

            bool isActive = IsActive && (i == selectedEntry);

            menuEntry.Draw(this, itemsPosition, isActive, gameTime);

            // Each entry's Y is FirstItemPos.Y plus the heights of all earlier entries.
            itemsPosition.Y += menuEntry.GetHeight(this);
        }        
        EvraRo.Inst.SpriteBatch.End();
    }
}
