/*
 * Drives one ankylosaurus player through hurt, basic attack, rolling attack and death sequences,
 * each a hand-stepped animation on its own sprite row. Each timed sequence follows the same
 * pattern: a first tick sets frame 0 and later ticks advance the frame. Then animationReversed
 * holds for 0.25 seconds via specialAnimationCounter and plays the row backward until it wraps,
 * when the flags reset and the state returns to idle. Attacks ask the level for cavemen inside
 * hitLocation, hit each one once per attack through alreadyHitCaveman, add score and revengeCount
 * on kills and push victims with an impulse. The collision box is rebuilt every frame before
 * base.Update runs.
 */
namespace LorroLor.GameObjs.JurassicBar.Players
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LorroLor.GameObjs.JurassicBar.Cavemen;
    using LorroLor.Screens.JurassicBar;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The player class that handles the ankylosaurus and their progression.
    /// </summary>
    public class Ankylosaurus : Player
    {
        /// <summary>
        /// The length a roll attack is held.
        /// </summary>
        private const float MAX_ROLL_TIME = 1;

        /// <summary>
        /// The rotation speed.
        /// </summary>
        private const float ROTATION_SPEED = 12;

        /// <summary>
        /// The ankylosaurus A attack damage value.
        /// </summary>
        private const float ATTACK_A_DAMAGE = 1.3f;

        /// <summary>
        /// The ankylosaurus B attack damage value.
        /// </summary>
        private const float ATTACK_B_DAMAGE = 1.1f;

        /// <summary>
        /// True if currently rolling attack.
        /// </summary>
        private bool rollingAttack;

        /// <summary>
        /// True if the animation ends.
        /// </summary>
        private bool finishRollAttack;

        /// <summary>
        /// The starting time of its rolling attack.
        /// </summary>
        private float startTime;

        /// <summary>
        /// The default speed of the dinosaur.
        /// </summary>
        private float defaultSpeed;

        /// <summary>
        /// The hold frame value.
        /// Used when a roll attack is in progress.
        /// </summary>
        private float holdFrame;

        /// <summary>
        /// Initializes a new instance of the Ankylosaurus class.
        /// </summary>
        /// <param name="index">The player's index.</param>
        /// <param name="level">The level.</param>
        public Ankylosaurus(Microsoft.Xna.Framework.PlayerIndex index, Level level) : base(index, level)
        {
            // health, speed values
            this.health = 1.0f;
            this.speed = 150.0f;

            // loads animations
            this.animations.AddSpriteSheet("PlayerAnimations", Globals.content.Load<Texture2D>("Images\\Dinosaurs\\Ankylosaurus"), 6, 5);
            // The body sheet is loaded under the same key and with the same 6, 5 arguments as the
            // main sheet.
            this.body.AddSpriteSheet("PlayerAnimations", Globals.content.Load<Texture2D>("Images\\Dinosaurs\\AnkylosaurusBody"), 6, 5);

            // sets animations and variables
            this.animations.SetRowLimit(0, 3);
            // The row limits set here cap each sequence's frames: the hurt and death rows get 2,
            // and the basic attack and roll rows get 3.
            this.animations.SetRowLimit(1, 4);
            this.animations.SetRowLimit(2, 2);
            this.animations.SetRowLimit(3, 2);
            this.animations.SetRowLimit(4, 3);
            this.animations.SetRowLimit(5, 3);

            // sets row collision dimensions
            this.collisionDimensions = new Vector2(this.animations.frameSize.X * 0.5f, 60);
            // The origin is half the frame size, which is the frame's centre.
            this.origin = this.animations.frameSize * 0.5f;

            this.specialAnimationCounter = 0.0f;
            this.initializedSpecialAnimations = false;
            this.animationReversed = false;
            this.finishRollAttack = false;

            // defaultSpeed keeps the starting 150 so the roll can triple the speed and restore it
            // afterwards.
            this.defaultSpeed = this.speed;
            // -1 is only a starting value; the roll sets holdFrame to 2.9 before it ever reads it.
            this.holdFrame = -1;
            this.startTime = 0;

            this.damage = ATTACK_A_DAMAGE;

            this.hitLocation = new Rectangle();
            this.alreadyHitCaveman = new List<LorroLor.GameObjs.JurassicBar.Cavemen.Caveman>();
            this.portraitSource = new Rectangle(262, 40, 255, 179);

            // This overrides the ATTACK_A_DAMAGE set above, so damage stays 1 until an attack
            // state assigns its own value before hitting.
            this.damage = 1;
            this.painMultiplier = 0.25f;
        }

        /// <summary>
        /// The update function that determines the motions and actions of the ankylosaurus during each game loop.
        /// </summary>
        public override void Update()
        {
            // collisionbox offset from player
            this.collisionBox = new Rectangle(
                (int)(this.position.X + ((this.direction == FacingDirection.Right ? -this.collisionDimensions.X * 0.5f - 50: this.collisionDimensions.X * 0.5f - 160))),
                (int)(this.position.Y + ((this.animations.frameSize.Y - this.collisionDimensions.Y - 40) * 0.25f)),
                (int)this.collisionDimensions.X + 30,
                (int)this.collisionDimensions.Y);
            // The collision box was rebuilt just above. Facing right it starts
            // collisionDimensions.X / 2 + 50 left of position, and facing left at
            // collisionDimensions.X / 2 - 160 from it. With a width of 100 that is X - 100 or X -
            // 110, and the box is 30 wider than collisionDimensions.
            base.Update();

            if (this.state == PlayerState.hurt)
            {
                // canPlaySound gates one sound per pass through a state; each branch clears it
                // right after playing.
                if (this.canPlaySound)
                {
                    Globals.audio.PlaySound("DPainAnkylosaurus");
                    this.canPlaySound = false;
                }

                this.animations.row = 2;
                if (!this.animationReversed)
                {
                    if (!this.initializedSpecialAnimations)
                    {
                        // The first tick in the state only resets the frame, and the rotation so a
                        // leftover roll tilt is cleared; advancing at 8 frames per second starts
                        // on the next tick.
                        this.animations.frame = 0;
                        this.rotation = 0;
                    }
                    else
                    {
                        this.animations.frame += 8 * Globals.time.elapsed;
                    }

                    this.initializedSpecialAnimations = true;
                    // After the forward wrap, the frame is set to 2.9 and a 0.25 second hold
                    // starts before the backward pass.
                    if (this.animations.wrapped)
                    {
                        this.animationReversed = true;
                        this.specialAnimationCounter = 0.25f;
                        this.animations.frame = 2.9f;
                    }
                }
                else
                {
                    if (this.specialAnimationCounter > 0)
                    {
                        this.specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        this.animations.frame -= 8 * Globals.time.elapsed;

                        if (this.animations.wrapped)
                        {
                            // When the backward pass wraps, every flag resets so the next hurt
                            // starts fresh, and control returns to idle.
                            this.animationReversed = false;
                            this.initializedSpecialAnimations = false;
                            this.specialAnimationCounter = 0;
                            this.animations.frame = 0;
                            this.state = PlayerState.idle;
                        }
                    }
                }
            }
            else if (this.state == PlayerState.attackA)
            {
                // basic attack
                if (this.canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackAnkylosaurus1");
                    this.canPlaySound = false;
                }
                // Damage is set again each tick because the constructor and attackB leave other
                // values in the shared field.
                this.damage = ATTACK_A_DAMAGE;

                this.animations.row = 4;
                if (!this.animationReversed)
                {
                    if (!this.initializedSpecialAnimations)
                    {
                        this.animations.frame = 0;
                    }
                    else
                    {
                        this.animations.frame += 8 * Globals.time.elapsed;
                    }

                    this.initializedSpecialAnimations = true;

                    // Check for animation complete
                    if (this.animations.frame > 2)
                    {
                        // Unlike hurt, the forward pass ends on frame > 2 rather than on a wrap,
                        // about a quarter second at 8 frames per second. The frame then drops to
                        // 1.9 and holds for 0.25 seconds.
                        this.animationReversed = true;
                        this.specialAnimationCounter = 0.25f;
                        this.animations.frame = 1.9f;
                    }
                }
                else
                {
                    // hit location
                    this.hitLocation = new Rectangle(
                        (int)(this.position.X + ((this.direction == FacingDirection.Right ? this.collisionDimensions.X * 0.2f + 50 : -this.collisionDimensions.X * 0.2f  - 150))),
                        (int)(this.position.Y + ((this.animations.frameSize.Y - this.collisionDimensions.Y - 300) * 0.25f)),
                        120,
                        (int)this.collisionDimensions.Y + 70);

                    // finds items in hit location
                    List<Caveman> foundCavemen = this.level.GetCavemenInBox(this.hitLocation);

                    // damages hit cavemen
                    foreach (Caveman caveman in foundCavemen)
                    {
                        // The hit box exists only in the backward half. alreadyHitCaveman keeps
                        // one attack from hurting the same caveman on every tick it stays inside.
                        // Facing right the 120 wide box starts 0.2 * collisionDimensions.X + 50
                        // ahead of position, facing left 0.2 * collisionDimensions.X + 150 behind
                        // it, and it is 70 taller than the collision box.
                        if (!this.alreadyHitCaveman.Contains(caveman))
                        {
                            this.alreadyHitCaveman.Add(caveman);

                            // scores and revenge count
                            bool killed = caveman.Hurt(this.damage);
                            // A kill scores (Difficulty + 1) * 5, plus 10 more at difficulty 3.
                            // Difficulty 0 gives 5 and difficulty 3 gives 20 + 10 = 30.
                            if (killed)
                            {
                                ++this.revengeCount;
                                score += (DifficultyScreen.Difficulty + 1) * 5;
                                if (DifficultyScreen.Difficulty == 3)
                                {
                                    score += 10;
                                }
                            }

                            // Impulse X is the player's speed clamped to 1..3 and signed by
                            // facing, Y is random from 0.2 to 1.2, and Z is +1 or -1; all are
                            // scaled by 10. A still player facing right with a smaller Y than the
                            // caveman gives about (10, 2..12, -10).
                            int upwards = 1;
                            float random = (float)Globals.random.NextDouble() + 0.2f;
                            float clampedPlayerSpeed = MathHelper.Clamp(this.velocity.Length(), 1, 3);

                            // if its lower than caveman
                            if (this.position.Y < caveman.position.Y)
                            {
                                upwards = -1;
                            }

                            // applies mass and velocity
                            if (this.direction == FacingDirection.Right)
                            {
                                caveman.applyImpulse(new Vector3(clampedPlayerSpeed, random, (float)upwards) * 10);
                            }
                            else
                            {
                                caveman.applyImpulse(new Vector3(-clampedPlayerSpeed, random, upwards) * 10);
                            }
                        }
                    }

                    // Check end of animation
                    if (this.specialAnimationCounter > 0)
                    {
                        this.specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        this.animations.frame -= 8 * Globals.time.elapsed;

                        if (this.animations.wrapped)
                        {
                            this.animationReversed = false;
                            this.initializedSpecialAnimations = false;
                            this.specialAnimationCounter = 0;
                            this.animations.frame = 0;
                            this.state = PlayerState.idle;
                            // A new list clears the hit record, so the next basic attack can hit
                            // the same cavemen again.
                            this.alreadyHitCaveman = new List<LorroLor.GameObjs.JurassicBar.Cavemen.Caveman>();
                        }
                    }
                }
            }
            else if (this.state == PlayerState.attackB)
            {
                // rolling attack
                if (this.canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackAnkylosaurus2");
                    this.canPlaySound = false;
                }

                // The roll runs at three times defaultSpeed, 450 with the constructor's 150.
                this.damage = ATTACK_B_DAMAGE;
                this.animations.row = 5;
                this.speed = this.defaultSpeed * 3;

                if (!this.rollingAttack)
                {
                    // startTime is refreshed every tick until rollingAttack turns on. That way the
                    // one second limit counts from the start of the roll itself, not from entering
                    // attackB.
                    this.startTime = Globals.time.time;
                }

                if (!this.animationReversed)
                {
                    // Check start or mid animation
                    if (!this.initializedSpecialAnimations)
                    {
                        this.animations.frame = 0;
                    }
                    else if (this.rollingAttack)
                    {
                        // Once rolling, the frame is pinned to holdFrame each tick instead of
                        // advancing.
                        this.animations.frame = this.holdFrame;
                    }
                    else
                    {
                        // The wind-up plays at 16 frames per second, twice the rate of the other
                        // sequences.
                        this.animations.frame += 16 * Globals.time.elapsed;
                    }

                    this.initializedSpecialAnimations = true;

                    if (this.finishRollAttack)
                    {
                        this.velocity = Vector2.Zero;
                        this.speed = this.defaultSpeed;
                        this.rollingAttack = false;
                    }
                    else
                    {
                        // Facing left sets a positive X velocity and facing right a negative one.
                        // At speed 450 the roll covers 0.75 * 450 = 337.5 pixels per second.
                        if (this.direction == FacingDirection.Left)
                        {
                            this.velocity.X = 0.75f;
                        }
                        else if (this.direction == FacingDirection.Right)
                        {
                            this.velocity.X = -0.75f;
                        }
                    }

                    // Check start animation, starting roll attack
                    if (this.animations.wrapped || this.rollingAttack)
                    {
                        // The wind-up's first wrap starts the roll; after that, rollingAttack
                        // alone keeps this block running.
                        this.holdFrame = 2.9f;
                        this.rollingAttack = true;

                        // position of rotation
                        this.position += this.speed * this.velocity * Globals.time.elapsed;
                        // Rotation turns 12 units per second, in the opposite direction for each
                        // facing, and is zeroed when the roll ends.
                        if (this.direction == FacingDirection.Left)
                        {
                            this.rotation += ROTATION_SPEED * Globals.time.elapsed;
                        }
                        else if (this.direction == FacingDirection.Right)
                        {
                            this.rotation -= ROTATION_SPEED * Globals.time.elapsed;
                        }
                        
                        // end rolling attack if go animation goes past seconds
                        if (Math.Abs(Globals.time.time - this.startTime) >= MAX_ROLL_TIME)
                        {
                            // Ending the roll hands over to the reversed branch after the usual
                            // 0.25 second hold.
                            this.finishRollAttack = true;
                            this.animationReversed = true;
                            this.rotation = 0;
                            this.specialAnimationCounter = 0.25f;
                        }

                        // hit location
                        this.hitLocation = new Rectangle(
                            (int)(this.position.X + ((this.direction == FacingDirection.Right ? -this.collisionDimensions.X * 0.5f + 40 : this.collisionDimensions.X * 0.5f - 150))),
                            (int)(this.position.Y + ((this.animations.frameSize.Y - this.collisionDimensions.Y - 40) * 0.25f)),
                            120,
                            (int)this.collisionDimensions.Y);

                        // gets cavemen
                        List<Caveman> foundCavemen = this.level.GetCavemenInBox(this.hitLocation);

                        // hits all hit cavemen
                        foreach (Caveman caveman in foundCavemen)
                        {
                            // Roll hits use their own box, 120 wide and as tall as the collision
                            // box, with the same once-per-attack list as the basic attack.
                            if (!this.alreadyHitCaveman.Contains(caveman))
                            {
                                this.alreadyHitCaveman.Add(caveman);

                                // caveman kiled handling and scoring
                                bool killed = caveman.Hurt(this.damage);
                                if (killed)
                                {
                                    ++this.revengeCount;
                                    score += (DifficultyScreen.Difficulty + 1) * 5;
                                    if (DifficultyScreen.Difficulty == 3)
                                    {
                                        score += 10;
                                    }
                                }

                                // impulse handling
                                int rand = Globals.random.Next(-1, 1) - (int)1;
                                // rand is Next(-1, 1), which yields -1 or 0, minus 1, so the Z
                                // impulse is -2 or -1 before scaling. Y is random from 1.3 to 2.3,
                                // stronger than the basic attack's.
                                float random = (float)Globals.random.NextDouble() + 1.3f;
                                float clampedPlayerSpeed = MathHelper.Clamp(this.velocity.Length(), 1, 3);
                                // The X push follows the roll's travel: negative when facing
                                // right, positive when facing left.
                                if (this.direction == FacingDirection.Right)
                                {
                                    caveman.applyImpulse(new Vector3(-clampedPlayerSpeed, random, rand) * 10);
                                }
                                else
                                {
                                    caveman.applyImpulse(new Vector3(clampedPlayerSpeed, random, rand) * 10);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // end animation
                    if (this.specialAnimationCounter > 0)
                    {
                        this.specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        this.animations.frame -= 8 * Globals.time.elapsed;

                        // variable stuff
                        if (this.animations.wrapped)
                        {
                            this.animationReversed = false;
                            this.initializedSpecialAnimations = false;
                            this.specialAnimationCounter = 0;
                            this.animations.frame = 0;
                            // This is the only place in Update where finishRollAttack is cleared;
                            // speed also returns to defaultSpeed here.
                            this.speed = this.defaultSpeed;
                            this.state = PlayerState.idle;
                            this.finishRollAttack = false;
                            this.rollingAttack = false;
                            this.alreadyHitCaveman = new List<LorroLor.GameObjs.JurassicBar.Cavemen.Caveman>();
                        }
                    }
                }
            }
            else if (this.state == PlayerState.dead)
            {
                // death handling
                if (this.canPlaySound)
                {
                    Globals.audio.PlaySound("DDeathAnkylosaurus");
                    this.canPlaySound = false;
                }

                // Death has no backward pass and no return to idle; the frame advances at 3 frames
                // per second.
                this.animations.row = 3;
                if (!this.initializedSpecialAnimations)
                {
                    this.animations.frame = 0;
                    this.rotation = 0;
                }
                else
                {
                    this.animations.frame += 3 * Globals.time.elapsed;
                }

                this.initializedSpecialAnimations = true;

                // Check for animation event
                if (this.animations.wrapped)
                {
                    // Each wrap sets the frame back to 3 instead of letting the row restart.
                    this.animations.frame = 3;
                }
            }
        }

        /// <summary>
        /// Draws the ankylosaurus.
        /// </summary>
        /// <param name="camera">The camera.</param>
        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }
    }
}
