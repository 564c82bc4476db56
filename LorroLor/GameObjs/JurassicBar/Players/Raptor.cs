/*
 * Defines the raptor as a playable fighter. The constructor sets its stats, animation row limits,
 * sprite sheets and collision size. Each Update rebuilds its collision box, lets the base player
 * class run, then plays the current state's animation. Attack A is a short tilting lunge with a
 * narrow hit box in front. Attack B is a spinning leap with separate hit boxes for rising and
 * landing. A shared list of cavemen already hit keeps each one from being hurt twice in one
 * attack, and every kill raises revenge count and score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar.Players
{
    public class Raptor : Player
    {
        #region Fields
        /// <summary>
        /// Copied into damage while the matching attack runs; attack A hits harder but through a
        /// single narrow box.
        /// </summary>
        private const float ATTACK_A_DAMAGE = 1.6f;
        private const float ATTACK_B_DAMAGE = 1.15f;
        private float rotationSpeed;
        private Vector2 inertia;
        #endregion

        #region Properties
        public float RotationSpeed { get { return rotationSpeed; } }
        #endregion

        #region Constructor
        public Raptor(PlayerIndex index, Level level)
            : base(index, level)
        {
            health = 1.0f;
            damage = 0.15f;
            painMultiplier = 1.0f;
            attackSpeed = 1.1f;
            speed = 400;
            animationReversed = false;
            // Radians added to rotation on each update of attack B. Over the roughly thirty
            // updates of the leap this totals about 6.3, close to one full turn.
            rotationSpeed = 0.21f;

            animations.SetRowLimit(0, 3);
            animations.SetRowLimit(1, 4);
            animations.SetRowLimit(2, 2);
			animations.SetRowLimit(3, 2);
			animations.SetRowLimit(4, 3);
			animations.SetRowLimit(5, 2);
			
            alreadyHitCaveman = new List<Caveman>();

            animations.AddSpriteSheet("PlayerAnimations", Globals.content.Load<Texture2D>("Images\\Dinosaurs\\Raptor"), 6, 4);
            body.AddSpriteSheet("PlayerBodyAnimations", Globals.content.Load<Texture2D>("Images\\Dinosaurs\\RaptorBody"), 6, 4);
            // Collision width is 70% of a frame's width. The origin sits at the frame centre, so
            // rotation pivots about the middle of the sprite.
            collisionDimensions = new Vector2(animations.frameSize.X * 0.7f, 50);
            origin = animations.frameSize * 0.5f;

            alreadyHitCaveman = new List<Caveman>();

            portraitSource = new Rectangle(531, 56, 231, 160);
        }
        #endregion

        #region Update
        public override void Update()
        {
            // Built from the position before base.Update runs, so it reflects where the raptor
            // stood at the start of this update. Width is fixed at 100, and only the x offset
            // depends on facing.
            collisionBox = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.2f - 0 : collisionDimensions.X * 0.2f - 80)),
                (int)(position.Y + ((animations.frameSize.Y - collisionDimensions.Y - 40) * 0.25f)),
                100,
                (int)collisionDimensions.Y);

            base.Update();

            //Handle animations

            if (this.state == PlayerState.hurt)
            {
                // canPlaySound is cleared after playing so the state's sound plays once; nothing
                // in this class sets it back to true.
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DPainRaptor");
                    canPlaySound = false;
                }

                animations.row = 2;
                // The first hurt update only resets the pose. Later updates advance at 5 frames
                // per second, so the flinch ends after about 0.2 s, when frame passes 1 and the
                // raptor returns to idle.
                if (!initializedSpecialAnimations)
                {
                    animations.frame = 0;
                    height = 0;
                    rotation = 0;
                }
                else
                {
                    animations.frame += 5.0f * Globals.time.elapsed;
                }
                initializedSpecialAnimations = true;
                if (animations.frame > 1)
                {
                    animations.frame = 0;
                    initializedSpecialAnimations = false;
                    state = PlayerState.idle;
                    return;
                }
            }
            else if (this.state == PlayerState.attackA)
            {
                damage = ATTACK_A_DAMAGE;
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackRaptor1");
                    canPlaySound = false;
                }

                animations.row = 4;
                // The lunge moves the raptor by inertia scaled by speed. On the first attack
                // update inertia is still zero from the last reset, so motion begins on the next
                // update.
                position += inertia * speed * Globals.time.elapsed;

                if (!animationReversed)
                {
                    if (!initializedSpecialAnimations)
                    {
                        animations.frame = 0;
                        initializedSpecialAnimations = true;
                        // Velocity is captured once, at the start, so steering mid-attack does not
                        // change the lunge. For example, velocity (1, 0) with speed 400 moves 500
                        // pixels per second.
                        inertia = velocity * 1.25f;
                    }
                    else
                    {
                        animations.frame += 16 * Globals.time.elapsed;
                    }

                    // Height and tilt change once per update rather than per second, so their peak
                    // depends on how many updates the forward pass takes. The reverse pass undoes
                    // them one step at a time.
                    height += 1;
                    if (direction == FacingDirection.Right)
                    {
                        rotation += 0.01f;
                    }
                    else
                    {
                        rotation -= 0.01f;
                    }
                    // After the forward pass wraps, specialAnimationCounter serves as a hold timer
                    // of thumbstickThreshold seconds before the reverse pass starts.
                    if (animations.wrapped)
                    {
                        animationReversed = true;
                        specialAnimationCounter = thumbstickThreshold;
                        animations.frame = 2.9f; // this will prevent the raptor from fliping back to the beginning of the animation
                    }
                }
                else
                {
                    if (specialAnimationCounter > 0)
                    {
                        specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        animations.frame -= 16 * Globals.time.elapsed;
                        height -= 1;
                        if (direction == FacingDirection.Right)
                        {
                            rotation -= 0.01f;
                        }
                        else
                        {
                            rotation += 0.01f;
                        }
                        // The reverse wrap ends the attack: pose, lunge and hit list are all
                        // reset, letting the same cavemen be hit by the next attack, and the
                        // ended attack deals no more damage this frame.
                        if (animations.wrapped)
                        {
                            animationReversed = false;
                            initializedSpecialAnimations = false;
                            specialAnimationCounter = 0;
                            animations.frame = 0;
                            inertia = Vector2.Zero;
                            state = PlayerState.idle;
                            height = 0;
                            rotation = 0;
                            alreadyHitCaveman = new List<Caveman>();
                            return;
                        }
                    }
                }

                //Attack and apply forces to hit caveman
                hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f + 30 : collisionDimensions.X * 0.5f - 50)),
                    (int)(position.Y + ((animations.frameSize.Y - collisionDimensions.Y - 40) * 0.25f)),
                    20,
                    (int)collisionDimensions.Y);

                // This hit box is checked on every attack A update, forward, hold and reverse, so
                // a caveman who steps into it late is still hit once.
                List<Caveman> cavemenInBoxA = level.GetCavemenInBox(hitLocation);

                foreach (Caveman caveman in cavemenInBoxA)
                {
                    if (!alreadyHitCaveman.Contains(caveman))
                    {
                        alreadyHitCaveman.Add(caveman);
                        bool died = caveman.Hurt(damage);
                        if (died)
                        {
                            revengeCount++;
                            // Kill score is (Difficulty + 1) × 5, plus 20 on difficulty 3:
                            // difficulty 0 gives 5, difficulty 3 gives 40.
                            score += (DifficultyScreen.Difficulty + 1) * 5;
                            if (DifficultyScreen.Difficulty == 3)
                            {
                                score += 20;
                            }
                        }

                        // The impulse is (-10, 10 × velocity.Y, 5) when facing right and (10, 10 ×
                        // velocity.Y, 5) when facing left. It is applied whether or not the hit
                        // killed the caveman.
                        if (direction == FacingDirection.Right)
                        {
                            caveman.applyImpulse(new Vector3(-2, velocity.Y * 2, 1) * 5);
                        }
                        else
                        {
                            caveman.applyImpulse(new Vector3(2, velocity.Y * 2, 1) * 5);
                        }
                    }
                }
            }

            else if (this.state == PlayerState.attackB)
            {
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackRaptor2");
                    canPlaySound = false;
                }

                // Frame is forced to 1 on every update except the first, where the initialising
                // branch sets it back to 0.
                animations.frame = 1;
                damage = ATTACK_B_DAMAGE;
                position += inertia * speed * Globals.time.elapsed;
                animations.row = 5;

                if (!animationReversed)
                {
                    if (initializedSpecialAnimations)
                    {
                        if (direction == FacingDirection.Right)
                        {
                            rotation += rotationSpeed;
                        }
                        else
                        {
                            rotation -= rotationSpeed;
                        }
                        // The counter grows by 0.2 per update, not per second. It passes 3 after
                        // about fifteen updates, ending the rise with height near 15 × 15 = 225.
                        // It passes 6 about fifteen updates later, by which time the fall has
                        // brought height back near 0.
                        specialAnimationCounter += 0.2f;
                        height += 15;
                    }
                    else
                    {
                        specialAnimationCounter = 0;
                        animations.frame = 0;
                        // Half the velocity at the start becomes the leap's drift for the whole
                        // attack.
                        inertia = velocity / 2;
                        height = 0;
                        initializedSpecialAnimations = true;
                    }

                    if (specialAnimationCounter > 3)
                    {
                        animationReversed = true;
                    }

                    //Attack and apply forces to hit caveman
                    hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f + 40 : collisionDimensions.X * 0.5f - 100)),
                        (int)(position.Y + ((animations.frameSize.Y - collisionDimensions.Y - 40) * 0.25f)),
                        50,
                        (int)collisionDimensions.Y);

                    List<Caveman> cavemenInBoxB = level.GetCavemenInBox(hitLocation);

                    foreach (Caveman caveman in cavemenInBoxB)
                    {
                        if (!alreadyHitCaveman.Contains(caveman))
                        {
                            alreadyHitCaveman.Add(caveman);
                            bool died = caveman.Hurt(damage);

                            caveman.applyImpulse(new Vector3(velocity.X, 22, 0));

                            if (died)
                            {
                                revengeCount++;
                                score += (DifficultyScreen.Difficulty + 1) * 5;
                                if (DifficultyScreen.Difficulty == 3)
                                {
                                    score += 20;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Rotation keeps turning the same way while falling, which completes the spin
                    // instead of unwinding it.
                    if (direction == FacingDirection.Right)
                    {
                        rotation += rotationSpeed;
                    }
                    else
                    {
                        rotation -= rotationSpeed;
                    }
                    specialAnimationCounter += 0.2f;
                    height -= 15;

                    if (specialAnimationCounter > 6)
                    {
                        initializedSpecialAnimations = false;
                        specialAnimationCounter = 0;
                        animationReversed = false;
                        animations.frame = 0;
                        rotation = 0;
                        height = 0;
                        inertia = Vector2.Zero;
                        // Pose, drift, origin and hit list are all reset on exit, so the next
                        // attack B starts from its initialising branch.
                        origin.Y = animations.frameSize.Y / 2.0f;
                        state = PlayerState.idle;
                        alreadyHitCaveman = new List<Caveman>();
                        return;
                    }

                    //Attack and apply forces to hit caveman
                    hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f + 150 : collisionDimensions.X * 0.5f - 180)),
                        (int)(position.Y + ((animations.frameSize.Y - collisionDimensions.Y - 40) * 0.25f)),
                        50,
                        (int)collisionDimensions.Y);

                    List<Caveman> cavemenInBoxC = level.GetCavemenInBox(hitLocation);
                    // Like the other hit boxes, the landing hurts each caveman once per attack.
                    foreach (Caveman caveman in cavemenInBoxC)
                    {
                        if (!alreadyHitCaveman.Contains(caveman))
                        {
                            alreadyHitCaveman.Add(caveman);
                            bool died = caveman.Hurt(damage);
                            if (died)
                            {
                                revengeCount++;
                                score += (DifficultyScreen.Difficulty + 1) * 5;
                                if (DifficultyScreen.Difficulty == 3)
                                {
                                    score += 20;
                                }
                            }
                        }
                    }
                }
            }
            else if (state == PlayerState.dead)
            {
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DDeathRaptor");
                    canPlaySound = false;
                }
                // The death animation advances at 5 frames per second and is pinned at frame 3
                // after wrapping, so the final pose stays. This branch never leaves the dead
                // state.
                animations.row = 3;
                if (!initializedSpecialAnimations)
                {
                    animations.frame = 0;
                    height = 0;
                    rotation = 0;
                }
                else
                {
                    animations.frame += 5.0f * Globals.time.elapsed;
                }
                initializedSpecialAnimations = true;
                if (animations.wrapped)
                {
                    animations.frame = 3;
                }
            }
        }
        #endregion

        #region Draw
        public override void Draw(Camera camera)
        {
            // Drawing is left entirely to the base player.
            base.Draw(camera);
        }
        #endregion
    }
}
