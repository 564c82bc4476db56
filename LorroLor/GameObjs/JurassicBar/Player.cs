/*
 * Player character for the Jurassic bar game. For indices One to Four, the constructor sets a
 * tint, a spawn point on the right and a target point. Update first walks the player to that
 * target with a back-and-forth walk animation. Only after arriving does it read stick or D-pad
 * input, run the idle, moving and attack states, and move through level collision. Hurt scales
 * damage by painMultiplier, counts a death in the level once and adds the score once. Draw puts
 * the tinted body animation at a depth just off the base animation, offset by player index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar
{
    public class Player : GameObject
    {
        public const float thumbstickThreshold = 0.1f;

        protected PlayerIndex index;
        protected Level level;

        protected Vector2 velocity;
        protected PlayerState state;
        protected float damage;
        protected float health;
        protected float attackSpeed;
        protected float speed;
        protected int score;
        protected bool canPlaySound;
        protected List<Caveman> alreadyHitCaveman;

        public Vector2 collisionDimensions;
        protected float painMultiplier;

        protected static Texture2D portrait;
        protected Rectangle portraitSource;
        protected Rectangle collisionBox;

        public PlayerIndex Index { get { return index; } }
        public Vector2 Velocity { get { return velocity; } }
        public PlayerState State { get { return state; } }
        public float Damage { get { return damage; } }
        /// <summary>
        /// The setter adds the assigned value instead of replacing it, then caps the result at 1:
        /// with health 0.5, Health = 0.2 gives 0.7, and Health = 0.8 gives 1.
        /// </summary>
        public float Health { get { return health; } set { health += value; if (health > 1f) health = 1f; } }
        public float AttackSpeed { get { return attackSpeed; } }
        public float Speed { get { return speed; } }
        public int Score { get { return score; } set { score = value; } }
        public float PainMultiplier { get { return painMultiplier; } }

        public Texture2D Portrait { get { return portrait; } }
        public Rectangle PortraitSource { get { return portraitSource; } }
        public Rectangle CollisionBox { get { return collisionBox; } }

        protected bool ignoreCollision;
        private bool scoreAdded;

        protected float specialAnimationCounter;
        protected bool initializedSpecialAnimations;
        protected bool animationReversed;

        protected Rectangle hitLocation;
        protected AnimationManager body;

        protected float specialPowerUpTimer;
        protected float specialPowerUpWait;
        /// <summary>
        /// This is the fraction of the special meter that is filled. The B attack needs it to be at
        /// least 1.
        /// </summary>
        public float SpecialPowerUpAmount { get { return specialPowerUpTimer / specialPowerUpWait; } }

        protected int revengeCount;
        public int RevengeCount { get { return revengeCount; } }

        /// <summary>
        /// Stays non-null while the player walks in; it is cleared within 5 units of the target,
        /// and from then on input controls the player.
        /// </summary>
        private Vector2? targetPosition = null;

        public Player(PlayerIndex index, Level level)
        {
            this.index = index;
            this.level = level;
            this.state = PlayerState.idle;

            this.speed = 400f;
            this.velocity = Vector2.Zero;
            this.collisionDimensions = Vector2.One;
            this.ignoreCollision = false;

            this.health = 1f;
            this.body = new AnimationManager();
            // Setting timer and wait to the same tiny non-zero value makes SpecialPowerUpAmount
            // exactly 1 from the start; with both at 0 the ratio would be NaN and the B check
            // would fail.
            specialPowerUpWait = 0.00001f;
            specialPowerUpTimer = specialPowerUpWait;

            scoreAdded = false;
            revengeCount = 0;

            canPlaySound = true;

            switch (index)
            {
                case PlayerIndex.One:
                    this.body.tint = Color.Red;
                    this.targetPosition = new Vector2(640, 320);
                    this.position = new Vector2(1310, 300);
                    break;
                case PlayerIndex.Two:
                    this.body.tint = Color.Blue;
                    this.targetPosition = new Vector2(650, 380);
                    this.position = new Vector2(1330, 390);
                    break;
                case PlayerIndex.Three:
                    this.body.tint = Color.DarkGreen;
                    this.targetPosition = new Vector2(620, 440);
                    this.position = new Vector2(1320, 430);
                    break;
                case PlayerIndex.Four:
                    this.body.tint = Color.Orange;
                    this.targetPosition = new Vector2(630, 500);
                    this.position = new Vector2(1310, 490);
                    break;
                // Any other index keeps a white tint and has no target, so it skips the walk-in
                // and reads input straight away.
                default:
                    this.body.tint = Color.White;
                    break;
            }

            // portrait is static, so every construction loads it again into the one field that all
            // players share.
            portrait = Globals.content.Load<Texture2D>("Images/Portraits");
        }

        public override void Update()
        {
            if (state == PlayerState.dead)
            {
                // A dead player sinks 15 per update while height is above zero, e.g. 40 → 25 → 10
                // → -5, and then stops.
                if (height > 0)
                    height -= 15;

                rotation = 0;
            }

            if (targetPosition != null)
            {
                // The result is thrown away, just as in the ignore-input branch further down.
                Globals.controls.GetButtonsPressed(index);
                velocity = targetPosition.Value - this.position;
                velocity.Normalize();

                this.position += (speed * velocity) * Globals.time.elapsed;
                // Arrival within 5 units, rather than exact equality, keeps a fixed step at 400
                // units per second from overshooting and circling the target.
                if (Vector2.Distance(position, targetPosition.Value) < 5)
                    targetPosition = null;

                animations.row = 1;

                if (velocity.Length() > thumbstickThreshold)
                {
                    // The walk cycle plays forward at 5 frames per second from frame 0. When the
                    // manager reports a wrap, it plays backward from 2.99, and at the next wrap it
                    // plays forward again from frame 1, so the animation bounces instead of
                    // jumping back.
                    if (!animationReversed)
                    {
                        if (!this.initializedSpecialAnimations)
                        {
                            animations.frame = 0;
                        }
                        else
                        {
                            animations.frame += 5 * Globals.time.elapsed;
                        }

                        initializedSpecialAnimations = true;
                        if (animations.wrapped)
                        {
                            animationReversed = true;
                            animations.frame = 2.99f;
                        }

                    }
                    else
                    {
                        animations.frame -= 5 * Globals.time.elapsed;
                        if (animations.wrapped)
                        {
                            this.animationReversed = false;
                            initializedSpecialAnimations = true;
                            animations.frame = 1;
                        }

                    }
                }

            }
            else
            {
                // On difficulty 3, health regenerates by 0.0001 per Update call, not scaled by
                // elapsed time; going from 0.5 to 1 takes 5000 calls.
                if (DifficultyScreen.Difficulty == 3 && health < 1)
                {
                    health += .0001f;
                    if (health > 1f)
                    {
                        health = 1f;
                    }
                }
                // Update the players velocity and direction 
                this.velocity = Globals.controls.GetLeftThumbstickValue(index);
                // The D-pad is used only when the stick reads exactly zero, so even a small stick
                // drift overrides it.
                if (velocity == Vector2.Zero)
                    this.velocity = Globals.controls.GetDPadVector(index);

                // New movement applies only when the state shares a flag with moving or idle. In
                // any other state velocity is zeroed, so the player stands still while attacking,
                // hurt or dead.
                if ((state & (PlayerState.moving | PlayerState.idle)) != 0)
                {
                    if (velocity.Length() > thumbstickThreshold)
                        state = PlayerState.moving;
                    else
                        state = PlayerState.idle;

                    // Update the direction depending on the players state.
                    if (direction == FacingDirection.Right && velocity.X > 0.001f)
                        this.direction = FacingDirection.Left;
                    else if (direction == FacingDirection.Left && velocity.X < -0.001f)
                        this.direction = FacingDirection.Right;
                    else if (direction == FacingDirection.None)
                        this.direction = FacingDirection.Right;

                }
                else
                    this.velocity = Vector2.Zero;

                // If the player is in a state where he/she cant attack ignore button presses
                if (state == PlayerState.idle || state == PlayerState.moving || state == PlayerState.hurt)
                {
                    // Check button presses
                    if (Globals.controls.IsButtonJustPressed(index, Buttons.A))
                    {
                        // An attack restarts its animation from frame 0 and clears the walk-cycle
                        // flags, so walking afterwards starts again from frame 0.
                        this.animationReversed = false;
                        initializedSpecialAnimations = false;
                        state = PlayerState.attackA;
                        animations.frame = 0;
                    }
                    else if (Globals.controls.IsButtonJustPressed(index, Buttons.B) && SpecialPowerUpAmount >= 1)
                    {
                        // B triggers only when the special meter is full; otherwise the press does
                        // nothing.
                        this.animationReversed = false;
                        initializedSpecialAnimations = false;
                        state = PlayerState.attackB;
                        animations.frame = 0;
                    }
                }
                else
                    // Ignore button presses
                    Globals.controls.GetButtonsPressed(index);

                // Toggle sounds 
                if ((state & (PlayerState.moving | PlayerState.idle)) != 0)
                    canPlaySound = true;

                // Update attributes and animations based on current state 
                switch (state)
                {
                    // Same back-and-forth walk cycle as the walk-in branch above, on row 1.
                    case PlayerState.moving:
                        animations.row = 1;
                        if (velocity.Length() > thumbstickThreshold)
                        {
                            if (!animationReversed)
                            {
                                if (!this.initializedSpecialAnimations)
                                {
                                    animations.frame = 0;
                                }
                                else
                                {
                                    animations.frame += 5 * Globals.time.elapsed;
                                }

                                initializedSpecialAnimations = true;
                                if (animations.wrapped)
                                {
                                    animationReversed = true;
                                    animations.frame = 2.99f;
                                }

                            }
                            else
                            {
                                animations.frame -= 5 * Globals.time.elapsed;
                                if (animations.wrapped)
                                {
                                    this.animationReversed = false;
                                    initializedSpecialAnimations = true;
                                    animations.frame = 1;
                                }

                            }
                        }
                        break;
                    // Idle loops row 0 at 5 frames per second. It clears
                    // initializedSpecialAnimations so the next walk starts at frame 0.
                    case PlayerState.idle:
                        animations.row = 0;
                        animations.frame += 5 * Globals.time.elapsed;
                        this.initializedSpecialAnimations = false;
                        break;
                }

                // Move by velocity 
                if (velocity.Length() > thumbstickThreshold)
                {
                    // Velocity comes straight from the stick, so a full-tilt stick (length 1)
                    // moves 400 units per second; e.g. a 0.0167 s frame moves about 6.7 units.
                    this.position += (speed * velocity) * Globals.time.elapsed;
                }

                if (!this.ignoreCollision)
                {
                    // The level resolves collision at a point a quarter of the frame height below
                    // position (32 units for a 128-high frame), and the same offset is then
                    // subtracted back.
                    this.position = level.GetTargetPositionAfterCollision(this.position + animations.frameSize.Y * .25f * Vector2.UnitY, collisionDimensions) - animations.frameSize.Y * .25f * Vector2.UnitY;

                }

            }
            // Update draw order
            this.Depth = 1f - (this.position.Y + (animations.frameSize.Y - collisionDimensions.Y) * .25f) / Globals.SCREEN_HEIGHT;
        }

        /// <summary>
        /// Returns true when the player is dead after this hit, including when they were already
        /// dead.
        /// </summary>
        public bool Hurt(float damage)
        {
            // Only idle or moving players change to hurt; an attack keeps running when hit.
            if (state == PlayerState.moving || state == PlayerState.idle)
                state = PlayerState.hurt;

            // A short rumble plays only while the player still had health before this hit.
            if (health > 0)
                Globals.controls.SetTimedVibrate(index, 0f, 1f, 0.1f);
            health -= painMultiplier * damage;
            if (health <= 0)
            {
                // numDeadPlayers goes up only on the change into the dead state, so further hits
                // on a dead player do not count again.
                if (state != PlayerState.dead)
                {
                    Globals.controls.SetTimedVibrate(index, 0f, 1f, 1f);
                    level.numDeadPlayers++;
                }

                state = PlayerState.dead;
                // Add the players score to the total level score
                if (!scoreAdded)
                {
                    // scoreAdded makes sure the score reaches the level only once, however often
                    // Hurt is called after death.
                    level.AddScore(this);
                    scoreAdded = true;
                }
            }

            return (state == PlayerState.dead);
        }

        public bool Collided(Rectangle enemyCollisionBox)
        {
            // Compares the stored collisionBox field, not the frame-based boundingBox.
            if (collisionBox.Intersects(enemyCollisionBox))
                return true;

            return false;
        }

        public override void Draw(Camera camera)
        {
            // Without a camera, neither the body nor the base animation is drawn.
            if (camera == null)
                return;

            // PlayerIndex.One is 0, so each later index sits 0.0001 lower. For Three (2) at depth
            // 0.6, the body draws at 0.59981, then Depth drops back to 0.5998 for the base draw.
            this.Depth -= 0.0001f * (int)index;
            this.Depth += 0.00001f;
            body.row = animations.row;
            body.frame = animations.frame;
            // Blinking is applied here as in the base Draw, so the body and the base animation
            // show and hide together.
            if (visibility == VisibilityState.Visible || (visibility == VisibilityState.Blinking &&
                (int)(Globals.time.time * blinkFrequency) % 2 == 0))
            {
                body.Draw(this, camera, this.height);
            }

            this.Depth -= 0.00001f;

            // The base class draws the untinted animations at the restored depth.
            base.Draw(camera);
        }
    }
}
