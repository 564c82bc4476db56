/*
 * Drives one controllable character. Each Update reads the collision flags gathered on the
 * previous update, applies controller input for its PlayerIndex, gravity and wall stops, checks
 * death conditions, moves the player, and then rebuilds the flags by testing four sensor
 * rectangles against every object in the list. Controls and the vertical logic therefore see flags
 * that are one update old, so the order of steps inside Update matters. The state value gates
 * movement and picks animation frames through the inherited AnimationManager. Pillars, rocks and
 * spears are also set falling or stuck to the player from here.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class Player : GameObject
    {
        Texture2D playerTex, recTex;
        PlayerIndex index;
        PlayerState state;
        /// <summary>
        /// Sensor strips rebuilt by every GetCollision call, so after the object loop they describe
        /// the player's last position; the Spear and Spikes cases read them right after
        /// GetCollision has rebuilt them.
        /// </summary>
        Rectangle colBoxTop, colBoxBottom, colBoxLeft, colBoxRight;
        /// <summary>
        /// Accumulated over the whole object list at the end of Update and read at the start of the
        /// next Update and in Controls.
        /// </summary>
        bool colTop, colBottom, colLeft, colRight;
        float maxSpeed;
        /// <summary>
        /// Jump buffer: a face-button press sets it to 2.0 and it drops by 0.2 each update, so a
        /// press made a few updates before landing still jumps.
        /// </summary>
        float aDelay;
        /// <summary>
        /// Per-object result of GetCollision: index 0 top, 1 bottom, 2 left, 3 right.
        /// </summary>
        bool[] collision;

        public PlayerIndex Index { get { return index; } }
        public PlayerState GetState { get { return state; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="ind">Player index</param>
        public Player(Vector2 pos, PlayerIndex ind)
        {
            // Basic info
            type = ObjectType.Player;
            index = ind;
            position = pos;
            // Position is the bottom centre of a 64-pixel-wide, 64-pixel-tall box, so position -
            // origin is its top-left corner; the sensor offsets in GetCollision depend on this.
            origin = new Vector2(32, 64);

            // Init stuff
            state = PlayerState.Falling;
            // AnimationManager stores 0.1 and multiplies by 100 again, so walking frames advance
            // at 10 per second.
            animations.FrameRate = 10;
            // PlayerIndex One to Four are 0 to 3, so each player gets its own order from 200 to
            // 203.
            drawOrder = 200 + (int)index;
            objectColor = Color.White;
            collision = new bool[4];

            // LOAD ZEE CONTENT
            LoadContent();
        }

        /// <summary>
        /// Loads content
        /// </summary>
        public override void LoadContent()
        {
            // Index is zero-based, so PlayerIndex.Two loads "gfx/Player2".
            playerTex = Globals.content.Load<Texture2D>("gfx/Player" + ((int)index + 1));
            recTex = Globals.content.Load<Texture2D>("pixel");
            Initialize();
        }

        /// <summary>
        /// This method is called to initialize things after the object is created.
        /// </summary>
        private void Initialize()
        {
            // A 2-row, 5-column sheet gives frames 0 to 9, numbered row by row; SetAnimationFrames
            // picks from these.
            animations.LoadNewSpriteSheet(playerTex, 2, 5);
            animations.SetDrawFrames(0, 4);
        }

        /// <summary>
        /// Update the class
        /// </summary>
        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            // Set animations
            SetAnimationFrames();

            // Check controls
            Controls(speed);

            // Clamp velocity to ground if on ground (Axis Y)
            if (colBottom && state != PlayerState.Jumping)
            {
                // Standing on something: vertical speed is zeroed, and a fall ends in Idle. A
                // Jumping player skips this so the jump impulse is not cancelled on the update it
                // starts.
                velocity.Y = 0;
                if (state == PlayerState.Falling)
                {
                    state = PlayerState.Idle;
                }
            }
            else
            {
                // Normal velocity over time effect
                velocity.Y += 1.2f;
                // Gravity adds 1.2 per update, not scaled by time; a jump at -20 turns into a fall
                // after 17 updates (20 / 1.2 ≈ 16.7).
                if (velocity.Y > 30f)
                { velocity.Y = 30; }

                if (state == PlayerState.Jumping && velocity.Y >= 0)
                { state = PlayerState.Falling; }
            }

            // Check if colliding with anything on the top
            if (colTop && velocity.Y < 0)
            {
                // Hitting a ceiling only stops upward motion; downward speed is left alone.
                velocity.Y = 0;
                if (state == PlayerState.Jumping)
                { state = PlayerState.Falling; }
            }

            // Check if colliding with anything to the left
            if (colLeft && velocity.X < 0)
            {
                velocity.X = 0;
                if (state == PlayerState.Walking) { state = PlayerState.Idle; }
            }

            // Check if colliding with anything to the right
            if (colRight && velocity.X > 0)
            {
                velocity.X = 0;
                if (state == PlayerState.Walking) { state = PlayerState.Idle; }
            }

            // Check if on top and bottom
            if (colTop && colBottom)
            {
                // Sound and vibration fire only on entering Crushed, not on every update both
                // sensors stay touched.
                if (state != PlayerState.Crushed)
                {
                    Globals.audio.PlaySound("squish");
                    Globals.controls.SetTimedVibrate(index, 0, 0.75f, 0.5f);
                }
                state = PlayerState.Crushed;
                velocity.X = 0;
            }

            // Axis X
            if (state != PlayerState.Crushed && state != PlayerState.Dead && !colRight)
            {
                // Keeps the player inside the camera view horizontally. The clamp is skipped while
                // blocked on the right, so a scrolling camera can leave a player stuck behind an
                // obstacle until the left-edge death check below fires.
                if ((position.X - camera.X) <= 10)
                {
                    position.X = camera.X + 10;
                }
                else if (!colLeft && (position.X - camera.X) >= (Globals.SCREEN_WIDTH - 20))
                {
                    position.X = camera.X + Globals.SCREEN_WIDTH - 20;
                }
            }

            // Check to kill me
            if (position.Y > 900 && state != PlayerState.Dead && state != PlayerState.Crushed)
            {
                Globals.audio.PlaySound("fall");
                Globals.controls.SetTimedVibrate(index, 0, 0.75f, 0.5f);
                state = PlayerState.Dead;
            }
            // More than 50 pixels left of the camera means the player was scrolled off screen.
            if ((position.X - camera.X) < -50 || position.Y > 1000)
            {
                if (state != PlayerState.Dead && state != PlayerState.Crushed)
                {
                    Globals.audio.PlaySound("squish");
                    Globals.controls.SetTimedVibrate(index, 0, 0.75f, 0.5f);
                    state = PlayerState.Dead;
                }
            }

            // Set position (for some reason * 60)
            position += (velocity * Globals.time.elapsed) * 60;

            // Set speed boost
            maxSpeed = speed + 2;

            // Get collision
            for (int i = 0; i < 4; i++)
            {
                collision[i] = false;
            }

            // Flags are rebuilt from scratch each update, so a sensor only counts while it
            // overlaps something now.
            colTop = colBottom = colLeft = colRight = false;
            foreach (GameObject item in objectList)
            {
                // Each call builds a new array, so the earlier clearing loop has no lasting effect
                // on the result.
                collision = GetCollision(item.CollisionBox);

                switch (item.type)
                {
                    case ObjectType.Pillar:
                        if (collision[2] == true)
                        {
                            velocity.X = 0;
                            colLeft = true;
                        }
                        if (collision[3] == true)
                        {
                            velocity.X = 0;
                            colRight = true;
                        }

                        if (collision[1] == true || collision[0] == true)
                        {
                            // A feet line above the pillar top plus 15 counts as landing:
                            // colBottom is set and the feet snap to 15 above the pillar's
                            // position.
                            if (position.Y < item.Position.Y + 15)
                            {
                                colBottom = true;
                                position.Y = item.Position.Y - 15;
                            }
                            // Deeper overlap on the bottom sensor still snaps the feet up, but
                            // without setting colBottom for this pillar.
                            if (collision[1] == true && position.Y > item.Position.Y + 15)
                            {
                                position.Y = item.Position.Y - 15;
                            }

                            if (state == PlayerState.Falling)
                            {
                                Globals.audio.PlaySound("jump");
                            }
                            // Landing on a pillar that can fall starts it falling once, with a
                            // full-strength quake and crack sound.
                            if ((item as Pillar).canFall && !((item as Pillar).falling))
                            {
                                Earthquake.quakeLevel = 1.0f;
                                Globals.audio.PlaySound("crack");
                                (item as Pillar).falling = true;
                            }
                        }
                        break;
                    case ObjectType.Roof:
                    case ObjectType.Rock:
                        if (collision[2] == true)
                        {
                            velocity.X = 0;
                            colLeft = true;
                        }
                        if (collision[3] == true)
                        {
                            velocity.X = 0;
                            colRight = true;
                        }
                        if (collision[0] == true)
                        {
                            // Head inside a rock or roof while not standing: top = position.Y -
                            // origin.Y, so adding origin.Y puts the player's top edge exactly at
                            // the object's bottom edge.
                            if (!colBottom && position.Y > item.Position.Y + item.CollisionBox.Height)
                            {
                                if (state != PlayerState.Dead && state != PlayerState.Crushed)
                                {
                                    // Get off dude, the floor is very slippery today...
                                    position.Y = item.Position.Y + item.CollisionBox.Height + origin.Y;
                                }
                            }

                            // A roof only counts as a ceiling while it is falling; a rock always
                            // does.
                            if (item is Roof)
                            {
                                if ((item as Roof).falling == true)
                                { colTop = true; }
                            }
                            else
                            {
                                colTop = true;
                            }
                        }
                        // Rocks are triggered ahead of the player: at speed 2 a rock starts
                        // falling once it is within 320 pixels to the right, and the crack plays
                        // only on the first trigger.
                        if (item.type == ObjectType.Rock && position.X + (300 + (10 * speed)) >= item.Position.X)
                        {
                            if (!(item as Rock).falling)
                            { Globals.audio.PlaySound("crack"); }
                            (item as Rock).falling = true;
                        }
                        break;
                    case ObjectType.Spear:
                        if ((item as Spear).touchingPillar == false)
                        {
                            if ((item as Spear).stuckInPlayer == -1)
                            {
                                if (colBoxLeft.Intersects(item.CollisionBox) || colBoxRight.Intersects(item.CollisionBox))
                                {
                                    if ((item as Spear).stuckInPlayer == -1)
                                    {
                                        // Uses the sum of the components, so velocity (4, 2) gives
                                        // 6 and kills, while (4, -2) gives 2 and does not.
                                        if (item.velocity.X + item.velocity.Y > 5 || item.velocity.X + item.velocity.Y < -5)
                                        {
                                            state = PlayerState.Dead;
                                            Globals.controls.SetTimedVibrate(index, 0, 0.75f, 0.5f);
                                            Globals.audio.PlaySound("squish");
                                            // The spear is halved in speed and bound to this
                                            // player, so no other player can be hit by it
                                            // afterwards.
                                            item.velocity.X /= 2;
                                            (item as Spear).stuckInPlayer = (int)index;
                                            (item as Spear).stuckPos = position - item.Position;
                                        }
                                    }
                                }
                            }
                        }
                        if ((item as Spear).stuckInPlayer == (int)index)
                        {
                            // A spear bound to this player follows it 5 pixels above its position.
                            item.Position = new Vector2(position.X, position.Y - 5);
                        }
                        break;
                    case ObjectType.Spikes:
                        // Only armed spikes under the bottom sensor kill, and a player in the
                        // Jumping state passes over them.
                        if ((item as Spikes).triggered == true && colBoxBottom.Intersects(item.CollisionBox) && state != PlayerState.Jumping)
                        {
                            if (state != PlayerState.Dead && state != PlayerState.Crushed)
                            {
                                Globals.controls.SetTimedVibrate(index, 0, 0.75f, 0.5f);
                                Globals.audio.PlaySound("squish");
                            }
                            state = PlayerState.Dead;
                            velocity = Vector2.Zero;
                        }
                        break;
                }
            }

            // Update base
            base.Update(camera, speed, objectList);
        }

        /// <summary>
        /// Builds four thin sensor strips from the top-left corner and tests the given box against
        /// each. For example, position (100, 200) gives corner (68, 136), top strip (72, 136, 56,
        /// 4), bottom (76, 196, 52, 4), left (68, 140, 16, 35), right (116, 140, 16, 35).
        /// </summary>
        public bool[] GetCollision(Rectangle objCol)
        {
            bool[] hit = new bool[4];

            colBoxTop = new Rectangle((int)(position.X - origin.X) + 4, (int)(position.Y - origin.Y), 56, 4);
            colBoxBottom = new Rectangle((int)(position.X - origin.X) + 8, (int)(position.Y - origin.Y) + 60, 52, 4);
            colBoxLeft = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y) + 4, 16, 35);
            colBoxRight = new Rectangle((int)(position.X - origin.X) + 48, (int)(position.Y - origin.Y) + 4, 16, 35);

            // Col 0
            if (objCol.Intersects(colBoxTop)) { hit[0] = true; }
            // Col 1
            if (objCol.Intersects(colBoxBottom)) { hit[1] = true; }
            // Col 2
            if (objCol.Intersects(colBoxLeft)) { hit[2] = true; }
            // Col 3
            if (objCol.Intersects(colBoxRight)) { hit[3] = true; }

            // Return bools
            return hit;
        }

        /// <summary>
        /// Controls for this object
        /// </summary>
        public void Controls(float speed)
        {
            // Check left
            if (Globals.controls.GetLeftThumbstickValue(index).X < 0 || Globals.controls.IsButtonDown(index, Buttons.DPadLeft))
            {
                // Left input wins when both directions are held, because right is checked only in
                // the else branch.
                if (!colLeft && state != PlayerState.Crushed && state != PlayerState.Dead)
                {
                    if (state == PlayerState.Idle)
                    { state = PlayerState.Walking; }
                    if (state == PlayerState.Falling || state == PlayerState.Jumping)
                    {
                        // In the air, reversing direction is gradual: at speed 2, moving right at
                        // 3 becomes 2.6 after one update. Only once moving left does it snap to
                        // full speed.
                        if (velocity.X > 0)
                        { velocity.X -= 0.2f * speed; }
                        else
                        { velocity.X = -1.5f * speed; }
                    }
                    else
                    {
                        velocity.X = -1.5f * speed;
                    }
                    // horFlip faces the sprite left; AnimationManager.Draw turns it into
                    // FlipHorizontally.
                    horFlip = true;
                }
            }
            // Check right
            else if (Globals.controls.GetLeftThumbstickValue(index).X > 0 || Globals.controls.IsButtonDown(index, Buttons.DPadRight))
            {
                if (!colRight && state != PlayerState.Crushed && state != PlayerState.Dead)
                {
                    if (state == PlayerState.Idle)
                    { state = PlayerState.Walking; }
                    if (state == PlayerState.Falling || state == PlayerState.Jumping)
                    {
                        if (velocity.X < 0)
                        { velocity.X += 0.2f * speed; }
                        else
                        { velocity.X = 1.5f * speed; }
                    }
                    else
                    {
                        velocity.X = 1.5f * speed;
                    }
                    horFlip = false;
                }
            }
            // Check idle
            else if ((state == PlayerState.Idle || state == PlayerState.Walking))
            {
                // Friction when no direction is held: at speed 2 the divisor is 3.6, so 3 becomes
                // about 0.83 and then keeps shrinking.
                velocity.X /= (1.8f * speed);
                state = PlayerState.Idle;
            }
            // Dead players lying on the ground slide to a stop with the same friction.
            if (state == PlayerState.Dead && colBottom)
            {
                velocity.X /= (1.8f * speed);
            }

            // Check jump
            if (Globals.controls.IsButtonJustPressed(index, Buttons.A) || Globals.controls.IsButtonJustPressed(index, Buttons.Y) || Globals.controls.IsButtonJustPressed(index, Buttons.B) || Globals.controls.IsButtonJustPressed(index, Buttons.X))
            {
                aDelay = 2.0f;
            }
            aDelay -= 0.2f;

            // A jump needs both a buffered press and ground contact from the previous update, and
            // starts only from Idle or Walking.
            if (aDelay > 0 && colBottom)
            {
                if (state == PlayerState.Idle || state == PlayerState.Walking)
                {
                    state = PlayerState.Jumping;
                    Globals.audio.PlaySound("land");
                    velocity.Y = -20;
                }
            }
        }

        /// <summary>
        /// Sets the animation frames based on state
        /// </summary>
        private void SetAnimationFrames()
        {
            // Runs at the start of Update, so frames reflect the state left by the previous
            // update. AnimationManager.Update snaps the current frame into a new range when it
            // falls outside it.
            switch (state)
            {
                case PlayerState.Idle:
                    animations.SetDrawFrames(1, 1);
                    break;
                case PlayerState.Walking:
                    // Frames 2 to 5 span both sheet rows: frame 5 is row 1, column 0.
                    animations.SetDrawFrames(2, 5);
                    break;
                case PlayerState.Jumping:
                    animations.SetDrawFrames(6, 6);
                    break;
                case PlayerState.Falling:
                    animations.SetDrawFrames(7, 7);
                    break;
                // Crushed and Dead share frame 9, the last cell of the sheet.
                case PlayerState.Crushed:
                    animations.SetDrawFrames(9, 9);
                    break;
                case PlayerState.Dead:
                    animations.SetDrawFrames(9, 9);
                    break;
            }
        }
    }
}
