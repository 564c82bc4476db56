/*
 * Drives the T-rex player: the constructor loads its paired head and body sprite sheets and sets
 * its stats, and Update runs the base player logic before a per-state animation machine. The hurt
 * and dead states play row 2 and only the hurt state returns to idle. Attack A lunges, then on the
 * way back damages and knocks away each caveman in a box ahead. Attack B bites, eats the nearest
 * caveman in range for score and health, then chews for 1.5 seconds. The flags
 * initializedSpecialAnimations, animationReversed, chewing and specialAnimationCounter carry each
 * state's progress across frames and are reset whenever a state hands back to idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar.Players
{
    public class Trex : Player
    {
        #region Declarations

        /// <summary>
        /// Attack A sets damage to 1.6. Attack B's constant sets damage to 10 and also scales the
        /// knockback impulse of attack A's hits.
        /// </summary>
        private const float ATTACK_A_DAMAGE = 1.6f;
        private const float ATTACK_B_DAMAGE = 10f;
        /// <summary>
        /// True from the moment attack B's bite lands until the chew ends or is abandoned.
        /// </summary>
        private bool chewing;

        /// <summary>
        /// The caveman chosen by the bite; it is kept until chewing finishes, then cleared.
        /// </summary>
        private Caveman food;
            #endregion

        #region Intitialization

        public Trex(PlayerIndex index, Level level)
            : base(index, level)
        {
            // Both sheets are 5 by 5 and get identical row limits, so the body frames stay in step
            // with the head frames.
            animations.AddSpriteSheet("PlayerAnimations", Globals.content.Load<Texture2D>(@"Images\Dinosaurs\TRex"), 5, 5);
            body.AddSpriteSheet("PlayerBodyAnimations", Globals.content.Load<Texture2D>(@"Images\Dinosaurs\TRexBody"), 5, 5);

            // Frames per row: rows 0 and 3 have 3, rows 1 and 2 have 4, and row 4 has 5. Row 2
            // serves hurt and dead, row 3 attack A and row 4 attack B.
            animations.SetRowLimit(0, 3);
            animations.SetRowLimit(1, 4);
            animations.SetRowLimit(2, 4);
            animations.SetRowLimit(3, 3);
            animations.SetRowLimit(4, 5);

            body.SetRowLimit(0, 3);
            body.SetRowLimit(1, 4);
            body.SetRowLimit(2, 4);
            body.SetRowLimit(3, 3);
            body.SetRowLimit(4, 5);

            // The collision box is half a frame wide and 50 tall, and the origin is the frame
            // centre.
            collisionDimensions = new Vector2(animations.frameSize.X * 0.5f, 50);
            origin = animations.frameSize 
                * 0.5f;
            specialAnimationCounter = 0;
            initializedSpecialAnimations = false;
            animationReversed = false;
            chewing = false;
            hitLocation = new Rectangle();
            food = null;

            // players values
            damage = 1.5f;
            painMultiplier = 0.45f;
            speed = 200;

            // portrait
            alreadyHitCaveman = new List<Caveman>();
            portraitSource = new Rectangle(33, 33, 200, 200);

        }
        #endregion

        public override void Update()
        {
            // Rebuilt before the base update. X is centred on position, and Y is offset by a
            // quarter of (frame height − 50 − 50); for a 200-pixel frame that is 25. The width
            // gets 10 extra pixels.
            collisionBox = new Rectangle((int)(position.X - collisionDimensions.X * 0.5f), (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 50) * 0.25f), (int)(collisionDimensions.X) + 10, (int)collisionDimensions.Y);

            base.Update();
            if (state == PlayerState.hurt) // Player is hurt
            {
                // Clearing canPlaySound right after playing stops the sound from restarting on
                // every frame spent in this state.
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DPainTRex");
                    canPlaySound = false;
                }
                animations.row = 2;
                // The first frame in the state resets the animation, and later frames advance at 3
                // frames per second. At 60 updates a second, frame passes 2 after about 41 updates
                // (about 0.67 s).
                if (!initializedSpecialAnimations)
                {
                    animations.frame = 0;
                }
                else
                {
                    animations.frame += 3f * Globals.time.elapsed;
                }
                initializedSpecialAnimations = true;

                if (animations.frame > 2)
                {
                    animations.frame = 0;
                    initializedSpecialAnimations = false;
                    state = PlayerState.idle;
                    // Only the hurt path resumes input here, when the player goes back to idle.
                    Globals.controls.ResumeInput(index);
                }
            }
            else if (state == PlayerState.attackA)
            {
                animations.row = 3;
                // Damage is overwritten on each attack frame, so the constructor's 1.5 does not
                // survive past the first attack.
                damage = ATTACK_A_DAMAGE;
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackTRex1");
                    canPlaySound = false;
                }
                // In the forward phase the animation runs at 8 frames per second. Once the frame
                // passes 2, the T-rex moves at frame/3 of speed; frame 2.4 gives 0.8 × 200 = 160
                // pixels per second.
                if (!animationReversed)
                {
                    if (!initializedSpecialAnimations)
                    {
                        animations.frame = 0;
                    }
                    else
                    {
                        animations.frame += 8 * Globals.time.elapsed;
                    }
                    initializedSpecialAnimations = true;
                    if (animations.frame > 2)
                    {
                        // The X sign is negative when facing Right, which matches the hit box
                        // below being placed on the negative-X side in that case.
                        velocity.X = (direction == FacingDirection.Right ? -1 : 1) * (animations.frame / 3);
                        position += speed * velocity * Globals.time.elapsed;
                    }
                    // When the row wraps, the state switches to the return phase. It holds the
                    // last frame (2.9) for a 0.25 s pause.
                    if (animations.wrapped)
                    {
                        animationReversed = true;
                        specialAnimationCounter = 0.25f;
                        animations.frame = 2.9f;
                    }
                }
                else
                {
                    // The strike box is 80 wide, on the same side as the movement, starting 10
                    // pixels above the collision box and 20 pixels taller.
                    hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f - 70 : (collisionDimensions.X * 0.5f - 30))), (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 50) * 0.25f) - 10, 80, (int)collisionDimensions.Y + 20);
                    List<Caveman> hitEm = level.GetCavemenInBox(hitLocation);

                    // alreadyHitCaveman limits each caveman to one hit per attack, even though the
                    // box is tested every frame of the return phase.
                    foreach (var caveman in hitEm)
                        if (!alreadyHitCaveman.Contains(caveman))
                        {
                            alreadyHitCaveman.Add(caveman);
                            bool killed = caveman.Hurt(damage);

                            // A kill scores (Difficulty + 1) × 5, plus 20 at difficulty 3.
                            // Difficulty 0 gives 5 and difficulty 3 gives 40.
                            if (killed)
                            { revengeCount++;
                            score += (DifficultyScreen.Difficulty + 1) * 5;
                            if(DifficultyScreen.Difficulty == 3)
                                score += 20;
                            }

                            int dir = 1;
                            // The upward component is random in [0.2, 1.2). The horizontal one is
                            // the player's speed clamped to [2, 4].
                            float yVelocity = (float)Globals.random.NextDouble() + 0.2f;
                            float xVelocity = MathHelper.Clamp(velocity.Length(), 2, 4);

                            // The third impulse component is −1 when the caveman is lower on
                            // screen (larger Y) than the T-rex, and +1 otherwise.
                            if (position.Y < caveman.position.Y)
                                dir = -1;

                            if (direction == FacingDirection.Right)
                            {
                                // Example: xVelocity 2, yVelocity 0.7 and dir 1, facing Right,
                                // give an impulse of (−20, 7, 10).
                                caveman.applyImpulse(new Vector3(-xVelocity, yVelocity, dir) * ATTACK_B_DAMAGE);
                            }
                            else
                            {
                                caveman.applyImpulse(new Vector3(xVelocity, yVelocity, dir) * ATTACK_B_DAMAGE);
                            }
                        }

                    // Movement continues during the return, slowing as the frame counts down.
                    velocity.X = (direction == FacingDirection.Right ? -1 : 1) * (animations.frame / 3);
                    position += speed * velocity * Globals.time.elapsed;

                    // The pause counts down first. After it, the frame rewinds at 8 per second
                    // until the sheet reports a wrap, and then the whole attack state is cleared.
                    if (specialAnimationCounter > 0)
                    {
                        specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        animations.frame -= 8 * Globals.time.elapsed;
                        if (animations.wrapped)
                        {
                            animationReversed = false;
                            initializedSpecialAnimations = false;
                            specialAnimationCounter = 0;
                            animations.frame = 0;
                            state = PlayerState.idle;
                            // A fresh list lets the same cavemen be hit again by the next attack.
                            alreadyHitCaveman = new List<Caveman>();
                        }
                    }
                }
            }
            else if (state == PlayerState.attackB)
            {
                animations.row = 4;
                damage = ATTACK_B_DAMAGE;
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackTRex2");
                    canPlaySound = false;
                }
                // Bite phase: the frame advances at 8 per second. When it passes 3, chewing starts
                // with a 1.5 s counter and the bite box is checked once.
                if (!chewing)
                {
                    if (!initializedSpecialAnimations)
                    {
                        animations.frame = 0;
                        animations.frame = 0;
                    }
                    else
                    {
                        animations.frame += 8 * Globals.time.elapsed;
                    }
                    initializedSpecialAnimations = true;
                    if (animations.frame > 3)
                    {
                        animationReversed = false;
                        initializedSpecialAnimations = false;
                        specialAnimationCounter = 1.5f;
                        chewing = true;
                        animations.frame = 2.9f;

                        // Same box as attack A's strike, but without the upward shift and extra
                        // height.
                        hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f - 70 : (collisionDimensions.X * 0.5f - 30))), (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 50) * 0.25f), 80, (int)collisionDimensions.Y);
                        List<Caveman> foodList = level.GetCavemenInBox(hitLocation);
                        if (foodList.Count > 0)
                        {
                            // Each caveman that is closer to the centre of the bite box than the
                            // current pick replaces it, so food ends as the nearest one in the
                            // box. Only the one eaten scores.
                            foreach (var caveman in foodList)
                                if (food == null || Vector2.Distance(caveman.position, new Vector2(hitLocation.Center.X, hitLocation.Center.Y)) < Vector2.Distance(food.position, new Vector2(hitLocation.Center.X, hitLocation.Center.Y)))
                                {
                                    food = caveman;
                                }

                            // Eating marks the caveman, scores like a kill, destroys it and sets
                            // Health to 0.075, not adding to it.
                            if (food != null)
                            {
                                food.eaten = true;
                                revengeCount++;
                                score += (DifficultyScreen.Difficulty + 1) * 5;
                                if(DifficultyScreen.Difficulty == 3)
                                    score += 20;
                                food.Destroy();
                                Health = 0.075f;
                            }
                        }
                        else
                        {
                            // When the bite finds nobody, food stays null, so the next update
                            // takes the chewing branch with no food and returns straight to idle.
                            specialPowerUpTimer = specialPowerUpWait;
                        }
                    }
                }
                else
                {
                    if (food != null)
                    {
                        // For 1.5 s the chew advances at 5 frames per second. Each wrap restarts
                        // it at frame 3, looping the last frames of row 4.
                        if (specialAnimationCounter > 0)
                        {
                            specialAnimationCounter -= Globals.time.elapsed;
                            animations.frame += 5 * Globals.time.elapsed;
                            if (animations.wrapped)
                            {
                                animations.frame = 3f;
                            }
                        }
                        else
                        {
                            animationReversed = false;
                            initializedSpecialAnimations = false;
                            chewing = false;
                            specialAnimationCounter = 0;
                            animations.frame = 0;
                            state = PlayerState.idle;
                            animations.row = 0;
                            food.Destroy();
                            food = null;
                        }
                    }
                    else
                    {
                        // The empty-bite path resets the same flags as a finished chew, so the
                        // next attack B starts from frame 0.
                        animationReversed = false;
                        initializedSpecialAnimations = false;
                        chewing = false;
                        specialAnimationCounter = 0;
                        animations.frame = 0;
                        animations.row = 0;
                        state = PlayerState.idle;
                    }
                }
            }
            else if (state == PlayerState.dead)
            {
                // Dead reuses row 2 at 5 frames per second and loops from frame 3 on each wrap.
                // Nothing here leaves the dead state.
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DDeathTRex");
                    canPlaySound = false;
                }
                animations.row = 2;
                if (!initializedSpecialAnimations)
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
                    animations.frame = 3f;
                }
            }
        }

        /// <summary>
        /// Drawing is left entirely to the base player.
        /// </summary>
        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }
    }
}
