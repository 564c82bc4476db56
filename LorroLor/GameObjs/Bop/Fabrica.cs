/*
 * Drives one playable fighter with three timed abilities: a fade that turns it invisible, an air
 * dash, and a confusion bolt it casts and then releases. Input only sets one-shot wish flags, from
 * buttons for a human or from distance and cooldown checks for the AI, and UpdateChar turns those
 * flags into timers. Each timer starts at a small positive value so its running branch advances it
 * every update until it passes its limit, then restores speed, tint or wind resistance. The bolt
 * is created when a cast starts, launched when casting ends, updated each frame and dropped once
 * it reports destroy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace LorroLor.GameObjs.Bop
{
    public class Fabrica : Character
    {
        /// <summary>
        /// Idle animation clock, advanced at 9 units per second and wrapped into [0, 6).
        /// </summary>
        private float idleBop;
        private float walkCycle;
        /// <summary>
        /// Zero means no fade; while positive it counts seconds since the fade began, starting from
        /// 0.1.
        /// </summary>
        internal float disappearTimer = 0;
        private float castingTimer = 0;
        private float swiftTimer = 0;
        /// <summary>
        /// AI-only cooldown for the fade, counting up from 0.1 and reset once it passes 10 seconds.
        /// </summary>
        private float AIdisappearTimer = 0;

        /// <summary>
        /// Opacity used to build the fade tint; a new fade can start only at 255.
        /// </summary>
        internal int alpha = 255;

        private bool wannaDisappear;
        private bool castConfusion;
        private bool wannaSwift;
        /// <summary>
        /// Set once a dash has been used in the air, so there is only one dash per jump until
        /// landing clears it.
        /// </summary>
        bool swifted;

        ConfusionBolt bolt;
        public Fabrica(int i, bool alt)
            : base(i)
        {
            gravity = 1800;
            jumpStrength = 600;
            acceleration = 1500;
            moveSpeed = 150f;

            if (alt)
            {
                spritesheet = Globals.content.Load<Texture2D>("Images/FabricaSpritesheet2");
            }
            else
            {
                spritesheet = Globals.content.Load<Texture2D>("Images/FabricaSpritesheet");
            }
        }

        protected override void UpdateCharHuman()
        {
            // B feeds both abilities; UpdateChar uses it as a fade on the ground and as a dash in
            // the air.
            wannaSwift = wannaDisappear = Globals.controls.IsButtonJustPressed(activePlayer, Buttons.B);
            castConfusion = Globals.controls.IsButtonJustPressed(activePlayer, Buttons.X);
        }

        protected override void UpdateChar(Character other)
        {
            animation = 0;
            if (IsState(PlayerState.OnGround))
            {
                idleBop += Globals.time.elapsed * 9;
                idleBop %= 6;

                // The first four units play frames 0 to 4 upward, the last two play back down from
                // 2.99 toward 0.99: idleBop 5 gives frame 1.99.
                if (idleBop < 4)
                {
                    frame = idleBop;
                }
                else
                {
                    frame = 6.99f - idleBop;
                }

                // Walking overrides the idle frame, and the walk cycle advances in proportion to
                // horizontal speed.
                if (Math.Abs(inertia.X) > 100)
                {
                    animation = 1;
                    walkCycle += Math.Abs(inertia.X) * Globals.time.elapsed / 10;
                    frame = walkCycle % 4;
                }

                // Neither ability can start while a cast or a fade is already running.
                if (castingTimer <= 0 && disappearTimer <= 0)
                {
                    if (wannaDisappear && alpha == 255)
                    {
                        disappearTimer = 0.1f;
                        Globals.audio.PlaySound("invisible");
                        visible = false;
                    }

                    // The disappearTimer check stops a cast in the same update a fade was just
                    // started, so the fade wins when both are wanted.
                    if (castConfusion && bolt == null && disappearTimer <= 0)
                    {
                        castingTimer = 0.01f;
                        Globals.audio.PlaySound("fabricamagic");
                        bolt = new ConfusionBolt();
                        windresistance = Vector2.Zero;
                    }
                }

                // Landing re-arms the dash for the next jump.
                if (swifted)
                {
                    swifted = false;
                    wannaSwift = false;
                }
            }
            else
            {
                if (wannaSwift && swiftTimer <= 0 && !swifted && disappearTimer <= 0)
                {
                    Globals.audio.PlaySound("teleport");
                    // Starting just above zero lets the running branch below advance it from this
                    // same update.
                    swiftTimer = 0.001f;
                    moveSpeed = 200f;
                    tint = Color.White * 0.4f;
                    windresistance = Vector2.Zero;
                    swifted = true;
                }
            }

            // A dash lasts until swiftTimer passes 0.2 seconds.
            if (swiftTimer > 0.2f)
            {
                moveSpeed = 150f;
                tint = Color.White;
                windresistance = new Vector2(0.99f);
                swiftTimer = 0;
            }
            else if (swiftTimer > 0)
            {
                animation = 2;
                frame = 1;
                //Swift jump
                if (facingRight)
                {
                    // Each dash update shifts 10 units against the facing direction, so the
                    // distance covered depends on how many updates fit in 0.2 seconds.
                    position.X -= 10;
                }
                else
                {
                    position.X += 10;
                }
                swiftTimer += Globals.time.elapsed;
            }

            // The fade ends once the timer passes 5 seconds, about 4.9 seconds after its 0.1
            // start.
            if (disappearTimer > 5f)
            {
                alpha = 255;
                tint = Color.White;
                disappearTimer = 0;
                visible = true;
            }
            else if (disappearTimer > 0)
            {
                // Opacity falls by 2 per update, not per second, and the tint is rebuilt from it.
                alpha -= 2;
                disappearTimer += Globals.time.elapsed;

                tint = Color.FromNonPremultiplied(255, 255, 255, alpha);
            }

            // After half a second of casting, the bolt is launched in the facing direction and the
            // wind resistance zeroed at cast start is restored.
            if (castingTimer > 0.5f)
            {
                if (bolt != null)
                {
                    bolt.startVelocity(facingRight);
                }

                windresistance = new Vector2(0.99f);
                castingTimer = 0;
            }
            else if (castingTimer > 0)
            {
                castingTimer += Globals.time.elapsed;
                animation = 2;
                frame = 0;
            }

            if (bolt != null)
            {
                if (bolt.destroy)
                {
                    bolt = null;
                }
                else
                {
                    // The bolt follows the caster, anchored half the character height above
                    // position and moved down by 25.
                    bolt.Update(other, new Vector2(position.X, position.Y + 25 - charHeight / 2), facingRight);
                }
            }

            // The fade wish is cleared every update, whether or not it started a fade.
            if (wannaDisappear)
            {
                wannaDisappear = false;
            }

            // The cast wish stays set while a cast or bolt is active and is cleared only once
            // neither is.
            if (castConfusion && castingTimer <= 0 && bolt == null)
            {
                castConfusion = false;
            }
        }

        protected override void UpdateCharAI(Character other)
        {
            if (AIdisappearTimer > 10)
            {
                AIdisappearTimer = 0;
            }
            else if (AIdisappearTimer > 0)
            {
                AIdisappearTimer += Globals.time.elapsed;
            }

            // The AI dashes when airborne, more than 50 units from the opponent horizontally, with
            // Y below 95 and not faded.
            if (!IsState(PlayerState.OnGround) && swiftTimer <= 0 && Math.Abs(position.X - other.Position.X) > 50 && position.Y < 95 && disappearTimer <= 0)
            {
                wannaSwift = true;
            }

            // The AI fades on the ground whenever the cooldown is idle; starting it at 0.1 lets
            // the branch above count it up.
            if (IsState(PlayerState.OnGround) && disappearTimer <= 0 && AIdisappearTimer <= 0 && !wannaSwift)
            {
                wannaDisappear = true;
                AIdisappearTimer = 0.1f;
            }

            if (IsState(PlayerState.OnGround) && confusionTimer <= 0)
            {
                castConfusion = true;
            }

            base.UpdateCharAI(other);
        }

        public override void Draw()
        {
            // The bolt is drawn after the character so it appears on top.
            base.Draw();
            if (bolt != null)
            {
                bolt.Draw();
            }
        }
    }
}
