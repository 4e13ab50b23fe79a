/*
 * Reads situation records from a binary data file in title storage into a list. The first int is a
 * format version, followed by records read until the stream ends, with each record's optional
 * fields present only from certain versions on. Any failure ends reading and returns the records
 * built so far, or an empty list if the file cannot be opened.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;

    public class SaveEtLoad
    {
        /// <summary>
        /// Appended to the content root directory to form the path opened through TitleContainer.
        /// </summary>
        const string FILENAME = @"\Data\AVALIS.EDI";
        public static List<Situation> Load()
        {
            var allSitus = new List<Situation>();
            

            try
            {
                var reader = new BinaryReader(TitleContainer.OpenStream(EvraRo.Inst.Content.RootDirectory + FILENAME));
                // Read once per file; it decides which optional fields every record holds.
                var aFileFormatVersion = reader.ReadInt32();
                try
                {
                    // The loop ends only through an exception, normally end of stream; a record
                    // cut short is dropped because Add runs after all of its reads.
                    while (true)
                    {
                        var sitNb = reader.ReadInt32();
                        var sitImageName = reader.ReadString();
                        var sitX = reader.ReadInt32();
                        var sitY = reader.ReadInt32();
                        var sitB = reader.ReadInt32();
                        var sitA = reader.ReadInt32();
                        // Defaults for older versions: no music or sound, frame length 0,
                        // animation sequence "1", and looping on.
                        var sitMusique = "";
                        var sitSon = "";
                        var sitFrameLength = 0;
                        var sitAnimationSequence = "1";
                        if (aFileFormatVersion >= 8)
                        {
                            sitMusique = reader.ReadString();
                            sitSon = reader.ReadString();
                            // Music names are kept only if they start with one of four prefixes in
                            // any letter case, so "musique3" becomes "MUSIQUE3" and passes, while
                            // any other name becomes an empty string.
                            if (!sitMusique.ToUpper().StartsWith("MUSIQUE") && !sitMusique.ToUpper().StartsWith("MAINMENU") && !sitMusique.ToUpper().StartsWith("STRESS") && !sitMusique.ToUpper().StartsWith("INTROMIEUX"))
                            {
                                sitMusique = "";
                            }
                            // Sound names follow the same rule, with two allowed prefixes.
                            if (!sitSon.ToUpper().StartsWith("SON") && !sitSon.ToUpper().StartsWith("STRESS"))
                            {
                                sitSon = "";
                            }
                        }
                        if (aFileFormatVersion >= 9)
                        {
                            sitFrameLength = reader.ReadInt32();
                        }
                        if (aFileFormatVersion >= 10)
                        {
                            sitAnimationSequence = reader.ReadString();
                        }
                        bool sitLoopAnimation = true;
                        if (aFileFormatVersion >= 11)
                        {
                            sitLoopAnimation = reader.ReadBoolean();
                        }

                        if (aFileFormatVersion >= 19)
                        {
                            // From version 19 on, eight ints are read and thrown away so the
                            // reader stays aligned with the next record.
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                        }

                        allSitus.Add(new Situation(sitNb, sitImageName, sitX, sitY, sitB, sitA, sitMusique, sitSon, sitFrameLength, sitAnimationSequence, sitLoopAnimation));
                    }
                }
                catch
                {
                   //nuffin
                }
                // Reached after the inner catch ends the loop; if opening the stream fails,
                // control goes straight to the outer catch.
                reader.Close();
            }

            catch
            {
                //nuffin
            }
            return allSitus;
        }
    }
