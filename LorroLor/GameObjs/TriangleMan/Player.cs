/*
 * Controls one platformer character on a 16-pixel tile grid. Each Update runs the death spin,
 * checks hazards, doors and other players in the object list, and reads the pad. It then adds
 * acceleration and gravity to a per-update inertia and moves by resolving tile and barrier
 * collisions one axis at a time. The object list is kept in objectStore so the collision helpers
 * can see barriers. Reaching an open door starts a one-second win fade shared by all players,
 * during which movement stops.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TriangleManLevelLib;

using static Microsoft.Xna.Framework.MathHelper;
using static Microsoft.Xna.Framework.Vector2;
using static System.Math;

namespace LorroLor.GameObjs.TriangleMan
{
    public sealed class Player : GameObject
    {
        /// <summary>
        /// The collision box inside the 16-pixel cell spans x 3..13 and y 3..16. collisionBottom
        /// also serves as the tile size in every grid conversion.
        /// </summary>
        private const int collisionLeft = 3;
        private const int collisionRight = 13;
        private const int collisionTop = 3;
        private const int collisionBottom = 16;
        private Vector2 spawnPoint;
        private bool imPrimaryPlayer = true;
        /// <summary>
        /// Starts true and is cleared on each live update, so the death sound and vibration fire
        /// once, on the first dead update.
        /// </summary>
        private bool playedDeath = true;

        // position, velocity, and acceleration
        private Vector2 inertia = Vector2.Zero;

        // for animation
        private float frame;
        private int anim;

        // game state stuff
        private bool onGround;
        private bool climbing;
        /// <summary>
        /// Seconds left to show the landing pose; set to 0.1 on a hard landing.
        /// </summary>
        private float landedTimer;
        private float winTimer = 0;
        private bool winning;
        public bool Won => winTimer > 1;
        public bool dead;
        private List<GameObject> objectStore;

        public bool deadAndBuried = false;

        public float rotation = 0;
        public Player(Vector2 position) : base(position)
        {
            frame = 0;
            anim = 0;
            onGround = false;
            spawnPoint = position;
            zPosition = 100;
        }

        // Resolves vertical collisions with tiles and returns the corrected position
        private Vector2 ResolveVerticalCollisions(Level level, Vector2 pos)
        {
            if (inertia.Y == 0)
            {
                return pos;
            }
            int minX = (int)(pos.X + collisionLeft) / collisionBottom;
            // These are the columns covered by the box's x range pos.X+3..pos.X+12. For example,
            // pos.X = 20 gives minX 1 and maxX 3, so columns 1 and 2 are tested.
            int maxX = 1 + (int)(pos.X + collisionRight - 1) / collisionBottom;
            int gridVer = 0;
            int gridHor = 0;
            if (inertia.Y < 0)
            {
                gridVer = (int)(pos.Y + collisionTop) / collisionBottom;
                // Moving up tests the row at the head and snaps so the top edge sits just below
                // that tile.
                gridHor = gridVer * collisionBottom + collisionBottom - collisionTop;// moving up
            }
            else
            {
                gridVer = (int)(pos.Y + collisionBottom) / collisionBottom;
                // Moving down tests the row under the feet and snaps so the feet rest on its top.
                // For example, pos.Y = 30 gives row 2 and snaps Y to 16.
                gridHor = gridVer * collisionBottom - collisionBottom;// moving down
            }
            for (int x = minX; x < maxX; ++x)
            {
                // A climbable tile with no climbable tile above it is a ladder top. It acts as
                // floor for a falling, non-climbing player whose feet have sunk less than 4 pixels
                // into it, so the player can stand on it yet still climb down through it.
                if (SolidBlock(level, objectStore, x, gridVer) || (inertia.Y > 0 && !climbing && pos.Y < gridHor + collisionLeft + 1
                    && level.GetTileEffect(x, gridVer) == TileEffect.Climbable &&
                    level.GetTileEffect(x, gridVer - 1) != TileEffect.Climbable))
                {
                    pos.Y = gridHor;
                    if (inertia.Y > 1)
                    {
                        landedTimer = 0.1f;
                    }
                    inertia.Y = 0;
                    onGround = true;
                }
            }
            return pos;
        }
        public static bool SolidBlock(Level level, List<GameObject> objects, int x, int y)
        {
            if (level.GetTileEffect(x, y) == TileEffect.Solid)
            {
                return true;
            }
            foreach (GameObject go in objects)
            {
                if ((int)(go.Position.X / collisionBottom) == x && (int)(go.Position.Y / collisionBottom) == y)
                {
                    // Only objects whose exact type is Barrier and whose State is true count, and
                    // each blocks the cell its position falls in.
                    if (go.GetType() == typeof(Barrier) && (bool)go.GetParam("State"))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        // Resolves horizontal collisions with tiles and returns the corrected position
        private Vector2 ResolveHorizontalCollisions(Level level, Vector2 pos)
        {
            if (inertia.X == 0)
            {
                return pos;
            }
            int minY = (int)(pos.Y + collisionTop) / collisionBottom;
            int maxY = 1 + (int)(pos.Y + collisionBottom - 1) / collisionBottom;
            int gridHor = (int)(pos.X + collisionLeft) / collisionBottom;
            int gridVer = 0;
            if (inertia.X < 0)
            {
                gridHor = (int)(pos.X + collisionLeft) / collisionBottom;
                // Integer division truncates toward zero, so for negative pos.X the column is
                // stepped down one. For example, pos.X = -10 gives (-7)/16 = 0, stepped to -1.
                if (pos.X < 0)
                {
                    gridHor--;
                }
                gridVer = gridHor * collisionBottom + collisionBottom - collisionLeft;// moving left
            }
            else
            {
                gridHor = (int)(pos.X + collisionRight) / collisionBottom;
                // Snaps so the right edge (pos.X+13) meets the blocking tile's left side; the left
                // case mirrors this against the tile's right side.
                gridVer = gridHor * collisionBottom - collisionRight;// moving right
            }
            for (int y = minY; y < maxY; ++y)
            {
                if (SolidBlock(level, objectStore, gridHor, y))
                {
                    pos.X = gridVer;
                    inertia.X = 0;
                }
            }
            return pos;
        }

        private void DoCollisionAndMovement(Vector2 inertia, Level level)
        {
            if (dead)
            {
                return;
            }
            // The inertia parameter is a copy of the field, so the offset added for the second
            // axis is the original value even if the first resolution zeroed the field.
            Vector2 diag = position + inertia;
            Vector2 horz = position + new Vector2(inertia.X, 0);
            Vector2 vert = position + new Vector2(0, inertia.Y);
            Vector2 result;
            // The faster axis is resolved first, and the other axis is applied on top of its
            // result. Equal non-zero components go vertical first, and no motion leaves the
            // position unchanged.
            if (Abs(inertia.X) > Abs(inertia.Y))
            {
                result = ResolveHorizontalCollisions(level, horz);
                result = ResolveVerticalCollisions(level, result + new Vector2(0, inertia.Y));
            }
            else if (Abs(inertia.Y) > 0)
            {
                result = ResolveVerticalCollisions(level, vert);
                result = ResolveHorizontalCollisions(level, result + new Vector2(inertia.X, 0));
            }
            else
            {
                result = diag;
            }
            position = result;
        }



        public override float GetRotation()
        {
            return rotation;
        }
        public override Vector2 GetTile()
        {
            // Returns the sprite-sheet cell in row 4. Anim 0 ping-pongs columns 0..3 (frame 4.5
            // maps to 6 - 4.5 = 1.5, column 1) and shows column 3 while landing. Anim 1 runs
            // columns 4..9, and anim 2 is the airborne column 9.
            switch (anim)
            {
                default: return Vector2.Zero;
                case 0:
                    float f = frame;
                    if (f >= 3)
                    {
                        f = 6 - f;
                    }
                    if (landedTimer > 0)
                    {
                        f = 3;
                    }
                    return new Vector2((int)f, 4);
                case 1:
                    return new Vector2(4 + (int)frame, 4);
                case 2:
                    return new Vector2(9, 4);
            }
        }

        private Rectangle MyRectangle() => new Rectangle((int)position.X + collisionLeft,
                (int)position.Y + collisionLeft,
                collisionRight - collisionLeft,
                collisionBottom - collisionLeft);
        public override void Update(Level level, List<GameObject> objects)
        {
            if (dead)
            {
                // Only the primary player plays the death sound and vibration.
                if (!playedDeath && imPrimaryPlayer)
                {
                    playedDeath = true;
                    Globals.audio.PlaySound("death");
                    Globals.controls.SetTimedVibrate(Globals.controls.GetPlayerIndexForActivePlayer(0).Value, .75f, 0, .25f);
                }
                // Spins five turns per second. deadAndBuried is set past 4π, which is two full
                // turns and about 0.4 s after death. Update continues below while dead, but
                // DoCollisionAndMovement returns without moving.
                rotation += (Globals.time.elapsed * TwoPi) * 5;
                if (rotation > (4 * PiOver2) * 2)
                {
                    deadAndBuried = true;
                }
            }

            objectStore = objects;
            int myIndex = 0, indexCorrection = -1;
            if (SolidBlock(level, objects, (int)(position.X + collisionBottom / 2f) / collisionBottom, (int)(position.Y + collisionBottom / 2f) / collisionBottom)) { Die(false); }
            foreach(GameObject go in objects)
            {
                if (this == go)
                {
                    indexCorrection = myIndex;
                }
                else if(go.GetType() == typeof(Player) && myIndex > indexCorrection && indexCorrection >= 0) //Because of the way this is generated, Player 1 is guarenteed to get found by the time GO
                {                                                                      //reaches Player 2. This is a sorta hacky way to only have Player 1 play the death sound.
                    // Set on this player when another Player follows it in the list. Once cleared
                    // it is never set back, so it also silences this player's jump sound.
                    imPrimaryPlayer = false;
                }
                if (go.GetType() == typeof(Player) && winning) //Makes all players trigger win at same time.
                {
                    ((Player)go).winning = true;
                }
                // The door counts when the player's centre is within 7 pixels of the door position
                // plus (16, 20) and the door's State is true. The win sound plays only on the
                // first such update.
                if (go.GetType() == typeof(Door) && Vector2.Distance(position + new Vector2(collisionBottom, collisionBottom) / 2f, (go.Position + new Vector2(16f, 20f))) < 7 && (bool)go.GetParam("State"))
                {
                    if(!winning)
                        Globals.audio.PlaySound("win");
                    winning = true;
                }
                if (go.GetType() == typeof(Spikes))
                {
                    int type = (int)go.GetParam("Type");
                    Rectangle spikeHitbox = new Rectangle();
                    // Type picks which 6-pixel strip of the cell hurts: 0 the bottom, 1 the top, 2
                    // the right, 3 the left, each inset 2 pixels along its length.
                    if (type == 0)
                    {
                        spikeHitbox = new Rectangle(2, 10, collisionBottom - 4, 6);
                    }
                    else if (type == 1)
                    {
                        spikeHitbox = new Rectangle(2, 0, collisionBottom - 4, 6);
                    }
                    else if (type == 2)
                    {
                        spikeHitbox = new Rectangle(10, 2, 6, collisionBottom - 4);
                    }
                    else if (type == 3)
                    {
                        spikeHitbox = new Rectangle(0, 2, 6, collisionBottom - 4);
                    }
                    spikeHitbox.Offset((int)go.Position.X, (int)go.Position.Y);

                    Rectangle myHitbox = MyRectangle();
                    if (myHitbox.Intersects(spikeHitbox))
                    {
                        Die(false);
                    }
                }
                if (go is Enemy)
                {
                    // Enemies hurt through an 8×8 box centred in their 16-pixel cell. Unlike the
                    // exact-type checks above, "is" also matches subclasses.
                    if (MyRectangle().Intersects(new Rectangle((int)go.Position.X + (16 - 8) / 2, (int)go.Position.Y + (16 - 8) / 2, 8, 8)))
                    {
                        Die(false);
                    }
                }

                myIndex++;
            }
            if (winning)
            {
                winTimer += Globals.time.elapsed;
            }

            alpha = MathHelper.Clamp(1 - winTimer, 0, 1);
            offset.Y = -winTimer * 8;

            // Tiny speeds are snapped to zero so the collision helpers take their early return and
            // the player comes to rest exactly.
            if (Abs(inertia.X) < 0.01f) inertia.X = 0;
            if (Abs(inertia.Y) < 0.01f) inertia.Y = 0;
            {
                // input stuff
                Vector2 stick = Globals.controls.GetLeftThumbstickValue(0) + Globals.controls.GetDPadVector(0);
                // Thumbstick and D-pad are summed, then clamped to length 1, so using both is no
                // faster.
                if (stick.LengthSquared() > 1)
                {
                    stick.Normalize();
                }
                // The running animation needs |x| above 0.7, but acceleration only needs 0.5.
                // Between the two, the player accelerates while 0.75 friction per update still
                // applies and the idle animation plays.
                if (Abs(stick.X) > 0.7)
                {
                    anim = 1;
                    frame += Abs(stick.X) * 24 * Globals.time.elapsed;
                    frame %= 6;
                }
                else
                {
                    anim = 0;
                    frame += Globals.time.elapsed * 16;
                    frame %= 6;
                    inertia.X *= 0.75f;
                }

                if (Globals.controls.IsButtonJustPressed(0, Buttons.Back))
                {
                    Die(false);
                }

                // Negative y, the same sign a jump uses, climbs up. With no vertical input while
                // climbing, vertical speed decays by 0.8 per update.
                if (Globals.controls.GetLeftThumbstickValue(0).Y < -0.5f || Globals.controls.IsButtonDown(0, Buttons.DPadUp))
                {
                    TryClimb(level, -1);
                }
                else if (Globals.controls.GetLeftThumbstickValue(0).Y > 0.5f || Globals.controls.IsButtonDown(0, Buttons.DPadDown))
                {
                    TryClimb(level, 1);
                }
                else if (climbing)
                {
                    inertia.Y *= 0.8f;
                }

                // Climbing ends once neither the tile at the top row nor the one at the feet row,
                // in the centre column, is climbable.
                if (level.GetTileEffect((int)(position.X + collisionBottom / 2f) / collisionBottom, (int)((position.Y) / collisionBottom)) != TileEffect.Climbable
                    && level.GetTileEffect((int)((position.X + collisionBottom / 2f) / collisionBottom), (int)((position.Y + collisionBottom) / collisionBottom)) != TileEffect.Climbable)
                {
                    climbing = false;
                }
                if (Globals.controls.IsButtonJustPressed(0, Buttons.A) && onGround)
                {
                    // Jump
                    Jump();
                }
                if (Globals.controls.IsButtonJustPressed(0, Buttons.X))
                {
                    // activate switches
                    foreach (GameObject go in objects)
                    {
                        if (go != this && Vector2.Distance(position, go.Position) < collisionLeft * 4 && go is Switch)
                        {
                            go.Activate(null);
                        }
                    }
                }
                if (!onGround)
                {
                    anim = 2;
                }

                landedTimer -= Globals.time.elapsed;
                landedTimer = Math.Max(landedTimer, 0);

                //movement


                if (Abs(stick.X) > 0.5 && !dead)
                {
                    inertia.X += Sign(stick.X) * 32 * Globals.time.elapsed;
                    flipped = inertia.X < 0;
                }

                // Inertia is in pixels per update and capped at 2 horizontally. At 60 updates per
                // second, acceleration of 32 per second adds about 0.53 per update and reaches the
                // cap in about 4 updates.
                inertia.X = MathHelper.Clamp(inertia.X, -2f, 2f);

                float grav = 20 * Globals.time.elapsed;
                if (!climbing)
                {
                    inertia.Y += grav;
                }
                if (winTimer == 0)
                    DoCollisionAndMovement(inertia, level);
                // onGround stays true until falling speed exceeds 2, so a player who walks off a
                // ledge can still jump for a few updates. At 60 updates per second, gravity adds
                // about 0.33 per update, so this lasts six of them.
                if (inertia.Y > 2)
                {
                    onGround = false;
                }
                if (!dead)
                    playedDeath = false;
            }
        }

        public void Die(bool previousDeath)
        {
            if (winning)
            {
                return;
            }
            dead = true;
        }

        private void Jump()
        {
            // No jumping once the win fade starts, and only the primary player makes the sound.
            if (winTimer > 0)
                return;
            if (imPrimaryPlayer)
                Globals.audio.PlaySound("jump");
            inertia.Y = -5;
            onGround = false;
        }

        private void TryClimb(Level level, int direction)
        {
            if (dead)
            {
                return;
            }
            // Climbing is allowed when the centre column holds a climbable tile at the top row or
            // just below the feet, so a player standing on a ladder top can climb down.
            if (level.GetTileEffect((int)((position.X + collisionBottom / 2f) / collisionBottom), (int)((position.Y) / collisionBottom)) == TileEffect.Climbable
                || level.GetTileEffect((int)((position.X + collisionBottom / 2f) / collisionBottom), (int)((position.Y + collisionBottom + 1) / collisionBottom)) == TileEffect.Climbable)
            {
                inertia.Y = direction * 80 * Globals.time.elapsed;
                // Eases x 10% of the way toward the column's left edge on each call. For example,
                // position.X = 20 lies in column 1 with target 16, giving (180 + 16) / 10 = 19.6.
                position.X = (position.X * 9 + (int)((position.X + collisionBottom / 2f) / collisionBottom) * collisionBottom) / 10;
                climbing = true;
            }
        }
    }
}
