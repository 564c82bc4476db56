/*
 * Lets up to two controllers join High Hopes before play. Pressing A claims a free player slot, B
 * from a slot's own controller leaves it, and Start from either slot begins the game once at least
 * one slot is taken. Joined state lives both in Globals.HH_playerIsPlaying and in the controls
 * manager's active-player mapping. Draw reads both to dim absent players and show each joined
 * controller's button guide. OnSwitchIn clears both on every entry, and in trial mode only slot 0
 * can be joined.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Screens.HighHopes
{
    class RegisterScreen : Screen
    {
        Texture2D background;
        Texture2D trial;
        Texture2D p1, p2, a, buttonGuide, buttonGuideHighlight, start;
        public RegisterScreen()
        {
        }

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Screens/whosplaying");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");
            p1 = Globals.content.Load<Texture2D>("Images/Players/player1angry");
            p2 = Globals.content.Load<Texture2D>("Images/Players/player2angry");
            a = Globals.content.Load<Texture2D>("Images/a");
            buttonGuide = Globals.content.Load<Texture2D>("Images/ButtonGuide");
            buttonGuideHighlight = Globals.content.Load<Texture2D>("Images/ButtonGuideHighlight");
            start = Globals.content.Load<Texture2D>("Images/start");
            base.LoadContent();
        }

        public override void Update()
        {
            // Slot 0 is tried first. A controller that already holds slot 1 is refused, so one pad
            // cannot take both slots.
            if(Globals.controls.IsButtonJustPressed(Buttons.A))
            {
                if (!Globals.HH_playerIsPlaying[0] &&
                    Globals.controls.GetWhoJustPressed(Buttons.A) != Globals.controls.GetPlayerIndexForActivePlayer(1))
                {
                    Globals.controls.SetActivePlayer(0,Globals.controls.GetWhoJustPressed(Buttons.A),true);
                    Globals.HH_playerIsPlaying[0] = true;
                }
                else if (!Globals.TrialMode && !Globals.HH_playerIsPlaying[1] &&
                    Globals.controls.GetWhoJustPressed(Buttons.A) != Globals.controls.GetPlayerIndexForActivePlayer(0))
                {
                    // Reached when slot 0 is taken or was refused; the presser must not already
                    // hold slot 0.
                    Globals.controls.SetActivePlayer(1, Globals.controls.GetWhoJustPressed(Buttons.A), true);
                    Globals.HH_playerIsPlaying[1] = true;
                }
            }
            // B with both slots already empty goes back to the High Hopes menu; it is checked
            // before the slots are left, so leaving the last slot stays on this screen.
            if (Globals.controls.IsButtonJustPressed(Buttons.B) && 
                !Globals.controls.IsActivePlayerSet(0) &&
                !Globals.controls.IsActivePlayerSet(1))
            {
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
            }
            // B from the controller bound to slot 0 frees that slot and clears its joined flag.
            if (Globals.controls.IsButtonJustPressed(0,Buttons.B))
            {
                Globals.controls.UnsetActivePlayer(0);
                if (Globals.HH_playerIsPlaying[0])
                    Globals.HH_playerIsPlaying[0] = false;
            }
            // Same for slot 1: B from its controller frees it and clears its joined flag.
            if (Globals.controls.IsButtonJustPressed(1, Buttons.B))
            {
                Globals.controls.UnsetActivePlayer(1);
                if (Globals.HH_playerIsPlaying[1])
                    Globals.HH_playerIsPlaying[1] = false;
            }
                
            // Back from any controller returns to the High Hopes menu.
            if (Globals.controls.IsButtonJustPressed(Buttons.Back))
            {
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
            }
            if (Globals.controls.IsButtonJustPressed(0, Buttons.Start) || 
                Globals.controls.IsButtonJustPressed(1, Buttons.Start))
            {
                // Start does nothing until at least one slot has joined.
                if (Globals.HH_playerIsPlaying[0] || Globals.HH_playerIsPlaying[1])
                    Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Game, TransitionType.Fade, Color.Black);
            }
            if (Globals.controls.IsButtonJustPressed(0, Buttons.Back))
            {
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(background, Vector2.Zero, Color.White);
            // Players not yet joined are drawn at 30% opacity; player 2 is mirrored horizontally.
            Globals.spriteBatch.Draw(p1, new Vector2(300, 400), Globals.HH_playerIsPlaying[0] ? Color.White : Color.White * 0.3f);
            Globals.spriteBatch.Draw(p2, new Vector2(600, 400), null, Globals.HH_playerIsPlaying[1] ? Color.White : Color.White * 0.3f, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0);
            for(int i = 0; i < 2; i++)
            {
                // In trial mode only slot 0 gets a join prompt, matching the Update rule that
                // keeps slot 1 closed.
                if(!Globals.TrialMode || i == 0)
                {
                    if (Globals.HH_playerIsPlaying[i])
                    {
                        // Guides sit under each player at x 364 and 664 (364 + 300 * i).
                        Globals.spriteBatch.Draw(buttonGuide, new Vector2(364 + 300 * i, 630), null, Color.White, 0, new Vector2(69,69), 0.5f, SpriteEffects.None,0);
                        // The highlight turns a quarter turn (1.5707964 rad, π/2) per controller
                        // index around origin (69, 69), so PlayerIndex.Three rotates it by 3π/2.
                        Globals.spriteBatch.Draw(buttonGuideHighlight, new Vector2(364 + 300 * i, 630), null, Color.White, 1.5707964f * (int)Globals.controls.GetPlayerIndexForActivePlayer(i).Value, new Vector2(69, 69), 0.5f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        Globals.spriteBatch.Draw(a, new Vector2(364 + 300 * i, 632), null, Color.White, 0, new Vector2(128, 128), 0.4f, SpriteEffects.None, 0);
                    }
                }
            }
            if (Globals.HH_playerIsPlaying[0] || Globals.HH_playerIsPlaying[1])
                Globals.spriteBatch.Draw(start, new Vector2(514, 700), null, Color.White * ((float)Math.Sin(Globals.time.time * 8) * 0.3f + 0.7f), 0, new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);
            if (Globals.TrialMode)
            {
                Globals.spriteBatch.Draw(trial, new Vector2(460, 370), Color.White);
            }
            Globals.spriteBatch.End();
        }

        public override void OnSwitchIn()
        {
            // Every entry starts with both slots empty and unbound, so Start cannot fire until
            // someone joins again.
            Globals.HH_playerIsPlaying[0] = false;
            Globals.HH_playerIsPlaying[1] = false;
            Globals.controls.UnsetActivePlayer(0);
            Globals.controls.UnsetActivePlayer(1);
            Globals.controls.SwitchGlobalMenuHook = false;
            base.OnSwitchIn();
        }
    }
}
