#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. It draws the
    /// entry texture and a cursor beside the selected entry. This also provides
    /// an event that will be raised when the menu entry is selected.
    /// </summary>
    public class MenuEntry
    {
        /// <summary>
        /// Fade amount of the selection highlight, between 0 and 1.
        /// </summary>
        float selectionFade;
        int currentFrame = 0;

        Texture2D texEnabled, texDisabled;
 
        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// When false, Draw uses texDisabled, which the menus here pass as null.
        /// </summary>
        public bool enabled = true;

        /// <summary>
        /// The vertical space the entry takes up, which MenuScreen reads through GetHeight; the
        /// menus here set it to 59 or 75.
        /// </summary>
        public int m_height = 105;

        public MenuEntry(Texture2D pTexEnabled, Texture2D pTexDisabled)
        {
            texEnabled = pTexEnabled;
            texDisabled = pTexDisabled;
        }


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                   GameTime gameTime)
        {
            // Counts updates; Draw swaps the two cursor textures every 5 frames.
            currentFrame++;

            // A full fade takes 0.25 s, at 4 units per second.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                 bool isSelected, GameTime gameTime)
        {
            // Entries without a texture are neither drawn nor given a cursor.
            if (texEnabled == null)
                return;


            if (isSelected)
            {
                double time = gameTime.TotalGameTime.TotalSeconds;

                float pulsate = (float)Math.Sin(time * 6) + 1;

                Texture2D tex = EvraRo.Inst.texMenuFee1;
                if ((currentFrame/5)%2 == 0)
                    tex = EvraRo.Inst.texMenuFee2;
                // The cursor texture is split into two halves, placed on either side of the
                // entry's texture, each offset by 60 px toward the text.
                Rectangle srcRectLeft = new Rectangle(0, 0,tex.Width/2, tex.Height);
                Rectangle srcRectRight = new Rectangle(tex.Width / 2, 0, tex.Width - tex.Width / 2, tex.Height);
                Vector2 originLeft = new Vector2(60F, (tex.Height / 2));
                Vector2 originRight = new Vector2((tex.Width / 2)-60F, (tex.Height / 2));
                Vector2 destLeft = new Vector2(position.X - texEnabled.Width/ 2, position.Y);
                Vector2 destRight = new Vector2(position.X + texEnabled.Width / 2, position.Y);
               EvraRo.Inst.SpriteBatch.Draw(tex, destLeft, srcRectLeft, Color.White, 0, originLeft, new Vector2(1, 1), SpriteEffects.None, 1);
                EvraRo.Inst.SpriteBatch.Draw(tex, destRight, srcRectRight, Color.White, 0, originRight, new Vector2(1, 1), SpriteEffects.None, 1);
            }

            if (enabled)
                EvraRo.Inst.SpriteBatch.Draw(texEnabled, new Rectangle((int)(position.X - texEnabled.Width / 2), (int)(position.Y - texEnabled.Height / 2), texEnabled.Width, texEnabled.Height), Color.White);
            else
                EvraRo.Inst.SpriteBatch.Draw(texDisabled, new Rectangle((int)(position.X - texDisabled.Width / 2), (int)(position.Y - texDisabled.Height / 2), texDisabled.Width, texDisabled.Height), Color.White);
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return m_height;
        }
    }
