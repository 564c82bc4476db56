/*
 * Drives the brachiosaurus fighter on top of the shared Player logic. Each Update rebuilds the
 * collision box, lets the base class run, then advances the active state (hurt, attackA, the tail
 * swirl attackB, or dead) by stepping animation rows and frames with elapsed time. The flags
 * initializedSpecialAnimations, animationReversed and specialAnimationCounter are shared by these
 * states, and each state that ends in idle puts them back to their resting values. Attacks hurt
 * cavemen returned by level.GetCavemenInBox and record them in alreadyHitCaveman so each is struck
 * once per attack. They also award score for kills and knock the cavemen back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar.Players
{
    public class Brachio:Player
    {
        /// <summary>
        /// Update writes these into the inherited damage field on every frame of attackA and
        /// attackB, replacing the 1.0 set in the constructor.
        /// </summary>
        private const float ATTACK_A_DAMAGE = 1.8f;
        private const float ATTACK_B_DAMAGE = 0.65f;

        /// <summary>
        /// Sets the direction of the looping frames in the closing phase of attackB, as traced in
        /// the dizzy branch below.
        /// </summary>
        private bool dizzy;
        private bool stunWave;

	    public Brachio(PlayerIndex index, Level level) : base(index, level)
	    {
            // Both sheets take the same layout arguments and identical row limits, so body frames
            // use the same rows and frame indices. Row 0 is limited to 3 and rows 1 to 4 to 4, and
            // the states below use rows 2, 3 and 4.
            animations.AddSpriteSheet("PlayerAnimations", 
                Globals.content.Load<Texture2D>("Images\\Dinosaurs\\Brachiosaurus"), 5, 4);

            body.AddSpriteSheet("PlayerAnimations",
                Globals.content.Load<Texture2D>("Images\\Dinosaurs\\BrachiosaurusBody"), 5, 4);

            animations.SetRowLimit(0, 3);
            animations.SetRowLimit(1, 4);
            animations.SetRowLimit(2, 4);
            animations.SetRowLimit(3, 4);
            animations.SetRowLimit(4, 4);

            body.SetRowLimit(0, 3);
            body.SetRowLimit(1, 4);
            body.SetRowLimit(2, 4);
            body.SetRowLimit(3, 4);
            body.SetRowLimit(4, 4);

            // The footprint is half a frame wide and 50 tall. Update turns it into a box 20 px
            // taller, and both attack hit boxes are sized from it.
            collisionDimensions = new Vector2(animations.frameSize.X * 0.5f, 50);

            origin.X = animations.frameSize.X * 0.5f + 80;
            origin.Y = animations.frameSize.Y * 0.5f + 40; 

            specialAnimationCounter = 0;
            initializedSpecialAnimations = false;
            animationReversed = false;
            stunWave = false;
            hitLocation = new Rectangle();

            animations.flipLine = 0.7f;

            body.flipLine = 0.7f;

            portraitSource = new Rectangle(790, 28, 203, 195);

            //variables
            damage = 1.0f;
            painMultiplier = 0.45f;
            speed = 200;
            // The list starts empty and is replaced by a new one whenever an attack ends.
            alreadyHitCaveman = new List<Caveman>();
        }

        public override void Update()
        {
            // The box is built from position as it stands before base.Update and is centred on
            // position.X. With the 50-tall footprint its top sits (frame height - 100) / 4 below
            // position.Y and it is 70 tall.
            collisionBox = new Rectangle((int)(position.X - collisionDimensions.X * 0.5f), (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 50) * 0.25f), (int)collisionDimensions.X, (int)collisionDimensions.Y + 20);

            base.Update();

            // Hurt plays row 2 at 3 frames per second. The first frame of the state only zeroes
            // the frame. Once the frame passes 2, about two-thirds of a second, the fighter
            // returns to idle and input for its index resumes.
            if (state == PlayerState.hurt)
            {
                // canPlaySound limits each state's sound to one play. It is cleared here and never
                // set again in this class.
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DPainBrachiosaurus");
                    canPlaySound = false;
                }

                animations.row = 2.0f;

                if (!initializedSpecialAnimations)
                {
                    animations.frame = 0f;
                }
                else
                {
                    animations.frame += 3 * Globals.time.elapsed;
                }
                initializedSpecialAnimations = true;

                if (animations.frame > 2.0f)
                {
                    animations.frame = 0f;
                    initializedSpecialAnimations = false;
                    state = PlayerState.idle;
                    Globals.controls.ResumeInput(index);
                }
            }

            else if (state == PlayerState.attackA)
            {
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackBrachiosaurus1");
                    canPlaySound = false;
                }

                animations.row = 3.0f;

                damage = ATTACK_A_DAMAGE;

                // attackA has two phases. First comes a forward pass at 8 frames per second until
                // the row wraps. Then a 0.25 s hold at frame 3.9 is followed by a backward pass at
                // the same speed. Hits are checked only in the second phase, including the hold.
                if (!animationReversed)
                {
                    if (!initializedSpecialAnimations)
                    {
                        animations.frame = 0f;
                    }
                    else
                    {
                        animations.frame += 8 * Globals.time.elapsed;
                    }
                    initializedSpecialAnimations = true;

                    if (animations.wrapped)
                    {
                        animationReversed = true;
                        specialAnimationCounter = .25f;
                        // 3.9 starts the backward pass on the row's last frame.
                        animations.frame = 3.9f;
                    }
                }

                else
                {
                    if (specialAnimationCounter > 0.0f)
                    {
                        specialAnimationCounter -= Globals.time.elapsed;
                    }
                    else
                    {
                        animations.frame -= 8 * Globals.time.elapsed;

                        // The end of the backward pass returns the fighter to idle. The hit list
                        // is cleared here, so the next swing can hit the same cavemen again, and
                        // the ended swing deals no more damage this frame.
                        if (animations.wrapped)
                        {
                            animationReversed = false;
                            initializedSpecialAnimations = false;
                            specialAnimationCounter = 0;
                            animations.frame = 0f;
                            alreadyHitCaveman = new List<Caveman>();
                            state = PlayerState.idle;
                            return;
                        }
                    }

                    // The hit box is 250 wide and collisionDimensions.Y + 120 tall, which is 170
                    // with the 50-tall footprint. Facing Right, it starts 180 px left of the
                    // collision box's left edge and ends 70 px past it. Otherwise it starts 50 px
                    // inside the right edge and reaches 200 px beyond it.
                    hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f - 180 : collisionDimensions.X * 0.5f - 50)),
                        (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 300) * 0.35f), 250, (int)collisionDimensions.Y + 120);

                    List<Caveman> possibleCavemen = level.GetCavemenInBox(hitLocation);
                    foreach (Caveman caveman in possibleCavemen)
                    {
                        // A caveman who stays inside the box on later frames is skipped, so each
                        // one is hurt once per swing.
                        if (!alreadyHitCaveman.Contains(caveman))
                        {
                            alreadyHitCaveman.Add(caveman);

                            bool dead = caveman.Hurt(damage);
                            // A kill adds (Difficulty + 1) * 5, plus 20 on difficulty 3. For
                            // example, difficulty 0 gives 5 and difficulty 3 gives 40.
                            if (dead)
                            {
                                revengeCount++;
                                score += (DifficultyScreen.Difficulty + 1) * 5;
                                if (DifficultyScreen.Difficulty == 3) score += 20;
                            }

                            // Knockback uses power, the fighter's speed clamped to 2..4, and
                            // uppity in [0.4, 1.4), both scaled by 10. That makes X 20 to 40 and Y
                            // 4 to 14. The third component is +10, or -10 when the fighter's Y is
                            // smaller than the caveman's. X is negative when facing Right, on the
                            // same side as the hit box.
                            int up = 1;
                            float uppity = (float)Globals.random.NextDouble() + 0.4f;
                            float power = MathHelper.Clamp(velocity.Length(), 2, 4);

                            if (position.Y < caveman.position.Y)
                                up = -1;

                            if (direction == FacingDirection.Right)
                            {
                                caveman.applyImpulse(new Vector3(-power, uppity, up) * 10);
                            }

                            else
                            {
                                caveman.applyImpulse(new Vector3(power, uppity, up) * 10);
                            }
                        }
                    }
                }
            }

            else if (state == PlayerState.attackB) // this is the tail swirl
            {
                animations.row = 4.0f;
                
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DAttackBrachiosaurus2");
                    canPlaySound = false;
                }

                damage = ATTACK_B_DAMAGE;

                if (!stunWave)
                {
                    // attackB opens like attackA, with a forward pass at 8 frames per second, and
                    // then enters a 0.8 s phase. Hits are checked only while more than 0.4 s of
                    // that phase remain, so only its first 0.4 s can damage.
                    if (!animationReversed)
                    {
                        if (!initializedSpecialAnimations)
                        {
                            animations.frame = 0f;
                        }
                        else
                        {
                            animations.frame += 8 * Globals.time.elapsed;
                        }
                        initializedSpecialAnimations = true;

                        if (animations.wrapped)
                        {
                            animationReversed = true;
                            specialAnimationCounter = 0.8f;
                            animations.frame = 3.9f;
                        }
                    }

                    else
                    {
                        if (specialAnimationCounter > 0.0f)
                        {

                            if (specialAnimationCounter > 0.4f)
                            {
                                // This box is 500 wide. Facing Right it runs from 170 px left of
                                // the collision box's left edge to 330 px past it. Otherwise it
                                // starts 310 px left of the right edge and ends 190 px beyond it.
                                hitLocation = new Rectangle((int)(position.X + (direction == FacingDirection.Right ? -collisionDimensions.X * 0.5f - 170 : collisionDimensions.X * 0.5f - 310)),
                                (int)(position.Y + (animations.frameSize.Y - collisionDimensions.Y - 300) * 0.35f), 500, (int)collisionDimensions.Y + 120);

                                List<Caveman> possibleCavemen = level.GetCavemenInBox(hitLocation);
                                foreach (Caveman caveman in possibleCavemen)
                                {
                                    if (!alreadyHitCaveman.Contains(caveman))
                                    {
                                        alreadyHitCaveman.Add(caveman);

                                        bool dead = caveman.Hurt(damage);

                                        if (dead)
                                        {
                                            revengeCount++;
                                            score += (DifficultyScreen.Difficulty + 1) * 5;
                                            if (DifficultyScreen.Difficulty == 3) score += 20;
                                        }

                                        int up = 1;
                                        // The swirl throws harder than attackA: uppity lies in
                                        // [0.9, 1.9) and power is clamped to 4..6, so after
                                        // scaling X is 40 to 60 and Y 9 to 19.
                                        float uppity = (float)Globals.random.NextDouble() + 0.9f;
                                        float power = MathHelper.Clamp(velocity.Length(), 4, 6);

                                        if (position.Y < caveman.position.Y)
                                            up = -1;

                                        if (direction == FacingDirection.Right)
                                        {
                                            caveman.applyImpulse(new Vector3(-power, uppity, up) * 10);
                                        }

                                        else
                                        {
                                            caveman.applyImpulse(new Vector3(power, uppity, up) * 10);
                                        }
                                    }
                                }
                            }


                            specialAnimationCounter -= Globals.time.elapsed;

                            // Frames cycle at 5 per second throughout the 0.8 s phase. They run
                            // forward until the row wraps, then backward from 3.9 until below 3.0,
                            // then forward again from 2.1, so only the last two frames repeat.
                            if (dizzy)
                            {
                                animations.frame -= 5 * Globals.time.elapsed;

                                if (animations.frame < 3.0f)
                                {
                                    dizzy = false;
                                    animations.frame = 2.1f;
                                }
                            }

                            else
                            {
                                animations.frame += 5 * Globals.time.elapsed;

                                if (animations.wrapped)
                                {
                                    dizzy = true;
                                    animations.frame = 3.9f;
                                }
                            }
                        }

                        else
                        {
                            // When the phase runs out, every attack flag is reset and the hit list
                            // is replaced, so the next attack can hit the same cavemen again.
                            animationReversed = false;
                            initializedSpecialAnimations = false;
                            stunWave = false;
                            specialAnimationCounter = 0;
                            animations.frame = 0f;
                            alreadyHitCaveman = new List<Caveman>();
                            state = PlayerState.idle;
                        }
                    }
                }
            }

            else if (state == PlayerState.dead)
            {
                // Death plays row 2 at 5 frames per second. Once the row wraps, frame 3 is pinned
                // so the last frame holds. Nothing here moves the fighter out of this state.
                if (canPlaySound)
                {
                    Globals.audio.PlaySound("DDeathBrachiosaurus");
                    canPlaySound = false;
                }

                animations.row = 2f;
                if (!initializedSpecialAnimations)
                {
                    animations.frame = 0f;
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
        /// Adds nothing to the base drawing.
        /// </summary>
        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }
    }
}
