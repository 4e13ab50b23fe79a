/*
 * Holds two unlock flags for the continue menu entries, stored in the game's storage container as
 * two booleans in a file named "SavedData.sd". Load and Save swallow every error, so with no
 * container or no file the flags keep their current values, which are false on a new instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

    public class SavedData
    {
        public bool unlockedContinue;
        public bool unlockedContinue2;

        public SavedData()
        {
        }

        public void Load()
        {
            try
            {
                BinaryReader br = new BinaryReader(EvraRo.Inst.StorageContainer.OpenFile("SavedData.sd", FileMode.Open));
                try
                {
                    unlockedContinue = br.ReadBoolean();
                    // The read order must match the write order in Save: continue first, then
                    // continue 2.
                    unlockedContinue2 = br.ReadBoolean();
                }
                finally
                {
                    br.Close();
                }
            }
            catch { }
        }

        public void Save()
        {
            try
            {
                // FileMode.Create replaces any earlier file, so each save writes the two flags
                // afresh.
                BinaryWriter bw = new BinaryWriter(EvraRo.Inst.StorageContainer.OpenFile("SavedData.sd", FileMode.Create));
                try
                {
                    bw.Write(unlockedContinue);
                    bw.Write(unlockedContinue2);
                    bw.Flush();
                }
                finally
                {
                    bw.Close();
                }
            }
            catch { }
        }

    }
