/*
 * Keeps the intro screen it was built with and offers LoadData, which the intro screen's
 * constructor runs on a separate thread.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

    class GameLoader 
    {
        IntroScreen m_introScreen = null;

        public GameLoader(IntroScreen pIntroScreen)
        {
            m_introScreen = pIntroScreen;
        }
        
        public void LoadData()
        {
        }
 }
