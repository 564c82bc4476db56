/*
 * Defines a playable jellyfish character built on Character. The constructor fixes its movement
 * tuning and picks one of two sprite sheets. UpdateCharHuman (controller input) or UpdateCharAI
 * (distance rules against the other character) set the flat and wannaSlip wishes, and UpdateChar
 * turns those into animation and physics. Being flat swaps in a lower vertical windresistance. A
 * slip is a short dash whose strength decays through slipVal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.GameObjs.Bop
{
    public class Jellyfish : Character
    {
        /// <summary>
        /// Idle animation phase, kept in [0, 6) and advanced 9 units per unit of elapsed time.
        /// </summary>
        float idleBop;
        /// <summary>
        /// Remaining slip strength; 0 means no slip is running and a new one may start.
        /// </summary>
        float slipVal;
        bool flat;
        bool wannaSlip;
        /// <summary>
        /// AI cooldown before the next jump, counted down by elapsed time.
        /// </summary>
        float doubleJumpTimer;

        public Jellyfish(int i, bool alt) : base(i)
        {
            numJumps = 2;
            gravity = 1500;
            jumpStrength = 500;
            acceleration = 2000;
            moveSpeed = 200;
            if (alt)
                spritesheet = Globals.content.Load<Texture2D>("Images/JellyfishSpritesheet2");
            else
                spritesheet = Globals.content.Load<Texture2D>("Images/JellyfishSpritesheet");
        }

        protected override void UpdateCharHuman()
        {
            // Flat lasts only while X is held; a slip needs a fresh B press.
            flat = Globals.controls.IsButtonDown(activePlayer, Buttons.X);
            wannaSlip = Globals.controls.IsButtonJustPressed(activePlayer, Buttons.B);
        }

        protected override void UpdateCharAI(Character other)
        {
            doubleJumpTimer -= Globals.time.elapsed;
            
            // These clearing rules run first, so the airborne rule below can switch flat back on
            // in the same frame.
            if (Math.Abs(other.Position.Y - position.Y) < 40)
                flat = false;

            if (!other.IsState(PlayerState.OnGround))
                flat = false;

            if (IsState(PlayerState.OnGround))
            {
                flat = false;
            }
            else 
            {
                wannaSlip = false;
            }


            // Go flat when airborne, above y 80, and more than 100 away horizontally from the
            // other character.
            if (!IsState(PlayerState.OnGround) && !flat && 
                position.Y < 80 && Math.Abs(position.X - other.Position.X) > 100)
            {
                flat = true;
            }
            // This if/else sets wannaSlip either way, so it decides the value: slip only on the
            // ground, with no slip running, and within 20 horizontally of the other character.
            if (IsState(PlayerState.OnGround) && 
                slipVal <= 0 && Math.Abs(position.X - other.Position.X) < 20)
                wannaSlip = true;
            else
                wannaSlip = false;


            if (Math.Abs(other.Position.X - position.X) < 70
                && Math.Abs(other.Position.Y - position.Y) < 40 
                && doubleJumpTimer <= 0)
            {
                // Jump when within 70 across and 40 up or down, then wait 3 units of elapsed time
                // before the next AI jump.
                doubleJumpTimer = 3;
                Jump();
            }
            
            base.UpdateCharAI(other);
        }

        protected override void UpdateChar(Character other)
        {
            animation = 0;
            windresistance.Y = 0.99f;
            if (flat)
            {
                animation = 2;
                frame = 0;
                windresistance.Y = 0.8f;
            }
            else
            {
                // The frame runs forward through 0 to 3, then back down: idleBop 4 gives 2.99, and
                // 5 gives 1.99.
                idleBop += Globals.time.elapsed * 9;
                idleBop %= 6;
                if (idleBop < 4)
                {
                    frame = idleBop;
                }
                else
                {
                    frame = 6.99f - idleBop;
                }
                
                // Horizontal inertia above 100 in either direction switches to animation 1.
                if (Math.Abs(inertia.X) > 100)
                {
                    animation = 1;
                }
            }
            

            // Starting a slip multiplies the current horizontal inertia by five and sets
            // horizontal windresistance to 1; windresistance.X goes back to 0.99 when slipVal runs
            // out.
            if (wannaSlip && slipVal <= 0)
            {
                slipVal = 1.5f;
                inertia.X *= 5;
                windresistance.X = 1;
                Globals.audio.PlaySound("jelly");
            }

            if (slipVal > 0)
            {
                animation = 2;
                frame = 0;
                // slipVal falls 4 per unit of elapsed time, so a slip from 1.5 lasts 0.375 units.
                // moveSpeed tracks it: slipVal 1.0 gives 400, and the clamp keeps it within 0 to
                // 1000.
                slipVal -= Globals.time.elapsed * 4;
                moveSpeed = MathHelper.Clamp(slipVal * 400, 0, 1000);
            }
            else if (slipVal <= 0)
            {
                // Once the slip is spent, the normal move speed of 200 comes back.
                slipVal = 0;
                moveSpeed = 200;
                windresistance.X = 0.99f;
            }
        }
    }
}
