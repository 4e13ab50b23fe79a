/*
 * Shows one situation of a branching, image-driven story at a time and lets the player pick the
 * next situation with the A, B, X or Y button. The constructor and every later choice go through
 * refreshFromSitNum, which swaps the current texture, preloads one texture per available choice,
 * plays cues and records unlocks. HandleInput counts frames and latches the first acceptable
 * button press. After FADE_LENGTH frames it sets m_sitNum to the chosen situation and calls
 * refreshFromSitNum with that choice's preloaded texture. Draw uses the same frame counter to pick
 * animation frames, to fade out after a press and to fade back in after a switch.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


public class GamePlayScreen : GameScreen
{
    /// <summary>
    /// Frames between a latched press and the switch; at 6 fade units per frame, 40 frames reach
    /// 240 of 255, so the screen is almost black when it changes.
    /// </summary>
    const int FADE_LENGTH = 40 ;
    int m_sitNum;

    const Buttons buttonA = Buttons.A;
    const Buttons buttonB = Buttons.B;
    const Buttons buttonX = Buttons.X;
    const Buttons buttonY = Buttons.Y;

    /// <summary>
    /// The four choice textures are loaded ahead of time so a switch only hands one of them to
    /// refreshFromSitNum, and m_texLast keeps the previous image alive for one more switch.
    /// </summary>
    TexMan m_texLast, m_texNow, m_texX, m_texY, m_texA, m_texB;

    /// <summary>
    /// -1 means no button has been latched yet; otherwise it holds the m_currentFrameNum value at
    /// the press.
    /// </summary>
    int m_buttonPressFrameNum = -1 ;

    Buttons m_buttonPressed = Buttons.A;

    /// <summary>
    /// Advanced in HandleInput rather than Update and reset to 0 on each switch, so animation and
    /// fade timing restart with every situation.
    /// </summary>
    int m_currentFrameNum;


    PlayerIndex m_playerIndex;

    /// <summary>
    /// Counts down in Update; Draw shows the unlock image fully above 30 and fades it out below
    /// that.
    /// </summary>
    int m_timeLeftToDisplayUnlock = 0;

    public GamePlayScreen(int pSituationNumber, PlayerIndex playerIndex)
    {
        m_playerIndex = playerIndex;
        m_sitNum = pSituationNumber;
        refreshFromSitNum(new TexMan(EvraRo.Inst.Situations[pSituationNumber].imageName));
        
    }
    
    /// <summary>
    /// Must be called first when setting a new situation
    /// </summary>
    private void refreshFromSitNum(TexMan texNow)
    {
        // On the first call m_texLast is null, so the empty catch lets the call pass; later it
        // frees the image from two switches ago.
        try { m_texLast.Unload(); } catch { } ;
        m_texLast = m_texNow;

        m_texNow = texNow;

        // The chosen choice texture is now m_texNow, so it must not be unloaded with the unused
        // choices.
        if (m_texNow != m_texX) { try { m_texX.Unload() ; } catch { } }
        if (m_texNow != m_texY) { try { m_texY.Unload() ; } catch { } }
        if (m_texNow != m_texA) { try { m_texA.Unload() ; } catch { } }
        if (m_texNow != m_texB) { try { m_texB.Unload() ; } catch { } }

        m_texX = null;
        m_texY = null;
        m_texA = null;
        m_texB = null;

        // m_sitNum must already point at the new situation, since every lookup below reads it.
        if (EvraRo.Inst.Situations[m_sitNum].musicCueName != "")
        {
            EvraRo.Inst.PlayMusic(EvraRo.Inst.Situations[m_sitNum].musicCueName);
        }

        if (EvraRo.Inst.Situations[m_sitNum].soundCueName != "")
        {
            EvraRo.Inst.PlaySound(EvraRo.Inst.Situations[m_sitNum].soundCueName);
        }

        // Choice fields are 1-based with 0 meaning no choice, so x = 5 loads the image of
        // Situations[4].
        if (EvraRo.Inst.Situations[m_sitNum].x > 0)
        {
            m_texX = new TexMan(EvraRo.Inst.Situations[EvraRo.Inst.Situations[m_sitNum].x - 1].imageName);
        }

        if (EvraRo.Inst.Situations[m_sitNum].y > 0)
        {
            m_texY = new TexMan(EvraRo.Inst.Situations[EvraRo.Inst.Situations[m_sitNum].y - 1].imageName);
        }

        if (EvraRo.Inst.Situations[m_sitNum].a > 0)
        {
            m_texA = new TexMan(EvraRo.Inst.Situations[EvraRo.Inst.Situations[m_sitNum].a - 1].imageName);
        }

        if (EvraRo.Inst.Situations[m_sitNum].b > 0)
        {
            m_texB = new TexMan(EvraRo.Inst.Situations[EvraRo.Inst.Situations[m_sitNum].b - 1].imageName);
        }

        // The unlock is written and saved only the first time the situation is reached.
        if (m_sitNum == EvraRo.SITNUM_CONTINUE && !EvraRo.Inst.savedData.unlockedContinue)
        {
            EvraRo.Inst.savedData.unlockedContinue = true ;
            EvraRo.Inst.savedData.Save();

        }

        if (m_sitNum == EvraRo.SITNUM_CONTINUE_2 && !EvraRo.Inst.savedData.unlockedContinue2)
        {
            EvraRo.Inst.savedData.unlockedContinue2 = true;
            EvraRo.Inst.savedData.Save();
        }

        if (m_sitNum == 90 && Guide.IsTrialMode)
        {
            ScreenManager.AddScreen(new BuyScreen(), m_playerIndex);
        }
    }

    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        if (otherScreenHasFocus)
        {
            return;
        }

        if (this.ScreenState == ScreenState.TransitionOff)
        {
            return;
        }

        if (m_timeLeftToDisplayUnlock > 0)
        {
            m_timeLeftToDisplayUnlock--;
        }
    }

    public override void HandleInput(InputState input)
    {
        m_currentFrameNum++;

        // Buttons are tested in order A, B, X, Y and the first accepted one returns, so only one
        // press is latched per frame.
        if (m_buttonPressFrameNum == -1)
        {
            if (input.IsNewButtonPress(buttonA, m_playerIndex))
            {
                // A press only counts when its choice exists; on the death and end situations A is
                // accepted even with no A choice, so it can close the screen.
                if (m_texA != null || m_sitNum == EvraRo.SITNUM_DEATH || m_sitNum == EvraRo.SITNUM_ENDOFGAME)
                {
                    m_buttonPressed = buttonA;
                    m_buttonPressFrameNum = m_currentFrameNum;
                    return;
                }
            }
            if (input.IsNewButtonPress(buttonB, m_playerIndex))
            {
                if (m_texB != null)
                {
                    m_buttonPressed = buttonB;
                    m_buttonPressFrameNum = m_currentFrameNum;
                    return;
                }
            }
            if (input.IsNewButtonPress(buttonX, m_playerIndex))
            {
                if (m_texX != null)
                {
                    m_buttonPressed = buttonX;
                    m_buttonPressFrameNum = m_currentFrameNum;
                    return;
                }
            }
            if (input.IsNewButtonPress(buttonY, m_playerIndex))
            {
                if (m_texY != null)
                {
                    m_buttonPressed = buttonY;
                    m_buttonPressFrameNum = m_currentFrameNum;
                    return;
                }
            }
        }

        // we already pressed a button, so we're listening for when to switch screens
        else if (m_currentFrameNum - m_buttonPressFrameNum >= FADE_LENGTH)
        {
            if (m_sitNum == EvraRo.SITNUM_DEATH || m_sitNum == EvraRo.SITNUM_ENDOFGAME)
            {
                if (m_buttonPressed == buttonA)
                {
                    EvraRo.Inst.ScreenManager.RemoveScreen(this);
                    return;
                }
            }
            if (m_buttonPressed == buttonA)
            {
                // The 1-based choice is converted back to an index before refreshFromSitNum reads
                // it.
                m_sitNum = EvraRo.Inst.Situations[m_sitNum].a - 1;
                refreshFromSitNum(m_texA);
            }
            else if (m_buttonPressed == buttonB)
            {
                m_sitNum = EvraRo.Inst.Situations[m_sitNum].b - 1;
                refreshFromSitNum(m_texB);
            }
            else if (m_buttonPressed == buttonX)
            {
                m_sitNum = EvraRo.Inst.Situations[m_sitNum].x - 1;
                refreshFromSitNum(m_texX);
            }
            else if (m_buttonPressed == buttonY)
            {
                m_sitNum = EvraRo.Inst.Situations[m_sitNum].y - 1;
                refreshFromSitNum(m_texY);
            } 
            // Clearing the latch and the counter re-enables input and starts the fade-in for the
            // new situation.
            m_buttonPressFrameNum = -1;
            m_currentFrameNum = 0 ;
        }
    }


    public override void Draw(GameTime gameTime)
    {
        EvraRo.Inst.GraphicsDevice.Clear(Color.Black);

        EvraRo.Inst.SpriteBatch.Begin();
        // Any exception while drawing the situation image is swallowed, leaving the cleared black
        // screen for that frame.
        try
        {
            int frameLength = EvraRo.Inst.Situations[m_sitNum].frameLength;

            if (m_texNow.ImgCount == 1)
            {
                EvraRo.Inst.SpriteBatch.Draw(m_texNow.getTex(0), new Rectangle(0, 0, 1280, 720), Color.White);
            }
            else
            {
                string animationSequence = EvraRo.Inst.Situations[m_sitNum].animationSequence;
                int animationLength = animationSequence.Length;
                if (animationLength == 0)
                {
                    // An empty sequence is treated as length 1 so the modulo below never divides
                    // by zero.
                    animationLength = 1;
                }
                int totalAnimationLengthInFrames = animationLength * frameLength;

                // Each sequence character is held for frameLength frames; with sequence "1232" and
                // frameLength 5 the cycle is 20 frames, and frame 27 gives 27 % 20 = 7, 7 / 5 = 1,
                // so character '2' and image index 1.
                int frameNumber = (int)Math.Floor((float)(m_currentFrameNum % totalAnimationLengthInFrames) / frameLength);
                int frameNumberInAnim = int.Parse(animationSequence.Substring(frameNumber, 1)) - 1;

                // A non-looping animation holds its last listed image once one full cycle has
                // played.
                if (!EvraRo.Inst.Situations[m_sitNum].loopAnimation && m_currentFrameNum >= totalAnimationLengthInFrames)
                {
                    frameNumberInAnim = int.Parse(animationSequence.Substring(animationSequence.Length - 1, 1)) - 1;
                }

                EvraRo.Inst.SpriteBatch.Draw(m_texNow.getTex(frameNumberInAnim), new Rectangle(0, 0, 1280, 720), m_texNow.getSrcRect(frameNumberInAnim), Color.White);
            }
        }
        catch (Exception)
        {
        }

        EvraRo.Inst.SpriteBatch.End();


        if (m_timeLeftToDisplayUnlock > 30)
        {
            EvraRo.Inst.SpriteBatch.Begin();

            EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texBestiaryUnlock, new Rectangle(0, 0, 1280, 720), Color.White);
        EvraRo.Inst.SpriteBatch.End();
        }
        else if (m_timeLeftToDisplayUnlock > 0)
        {
            // Alpha falls from 1 toward 0 over the last 30 counts, e.g. 15 gives 0.5.
            float alpha = m_timeLeftToDisplayUnlock / 30.0f;

            EvraRo.Inst.SpriteBatch.Begin();

            EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texBestiaryUnlock, new Rectangle(0, 0, 1280, 720), new Color(1.0f, 1.0f, 1.0f, alpha));
        EvraRo.Inst.SpriteBatch.End();
        }



        if (m_buttonPressFrameNum != -1)
        {
            // Fade-out darkens by 6 per frame after the press, clamped to 0..255.
            int fade = (m_currentFrameNum - m_buttonPressFrameNum) * 6;
            if (fade > 255)
            {
                fade = 255;
            }
            if (fade < 0)
            {
                fade = 0;
            }
            ScreenManager.FadeBackBufferToBlack(fade);
        }
        else if (m_currentFrameNum < 60)
        {
            int fade = m_currentFrameNum * 6;
            if (fade > 255)
            {
                fade = 255;
            }
            if (fade < 0)
            {
                fade = 0;
            }
            // Fade-in runs the other way: 255 at frame 0, 3 at frame 42 and 0 from frame 43 on,
            // and stops being applied at frame 60.
            ScreenManager.FadeBackBufferToBlack(255 - fade);
        }
    }
}
