/*
 * Loads a strip of 1280 by 720 frames stacked vertically in one texture, optionally continued in a
 * second texture whose name ends in "suite", and maps a frame index to a texture and a source
 * rectangle. Both textures belong to a private content manager that Unload releases.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

   public class TexMan
    {
        Texture2D tex = null;
        Texture2D texSuite = null;
        ContentManager cm;

        private int firstTexImgCount;
        public int ImgCount = 1;


        public TexMan(string pFileName)
        {
            cm = new ContentManager (EvraRo.Inst.Services, "Content");
            // The last four characters are cut off as the extension, so "foo.png" loads
            // "Images\foo".
            tex = cm.Load<Texture2D>("Images\\" + pFileName.Substring(0,pFileName.Length-4));
            try
            {
                // The continuation texture is optional; if it fails to load, it stays null.
                texSuite = cm.Load<Texture2D>("Images\\"+pFileName.Substring(0, pFileName.Length - 4)+"suite");
            }
            catch { }
            // Integer division counts whole frames, so a height of 2160 gives 3.
            ImgCount = tex.Height / 720;
            firstTexImgCount = ImgCount;
            if (texSuite != null)
                ImgCount += texSuite.Height / 720;
        }

        public Rectangle getSrcRect(int texIdx)
        {
            int decal = 720 * texIdx;
            // Indexes past the first texture restart at the top of the continuation; with 3 frames
            // in the first texture, index 4 gives an offset of 2880 − 2160 = 720, the second frame
            // of the continuation.
            if (texIdx >= firstTexImgCount)
                decal -= 720 * firstTexImgCount;
            return new Rectangle(0, decal, 1280, 720);
        }

        public Texture2D getTex(int texIdx)
        {
            if (texIdx >= firstTexImgCount)
                return texSuite;
            return tex; 
        }


        public void Unload()
        {
            cm.Unload();
            cm.Dispose();
            tex.Dispose();
            if (texSuite != null)
            texSuite.Dispose();
        }


  }
