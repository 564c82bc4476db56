/*
 * Drives one player character in a vertical platform-jumping game, either from a gamepad or from a
 * simple AI, and draws it. Update is the per-frame entry point and does nothing while inactive. It
 * deactivates the player once lives are gone and flies a dead player back to its respawn point.
 * Otherwise it gathers input or AI decisions, then integrates velocity, gravity and knockback,
 * resolves landings on the floor and platforms, and clamps X. Input and AI act only through small
 * action methods, most of which refuse while stunned. Slaps and shoe throws are exposed as public
 * flags, and hits arrive from outside through Die, Stun and GetSlapped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using LorroLor.Screens.HighHopes;

namespace LorroLor.GameObjs.HighHopes
{
    class Player
    {
        /// <summary>
        /// Walk animation rate in frames per second at full input; the strip holds four 128-pixel
        /// frames.
        /// </summary>
        const float walkFPS = 16.0f;
        Texture2D angry;
        Texture2D frozen;
        Texture2D cupid;
        Texture2D jumping;
        Texture2D lookup;
        Texture2D scared;
        Texture2D stopped;
        Texture2D walking;
        Texture2D dizzy;
        Texture2D halo;

        /// <summary>
        /// Horizontal speed in units per second of Globals.time.elapsed at full input.
        /// </summary>
        float movementSpeed = 500.0f;

        int playerNumber = 1;


        PlayerState state;
        public FacingDirection direction;

        Vector2 position;
        public Vector2 Position { get { return position; } set { position = value; } }

        int lives = 3;
        public int Lives { get { return lives; } }
        int shoes = 3;
        public int Shoes { get { return shoes; } }

        /// <summary>
        /// Update does nothing until this is set; it is cleared when the last life is lost.
        /// </summary>
        public bool active = false;

        bool inAir = false;
        bool bonusJumpAllowed = false;
        float bonusJumpVel = 0.0f;

        bool isHuman = false;

        /// <summary>
        /// Sign of the AI's wander and dodge direction, flipped every 2 seconds.
        /// </summary>
        int dirChange = 1;
        float dirChangeTimer = 2.0f;
        Vector2 aim = Vector2.Zero;
        bool stunned = false;
        float stunTime = 0.0f;
        /// <summary>
        /// Seconds until the AI may try another shoe throw.
        /// </summary>
        float shoeThrowTimer = 10.0f;

        /// <summary>
        /// Knockback velocity, added to position each update and decayed by 0.9 each update.
        /// </summary>
        Vector2 forceInertia = Vector2.Zero;

        /// <summary>
        /// Height band the AI was in when it last picked a platform; it selects the jump delay.
        /// </summary>
        PlayerPos yPos = PlayerPos.Bottom;

        Vector2 respawnPoint;

        /// <summary>
        /// Vertical velocity in units per update, positive downward; gravity is added to it each
        /// update.
        /// </summary>
        float yInertia = 0.0f;
        float frame = 0.0f;

        public bool slapping = false;
        public bool throwingShoe = false;

        private bool CompletelyDead { get { return lives <= 0; } }

        /// <summary>
        /// Zero-based controller index: 0 for player 1, 1 for any other player number.
        /// </summary>
        private int me { get { return (playerNumber == 1 ? 0 : 1); } }

        /// <summary>
        /// Seconds before the AI will pick a new platform target and jump.
        /// </summary>
        float cloudJumpTimer = 0.0f;

        /// <summary>
        /// Texture names are built from the index; for example, index 2 loads
        /// Images/Players/player2angry. Index 1 faces right, and index 2 faces left and becomes
        /// player number 2. Any other index keeps player number 1.
        /// </summary>
        public Player(int playerIndex, Vector2 spawnPoint, bool human)
        {
            string id = "player" + playerIndex.ToString();

            angry = Globals.content.Load<Texture2D>("Images/Players/" + id + "angry");
            frozen = Globals.content.Load<Texture2D>("Images/Players/" + id + "frozen");
            jumping = Globals.content.Load<Texture2D>("Images/Players/" + id + "jumping");
            lookup = Globals.content.Load<Texture2D>("Images/Players/" + id + "lookup");
            scared = Globals.content.Load<Texture2D>("Images/Players/" + id + "scared");
            stopped = Globals.content.Load<Texture2D>("Images/Players/" + id + "stopped");
            walking = Globals.content.Load<Texture2D>("Images/Players/" + id + "walking");

            cupid = Globals.content.Load<Texture2D>("Images/cupid" + playerIndex.ToString());
            dizzy = Globals.content.Load<Texture2D>("Images/Effects/dizzy");
            halo = Globals.content.Load<Texture2D>("Images/Effects/halo");

            if (playerIndex == 1)
                direction = FacingDirection.Right;

            if (playerIndex == 2)
                direction = FacingDirection.Left;

            if (playerIndex == 2)
                playerNumber = 2;

            position = spawnPoint;
            state = PlayerState.Angry;

            isHuman = human;
        }

        /// <summary>
        /// Order matters: input comes first, then position applies the previous velocities, then
        /// gravity is added. Landings are checked last, so CheckLandings can look one step ahead
        /// with the updated yInertia.
        /// </summary>
        public void Update(List<Platform> platforms, Player otherPlayer, float screenBottom, float activeTimeSinceSwitch, GameScreen.ThrownItem item, GameScreen.Shoe shoe)
        {
            if (!active)
                return;

            // Checked before the Dead branch, so a player whose last death brings lives to 0 goes
            // inactive and stunned instead of respawning.
            if (CompletelyDead)
            {
                active = false;
                stunned = true;
                return;
            }

            if (state == PlayerState.Dead && !CompletelyDead)
            {
                Vector2 toRespawn = respawnPoint - position;
                // A dead player ignores gravity and input and moves straight to respawnPoint at
                // 2400 units per second. It arrives in the Jumping state, so the next landing
                // turns it to Stopped.
                if (toRespawn.Length() > 2400.0f * Globals.time.elapsed)
                {
                    toRespawn.Normalize();
                    toRespawn *= 2400.0f * Globals.time.elapsed;
                    position += toRespawn;
                    return;
                }
                else
                {
                    position = respawnPoint;
                    state = PlayerState.Jumping;
                    return;
                }
            }

            if (isHuman)
                UpdateHuman();
            else
            {
                UpdateAI(platforms, otherPlayer, screenBottom, activeTimeSinceSwitch, item, shoe);
            }

            // These velocities are applied per update, not scaled by elapsed; only gravity is
            // scaled.
            position.Y += yInertia;
            position += forceInertia;
            // Summed over updates, a kick of k moves the player about 10k in total, since 1 / (1 -
            // 0.9) = 10.
            forceInertia *= 0.9f;
            
            // With elapsed 1/60 this adds 1 per update, so the jump impulse of -18 rises for 18
            // updates, about 171 units before any extension.
            yInertia += 60.0f * Globals.time.elapsed;

            CheckLandings(platforms);

            // Keeps the player inside the playfield columns 100 to 950.
            position.X = MathHelper.Clamp(position.X, 100.0f, 950.0f);

            // Falling faster than 2 per update counts as airborne, so stepping off a platform
            // blocks Jump.
            if (yInertia > 2.0f)
                inAir = true;

            // Stun ends once the countdown passes zero; Stun restarts it.
            stunTime -= Globals.time.elapsed;
            if (stunTime < 0.0f)
                stunned = false;
        }

        private void CheckLandings(List<Platform> platforms)
        {

            // Y grows downward, and 9115 is the lowest Y the player can reach.
            if (position.Y > 9115.0f)
            {
                Land(9115.0f);
            }

            for (int i = 0; i < platforms.Count; i++)
            {
                // Lands when within 128 horizontally and the next step (position.Y + yInertia)
                // would reach or cross the platform top from above. A rising player has negative
                // yInertia and cannot pass this test. The platform is told which player landed.
                if (Math.Abs(position.X - platforms[i].Position.X) < 128.0f && position.Y <= platforms[i].Position.Y && position.Y + yInertia >= platforms[i].Position.Y && platforms[i].CanLandOn)
                {
                    Land(platforms[i].Position.Y);
                    platforms[i].PlayerLandedOn(this);
                }
            }
        }

        private void Land(float Y)
        {
            position.Y = Y;
            yInertia = 0.0f;
            inAir = false;

            // Only a jump ends on landing; other states such as Walking or Angry are kept.
            if (state == PlayerState.Jumping)
            {
                state = PlayerState.Stopped;
                frame = 0.0f;
            }
        }

        /// <summary>
        /// Runs each update in place of input. The AI always takes the full jump extension, because
        /// only the human path calls CancelExtendedJump.
        /// </summary>
        private void UpdateAI(List<Platform> platforms, Player otherPlayer, float screenBottom, float activeTimeSinceSwitch, GameScreen.ThrownItem item, GameScreen.Shoe shoe)
        {
            ExtendJump();

            dirChangeTimer -= Globals.time.elapsed;
            cloudJumpTimer -= Globals.time.elapsed;
            shoeThrowTimer -= Globals.time.elapsed;

            if (dirChangeTimer <= 0.0f)
            {
                dirChange *= -1;
                dirChangeTimer = 2.0f;
            }

            if (Vector2.Distance(position, otherPlayer.position) < 25.0f)
            {
                Slap();
            }

            // Throws only at a distant opponent that is neither dead nor jumping. The 10-second
            // timer restarts even when ThrowShoe refuses because the player is stunned, out of
            // shoes or in trial mode.
            if (otherPlayer.state != PlayerState.Dead && otherPlayer.state != PlayerState.Jumping && Vector2.Distance(position, otherPlayer.position) > 200.0f && shoeThrowTimer <= 0.0f)
            {
                ThrowShoe();
                shoeThrowTimer = 10.0f;
            }

            // A platform decision is made only when the player is neither jumping nor dead and
            // cloudJumpTimer has run out.
            if (state != PlayerState.Jumping && state != PlayerState.Dead && cloudJumpTimer <= 0.0f)
            {
                Platform closestPlat = platforms.Last();
                float closestDist = float.MaxValue;

                foreach (var p in platforms)
                {
                    // Candidates are platforms above the player and no more than 600 above
                    // screenBottom.
                    if (p.Position.Y < position.Y && p.Position.Y > screenBottom - 600.0f)
                    {
                        float dist = Vector2.Distance(p.Position, position);

                        // The reach limit is 100 times the length of (18, step). At elapsed 1/60
                        // the step is about 8.3, giving about 1983 units.
                        if (dist < 100 * Math.Sqrt(18 * 18 + (movementSpeed * Globals.time.elapsed) * (movementSpeed * Globals.time.elapsed)) && dist < closestDist)
                        {
                            closestDist = dist;

                            // The band is the player's height above screenBottom: under 200 is
                            // Bottom, 200 to 400 is Middle, and anything else, including exactly
                            // 200 or 400, is Top. The delay of 1, 2 or 3 seconds shrinks by 0.025
                            // per second of activeTimeSinceSwitch; after 20 seconds a Middle delay
                            // is 1.5.
                            if (screenBottom - position.Y < 200.0f)
                            {
                                yPos = PlayerPos.Bottom;
                                cloudJumpTimer = 1.0f - activeTimeSinceSwitch * 0.025f;
                            }
                            else if (screenBottom - position.Y > 200.0f && screenBottom - position.Y < 400.0f)
                            {
                                yPos = PlayerPos.Middle;
                                cloudJumpTimer = 2.0f - activeTimeSinceSwitch * 0.025f;
                            }
                            else
                            {
                                yPos = PlayerPos.Top;
                                cloudJumpTimer = 3.0f - activeTimeSinceSwitch * 0.025f;
                            }

                            closestPlat = p;
                        }
                    }
                }

                // With no candidate, aim still falls back to the last platform in the list.
                aim = closestPlat.Position;

                // With no reachable platform, the AI dodges an item directly overhead, hops a
                // nearby shoe, or wanders. While an item is active but not overhead, it stands
                // still.
                if (closestDist == float.MaxValue)
                {
                    if (item.active && state != PlayerState.Jumping)
                    {
                        if (item.position.Y < position.Y && Math.Abs(item.position.X - position.X) < 65)
                        {
                            Move(-0.5f * dirChange);
                            return;
                        }
                    }
                    else if (shoe.active)
                    {
                        if (Vector2.Distance(shoe.position, position) < 100.0f)
                        {
                            Jump();
                            return;
                        }
                    }
                    else
                    {
                        Move(0.5f * dirChange);
                        return;
                    }
                }
                else
                {
                    // Whenever activeTimeSinceSwitch is positive, the fresh delay is already below
                    // its band's threshold, so the AI jumps in the same update and the delay only
                    // gates the next decision.
                    if (yPos == PlayerPos.Middle && cloudJumpTimer < 2.0f)
                    {
                        Jump();
                        return;
                    }
                    if (yPos == PlayerPos.Bottom && cloudJumpTimer < 1.0f)
                    {
                        Jump();
                        return;
                    }
                    if (yPos == PlayerPos.Top && cloudJumpTimer < 3.0f)
                    {
                        Jump();
                        return;
                    }

                    if (Math.Abs(aim.X - position.X) > 5.0f && state == PlayerState.Jumping)
                        Move((aim.X - position.X) / (movementSpeed * Globals.time.elapsed));
                }
            }
            else
            {
                // While airborne between decisions, the AI steers toward aim. The input is the
                // fraction of one step needed to reach aim, tripled and clamped by Move. For
                // example, 4 units away with an 8.3 step gives about 1.45, so full speed.
                if (Math.Abs(aim.X - position.X) > 5.0f && state == PlayerState.Jumping)
                    Move((aim.X - position.X) / (movementSpeed * Globals.time.elapsed) * 3.0f);

                // The dodge and shoe-hop checks also run every update between decisions.
                if (item.active && state != PlayerState.Jumping && item.position.Y < position.Y && Math.Abs(item.position.X - position.X) < 65)
                {
                    Move(-0.5f * dirChange);
                }
                if (shoe.active && Vector2.Distance(shoe.position, position) < 100.0f)
                {
                    Jump();
                }
            }
        }

        /// <summary>
        /// Holding A keeps feeding the jump extension, and releasing A ends it for that jump, which
        /// gives variable jump height.
        /// </summary>
        private void UpdateHuman()
        {
            Move(Globals.controls.GetLeftThumbstickValue(me).X);
            if (Globals.controls.IsButtonJustPressed(me, Buttons.A))
                Jump();
            if (Globals.controls.IsButtonDown(me, Buttons.A))
                ExtendJump();
            else
                CancelExtendedJump();
            if (Globals.controls.IsButtonJustPressed(me, Buttons.X))
                Slap();
            if (Globals.controls.IsButtonJustPressed(me, Buttons.B))
                ThrowShoe();
        }

        /// <summary>
        /// Spends a shoe and raises the public throwingShoe flag; nothing in this class clears the
        /// flag.
        /// </summary>
        private void ThrowShoe()
        {
            if (stunned)
                return;
            if (shoes == 0)
                return;

            if (Globals.TrialMode)
                return;

            throwingShoe = true;
            Globals.audio.PlaySound("throw");
            shoes--;
        }

        private void Slap()
        {
            if (stunned)
                return;

            slapping = true;
        }

        private void CancelExtendedJump()
        {
            bonusJumpAllowed = false;
        }

        /// <summary>
        /// Adds extra upward speed from the 9-unit budget at up to 50 per second. That is about
        /// 0.83 per update at elapsed 1/60, so the full extension takes about 11 updates.
        /// </summary>
        private void ExtendJump()
        {
            if (!bonusJumpAllowed)
                return;

            float amt = Math.Min(bonusJumpVel, 50.0f * Globals.time.elapsed);

            bonusJumpVel -= amt;
            yInertia -= amt;
        }

        /// <summary>
        /// Refused in the air or while stunned. Sets the base impulse of -18 and arms the 9-unit
        /// extension budget.
        /// </summary>
        private void Jump()
        {
            if (inAir || stunned)
                return;

            state = PlayerState.Jumping;
            frame = 0.0f;
            inAir = true;
            bonusJumpAllowed = true;
            yInertia = -18f;
            bonusJumpVel = 9.0f;

            Globals.audio.PlaySound("jump");
        }

        /// <summary>
        /// amt is stick-style input, clamped to -1..1. Magnitudes under 0.1 count as no input: they
        /// halt walking and reset the animation frame.
        /// </summary>
        private void Move(float amt)
        {
            if (stunned)
                return;

            amt = MathHelper.Clamp(amt, -1, 1);

            if (Math.Abs(amt) < 0.1f)
            {
                if (state == PlayerState.Walking)
                    state = PlayerState.Stopped;
                frame = 0.0f;
                return;
            }
            if (amt < 0)
                direction = FacingDirection.Left;
            else
                direction = FacingDirection.Right;

            // Full input moves 500 units per second, and facing follows the sign of amt even in
            // the air.
            position.X += movementSpeed * amt * Globals.time.elapsed;
            if (!inAir)
            {
                state = PlayerState.Walking;
                // Animation advances only on the ground and wraps over four frames. Full input at
                // elapsed 1/60 adds about 0.27 per update, a full cycle in 0.25 seconds.
                frame += Math.Abs(amt) * walkFPS * Globals.time.elapsed;
                frame %= 4.0f;
            }
        }

        public void Draw(int camOffset)
        {
            Texture2D current;

            switch (state)
            {
                case PlayerState.Angry:
                    current = angry;
                    break;
                case PlayerState.Scared:
                    current = scared;
                    break;
                case PlayerState.Stopped:
                    current = stopped;
                    break;
                case PlayerState.Walking:
                    current = walking;
                    break;
                case PlayerState.Jumping:
                    current = jumping;
                    break;
                case PlayerState.Dead:
                    current = cupid;
                    break;
                default:
                    current = angry;
                    break;
            }

            // Draws frame (int)frame of the 128-pixel-wide strip, shifted by the camera offset.
            // The origin (64, 126) puts position at the sprite's bottom centre, and the sprite is
            // mirrored when facing left.
            Globals.spriteBatch.Draw(current, position - camOffset * Vector2.UnitY, new Rectangle((int)frame * 128, 0, 128, current.Height), Color.White, 0.0f, new Vector2(64.0f, 126.0f), 1.0f, direction == FacingDirection.Right ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0.0f);

            if (stunned)
            {
                // The dizzy effect floats 130 above the feet, cycling three 128-pixel frames six
                // times per second.
                Globals.spriteBatch.Draw(dizzy, position - (camOffset + 130) * Vector2.UnitY, new Rectangle((int)((Globals.time.time * 6) % 3) * 128, 0, 128, 128), Color.White, 0.0f, new Vector2(64.0f, 64.0f), 1.0f, SpriteEffects.None, 0.0f);
            }
        }

        public void SetState(PlayerState newState)
        {
            state = newState;
        }

        public void Die(Vector2 respawnPoint)
        {
            // Repeated hits while already dead cost no extra lives.
            if (state == PlayerState.Dead)
                return;

            lives--;
            Globals.audio.PlaySound("aah");
            stunned = false;
            frame = 0.0f;
            this.respawnPoint = respawnPoint;
            state = PlayerState.Dead;
        }

        public void Stun(float time)
        {
            stunned = true;
            // Vibrates this player's controller, index playerNumber - 1.
            Globals.controls.SetTimedVibrate(playerNumber - 1, 0.0f, 0.75f, 0.1f);
            stunTime = time;
        }

        /// <summary>
        /// Knocks the player away from slappedFrom with strength 17, plus an upward kick of
        /// yInertia + 30. Through the 0.9 decay, the total lift is roughly ten times that kick. A
        /// 0.25-second stun follows.
        /// </summary>
        public void GetSlapped(Vector2 slappedFrom)
        {
            Vector2 dir = position - slappedFrom;
            Globals.controls.SetTimedVibrate(playerNumber - 1, 0, 1, 0.1f);

            dir.Normalize();

            forceInertia = dir * 17.0f;
            forceInertia.Y -= yInertia + 30.0f;

            Stun(0.25f);
        }
    }
}
