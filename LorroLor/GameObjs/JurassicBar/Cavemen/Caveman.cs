/*
 * Controls one enemy in the bar brawl. It picks a living player and walks toward a point just
 * above them. In range it switches to an attack animation, and when beaten it is knocked around,
 * faded out and destroyed. Update drives a state machine over stop, walking, attacking, hurt, dead
 * and done, and uses previousState to restart animations when a state is entered. Knockback is
 * held in a 3D impulse that CalculateBouncePhysics turns into screen position and height. Hurt and
 * applyImpulse are how other objects damage and push it. Each movement step goes through
 * checkInterCavemanCollisions, which undoes the step on overlap with another caveman and counts
 * stuck steps that trigger re-aiming or a jitter.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.GameObjs.JurassicBar.Projectiles;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar.Cavemen
{
  public class Caveman : GameObject
  {
      /// <summary>
      /// Ranged damage per difficulty; the melee and spear values in the constructor are 1.25 and
      /// 0.75 times these, e.g. normal 0.2 gives melee 0.25 and spear 0.15.
      /// </summary>
      const float BASIC_DAMAGE_EASY = 0.1f;
      const float BASIC_DAMAGE_NORMAL = 0.2f;
      const float BASIC_DAMAGE_HARD = 0.30f;
      const float BASIC_DAMAGE_GOD = 0.60f;
      /// <summary>
      /// oldHealth trails health; when they differ in walking or attacking, the caveman enters hurt
      /// and oldHealth catches up, so each drop in health causes one hurt entry.
      /// </summary>
      double health, oldHealth;
      /// <summary>
      /// spin is the rotation added per frame while dead; friction and airResistance are per-frame
      /// damping fractions, 10% on the ground and 2% in the air; timeSinceAttacking grows only
      /// while walking and gates ranged attacks.
      /// </summary>
      float attack, movementSpeed, friction = 0.1f, spin, airResistance = 0.02f, attackTime, timeSinceAttacking;
      /// <summary>
      /// seconds times the death fade; attackRange is the distance to the target's center at which
      /// walking turns to attacking.
      /// </summary>
      double attackRange, seconds;
      Level level;

      /// <summary>
      /// Index into level.players of the chased player; Update re-rolls it while that player is
      /// dead.
      /// </summary>
      int targetPlayer;
      CavemanState state, previousState;
      bool reverseAnimation;
      Rectangle collisionRectangle;
      Texture2D spriteSheet;
      CavemanType type;
      /// <summary>
      /// collisionInfo.X is 60% of a frame's width and .Y a fixed 50, sizing the hit box and the
      /// playfield bounds; aimPos is the point walked toward, 50 pixels above the target's box.
      /// </summary>
      Vector2 collisionInfo, aimPos;
      public bool eaten;
      /// <summary>
      /// stuck counts consecutive steps blocked by another caveman and free counts unblocked steps;
      /// each one resets the other.
      /// </summary>
      int stuck, free;
      /// <summary>
      /// isOnScreen turns true once the caveman is inside the playfield and then stays true;
      /// starting an attack needs it.
      /// </summary>
      bool isOnScreen, done, aimChanged;
      /// <summary>
      /// Caveman that blocked the last step; while set, only it is tested, until a step gets
      /// through.
      /// </summary>
      Caveman lastCollidedWith;

      /// <summary>
      /// Knockback velocity per frame: X moves position.X, Z moves position.Y and Y changes height.
      /// </summary>
      Vector3 pushed;

      /// <summary>
      /// Seconds left on a ranged caveman's reload; while positive the attack animation holds
      /// before its backward pass.
      /// </summary>
      protected float specialAnimationCounter;
      /// <summary>
      /// True once the forward attack pass has started; while false, the first attacking frame only
      /// sets frame 0.
      /// </summary>
      protected bool initializedSpecialAnimations;

      /// <summary>
      /// The box set last by checkInterCavemanCollisions, run for this caveman or another one; a
      /// push alone does not refresh it.
      /// </summary>
      public Rectangle CollisionRectangle 
      {
          get
          {
                return collisionRectangle;
          }
      }

      /// <summary>
      /// LoadContent runs first so that health, speed and attackRange exist before oldHealth copies
      /// health. With no players, Next(0, 0) returns 0 and aimPos keeps its default.
      /// </summary>
      public Caveman(Vector2 position, FacingDirection direction, Level level, CavemanType type)
      {
          reverseAnimation = false;
          this.position = position;
          this.direction = direction;
          this.state = CavemanState.walking;
          this.level = level;
          this.type = type;
          LoadContent();
          targetPlayer = Globals.random.Next(0, level.players.Count);
          if (level.players.Count != 0)
          {
              aimPos.X = level.players[targetPlayer].CollisionBox.X;
              aimPos.Y = (level.players[targetPlayer].CollisionBox.Y - 50);
          }
          previousState = state;
          oldHealth = health;
          eaten = false;
          seconds = 0;
          pushed = Vector3.Zero;

          // Difficulty 0 uses the easy values, 2 the hard and 3 the god values; 1 and any other
          // value fall to default, the normal values.
          switch (DifficultyScreen.Difficulty)
          {
              case 0:
                  switch (type)
                  {
                      case CavemanType.melee:
                          attack = 0.125f;
                          break;
                      case CavemanType.ranged:
                          attack = BASIC_DAMAGE_EASY;
                          break;
                      case CavemanType.spear:
                          attack = 0.075f;
                          break;
                  }
                  break;
              default:
                  switch (type)
                  {
                      case CavemanType.melee:
                          attack = 0.25f;
                          break;
                      case CavemanType.ranged:
                          attack = BASIC_DAMAGE_NORMAL;
                          break;
                      case CavemanType.spear:
                          attack = 0.15f;
                          break;
                  }
                  break;
              case 2:
                  switch (type)
                  {
                      case CavemanType.melee:
                          attack = 0.375f;
                          break;
                      case CavemanType.ranged:
                          attack = BASIC_DAMAGE_HARD;
                          break;
                      case CavemanType.spear:
                          attack = 0.225f;
                          break;
                  }
                  break;
              case 3:
                  switch (type)
                  {
                      case CavemanType.melee:
                          attack = 0.75f;
                          break;
                      case CavemanType.ranged:
                          attack = BASIC_DAMAGE_GOD;
                          break;
                      case CavemanType.spear:
                          // 0.6 × 0.75 = 0.45, the same 3:4 spear-to-ranged ratio used at the
                          // other difficulties.
                          attack = BASIC_DAMAGE_GOD * 0.75f;
                          break;
                  }
                  break;
          }
      }

      /// <summary>
      /// Picks the sprite sheet and per-type stats, then sets the shared row limits and collision
      /// sizes; attackRange, origin and collisionInfo read frameSize, so they follow
      /// AddSpriteSheet.
      /// </summary>
      public override void LoadContent()
      {
          switch (type)
          {
              case CavemanType.melee:
                  // Next(100) gives 0 to 99, so each sheet gets 50 of the values and both are
                  // equally likely.
                  int rand = Globals.random.Next(100);
                  if (rand <= 49)
                  {
                      spriteSheet = Globals.content.Load<Texture2D>(@"Images\Cavemen\Caveman1");                      
                  }
                  else
                  {
                      spriteSheet = Globals.content.Load<Texture2D>(@"Images\Cavemen\Caveman4");                      
                  }
                  animations.AddSpriteSheet("Melee", spriteSheet, 5, 5);
                  attackRange = animations.frameSize.X * 0.7f;
                  // Next(-1, 1) excludes its upper bound and returns -1 or 0, so speed is 0.8 or
                  // 1.2 pixels per step.
                  movementSpeed = 1.2f
                      + 0.4f * Globals.random.Next(-1, 1);
                  // Melee health is 2, 3, 5 and 8 for difficulty 0, 1 (default), 2 and 3.
                  switch (DifficultyScreen.Difficulty)
                  {
                      case 0:
                          health = 2;
                          break;
                      default:
                          health = 3;
                          break;
                      case 2:
                          health = 5;
                          break;
                      case 3:
                          health = 8;
                          break;
                  }
                  break;

              case CavemanType.spear:
                  spriteSheet = Globals.content.Load<Texture2D>(@"Images\Cavemen\Caveman2");
                  animations.AddSpriteSheet("Spear", spriteSheet, 5, 5);
                  attackRange = animations.frameSize.X * 0.7f;
                  // 2.2 or 2.6 pixels per step, from the same -1 or 0 roll.
                  movementSpeed = 2.6f + 0.4f * Globals.random.Next(-1, 1);
                  switch (DifficultyScreen.Difficulty)
                  {
                      case 0:
                          health = 1;
                          break;
                      default:
                          health = 2;
                          break;
                      case 2:
                          health = 4;
                          break;
                      case 3:
                          health = 7;
                          break;
                  }
                  break;

              case CavemanType.ranged:
                  spriteSheet = Globals.content.Load<Texture2D>(@"Images\Cavemen\Caveman3");
                  animations.AddSpriteSheet("Ranged", spriteSheet, 5, 5);
                  // Three frame widths, e.g. 300 pixels for a 100-pixel frame against 70 for melee
                  // and spear, so ranged cavemen start attacking, and stop moving, much farther
                  // from the target.
                  attackRange = animations.frameSize.X * 6/2;
                  // 1.6 or 2.0 pixels per step.
                  movementSpeed = 2.0f + 0.4f * Globals.random.Next(-1, 1);
                  switch (DifficultyScreen.Difficulty)
                  {
                      case 0:
                          health = 1;
                          break;
                      default:
                          health = 1;
                          break;
                      case 2:
                          health = 3;
                          break;
                      case 3:
                          health = 6;
                          break;
                  }
                  break;
          }

          // Frames per row: 0 stop 2, 1 walk 4, 2 attack 5, 3 hurt 1, 4 dead 1, matching the rows
          // chosen in Update.
          animations.SetRowLimit(0, 2);
          animations.SetRowLimit(1, 4);
          animations.SetRowLimit(2, 5);
          animations.SetRowLimit(3, 1);
          animations.SetRowLimit(4, 1);

          // The sprite is drawn around its center; the collision width is 60% of a frame, e.g. 60
          // for a 100-pixel frame, and the height is fixed at 50.
          origin = animations.frameSize / 2f;
          collisionInfo = new Vector2(animations.frameSize.X * 0.6f, 50);

          base.LoadContent();
      }

      /// <summary>
      /// Returns true only for the hit that takes health from above 0 to 0 or below, so a kill is
      /// reported once; hits on an already dead caveman change nothing and return false.
      /// </summary>
      public bool Hurt(float damage)
      {
          if (health <= 0)
          {
              return false;
          }
          health -= damage;
          if (health <= 0)
          {
              return true;
          }
          return false;
      }

      /// <summary>
      /// Starts a knockback that replaces any current one; spin is 1% of the impulse length, signed
      /// by X, e.g. (-30, 0, 40) has length 50 and gives spin -0.5, and an X of exactly 0 counts as
      /// Left.
      /// </summary>
      public void applyImpulse(Vector3 pushed)
      {
          if (pushed.X > 0)
          {
              direction = FacingDirection.Right;
              spin = pushed.Length() * 0.01f;
          }
          else
          {
              direction = FacingDirection.Left;
              spin = -pushed.Length() * 0.01f;
          }
          this.pushed = pushed;
      }

      /// <summary>
      /// Runs once per frame: advances the timers, ends the game when all players are dead,
      /// re-targets, applies knockback, runs the state machine, then applies the vertical bounce
      /// and draw depth.
      /// </summary>
      public override void Update()
      {
          attackTime += Globals.time.elapsed;
          seconds += Globals.time.elapsed;
          // done is recomputed each frame; numDeadPlayers reaching the player count sets it, and
          // that raises the global end-of-game flag below.
          done = false;
          aimChanged = false;
          if (level.numDeadPlayers >= level.players.Count)
          {
              done = true;
          }
          // A nearly spent push close to the ground is snapped to rest, e.g. an impulse of length
          // 1.5 at height 2 becomes zero with height 0.
          if (pushed.Length() < 2 && height <= 2)
          {
              pushed = Vector3.Zero;
              height = 0;
          }
          // Keeps drawing random indices until it hits a living player; aimPos moves only when one
          // is found, and the loop is skipped once all players are dead.
          while (level.players[targetPlayer].State == PlayerState.dead && !done)
          {
              targetPlayer = Globals.random.Next(0, level.players.Count);
              if (level.players[targetPlayer].State != PlayerState.dead)
              {
                  aimPos.X = level.players[targetPlayer].CollisionBox.X;
                  aimPos.Y = (level.players[targetPlayer].CollisionBox.Y - 50);
              }
          }
          if (done)
          {
              Globals.JBendGame = true;
          }
          // Playfield bounds, also used by the clamps below: x runs from half the collision width
          // to the screen width minus that, y from 365 to the screen height minus 95 (25 for half
          // the 50-pixel height, plus 70).
          if (isOnScreen == false && position.X > (collisionInfo.X / 2) && position.X < (Globals.SCREEN_WIDTH - (collisionInfo.X / 2)) && position.Y > 365 && position.Y < (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2 )- 70))
          {
              isOnScreen = true;
          }
          // A hurt caveman is moved once a frame, in its own case below.
          if (state == CavemanState.dead || (height > 0 && state != CavemanState.hurt))
          {
              CalculateBouncePhysics();
          }

          switch (state)
          {
                // stop only shows the idle row; this case changes no state.
                case CavemanState.stop:
                    animations.row = 0;
                    break;

                case CavemanState.walking:
                    animations.row = 1;
                    // Attacking zeroes this each frame, so it measures the time since the last
                    // attacking frame.
                    timeSinceAttacking += Globals.time.elapsed;
                    if (health <= 0)
                    {
                        state = CavemanState.dead;
                        break;
                    }
                    // Entering from another state restarts the walk cycle.
                    if (previousState != state)
                    {
                        animations.frame = 0;
                    }
                    previousState = CavemanState.walking;
                    // A health change, or any height from a knockback, interrupts walking with the
                    // hurt state.
                    if ((health != oldHealth) || (height > 0))
                    {
                        state = CavemanState.hurt;
                        oldHealth = health;
                        animations.frame = 0;
                        break;
                    }
                    animations.row = 1;
                    // The walk plays forward, then backward, at 8 frames a second; on a forward
                    // wrap, 3.9 starts the backward pass just under the row's 4-frame limit, and a
                    // backward wrap returns to frame 0.
                    if (!reverseAnimation)
                    {
                        animations.frame += 8 * Globals.time.elapsed;
                        if (animations.wrapped)
                        {
                            reverseAnimation = true;
                            animations.frame = 3.9f;
                        }
                    }
                    else
                    {
                        animations.frame -= 8 * Globals.time.elapsed;
                        if (animations.wrapped)
                        {
                            reverseAnimation = false;
                            animations.frame = 0;
                        }
                    }
                    // Steps toward aimPos, with a dead zone of 20 pixels across and 10 up and
                    // down; code 1 steps +X, 2 -X, 3 +Y and 4 -Y, and both axes can step in one
                    // frame.
                    if (position.X < aimPos.X - 20)
                    {
                        direction = FacingDirection.Left;
                        checkInterCavemanCollisions(1);
                    }
                    else if (position.X > aimPos.X + 20)
                    {
                        direction = FacingDirection.Right;
                        checkInterCavemanCollisions(2);
                    }
                    if (position.Y < aimPos.Y - 10)
                    {
                        checkInterCavemanCollisions(3);
                    }
                    else if (position.Y > aimPos.Y + 10)
                    {
                        checkInterCavemanCollisions(4);
                    }
                    if(stuck > 60 && !aimChanged)    // if we're stuck for more than a certain amount of time, then target a random area near the target
                    {
                        // The new aim is within 150 pixels of the target's center minus 50, then
                        // clamped to the playfield rows, e.g. a target center at 500 gives 300 to
                        // 599 before clamping.
                        aimPos.Y = level.players[targetPlayer].CollisionBox.Center.Y - 50 + Globals.random.Next(-150, 150);
                        if (aimPos.Y > (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70))
                        {
                            aimPos.Y = Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70;
                        }
                        else if (aimPos.Y < 365)
                        {
                            aimPos.Y = 365;
                        }
                        aimChanged = true;
                    } 
                    else if (free > 30)         // if we haven't been stuck in a while, readjust our target to attack the player
                    {
                        // Clearing stuck here means the random re-aim fires again only after
                        // another 60 blocked steps.
                        stuck = 0;
                        aimChanged = false;
                        aimPos = new Vector2(level.players[targetPlayer].CollisionBox.Center.X, ((int)level.players[targetPlayer].CollisionBox.Center.Y - 50));
                    }
                    if(stuck > 200)     // if we've been stuck for too long, teleport near the target
                    {
                        // The jitter is up to a third of the bounding box either way, e.g. a
                        // 90-wide box moves X by -30 to 29, and the position is then clamped back
                        // into the playfield.
                        position.X += Globals.random.Next(-1 * boundingBox.Width / 3, boundingBox.Width / 3);
                        position.Y += Globals.random.Next(-1 * boundingBox.Height / 3, boundingBox.Height / 3);
                        stuck = 0;
                        if (position.X > (Globals.SCREEN_WIDTH - (collisionInfo.X / 2)))
                        {
                            position.X = (Globals.SCREEN_WIDTH - (collisionInfo.X / 2));
                        }
                        if (position.X < (collisionInfo.X / 2))
                        {
                            position.X = (collisionInfo.X / 2);
                        }
                        if (position.Y > (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70))
                        {
                            position.Y = (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70);
                        }
                        if (position.Y < 365)
                        {
                            position.Y = 365;
                        }
                    }
                    
                    // Only cavemen that have entered the playfield may start an attack, and the
                    // distance is measured to the target's box center.
                    if (state != CavemanState.dead && isOnScreen == true)
                    {
                        if ((Vector2.Distance(position, new Vector2(level.players[targetPlayer].CollisionBox.Center.X, level.players[targetPlayer].CollisionBox.Center.Y)) < attackRange))
                        {
                            // Ranged cavemen also need more than 0.5 seconds since their last
                            // attacking frame; melee and spear switch at once.
                            if ((type == CavemanType.ranged && timeSinceAttacking > .5) && (collisionRectangle.Center.Y <= ((int)level.players[targetPlayer].CollisionBox.Center.Y + 10)))
                            {
                                state = CavemanState.attacking;
                            }
                            else if ((type == CavemanType.ranged && timeSinceAttacking > .5) && (collisionRectangle.Center.Y > ((int)level.players[targetPlayer].CollisionBox.Center.Y - 70)))
                            {
                                state = CavemanState.attacking;
                            }
                            else if(type != CavemanType.ranged)
                            {
                                state = CavemanState.attacking;
                            }
                        }
                    }
                    break;

                  case CavemanState.attacking:
                      // Held at 0 while attacking, so the ranged 0.5-second gate counts from
                      // leaving this state.
                      timeSinceAttacking = 0;
                      // eaten is checked only in this state; walking and hurt go by health alone.
                      if (health <= 0 || eaten == true)
                      {
                          state = CavemanState.dead;
                          break;
                      }
                      if (previousState != state)
                      {
                          animations.frame = 0;
                      }
                      previousState = CavemanState.attacking;
                      if (health != oldHealth || height > 0)
                      {
                          oldHealth = health;
                          state = CavemanState.hurt;
                          animations.frame = 0;
                          break;
                      }
                      animations.row = 2;
                      // The forward pass runs at 15 frames a second, and its first frame after a
                      // reset only sets frame 0. A wrap ends the swing, and melee and spear damage
                      // the target at that moment, once per swing.
                      if (!reverseAnimation)
                      {
                          if (!initializedSpecialAnimations)
                          {
                              animations.frame = 0;
                          }
                          else
                          {
                              animations.frame += 15 * Globals.time.elapsed;
                          }
                          initializedSpecialAnimations = true;
                          if (animations.wrapped)
                          {
                              attackTime = 0;
                              reverseAnimation = true; 
                              animations.frame = 3.9f;
                              if (type != CavemanType.ranged)
                              {
                                  level.players[targetPlayer].Hurt(attack);
                              }
                          }

                      }
                      else // reverse animation
                      {
                          // The backward pass waits while the ranged reload counter is positive,
                          // counting it down each frame. At the end, ranged keeps
                          // initializedSpecialAnimations set so its next swing advances at once;
                          // melee and spear clear it, which adds one frame held at 0.
                          if (specialAnimationCounter <= 0)
                          {
                              animations.frame -= 15 * Globals.time.elapsed;
                              if (animations.wrapped)
                              {
                                  reverseAnimation = false;
                                  animations.frame = 0;
                                  if (type == CavemanType.ranged)
                                  {
                                      initializedSpecialAnimations = true;
                                  }
                                  else
                                  {
                                      initializedSpecialAnimations = false;
                                  }
                              }
                          }
                          else
                          {
                              specialAnimationCounter -= Globals.time.elapsed;
                          }
                      }
                      // Melee and spear go back to walking once the target is beyond attackRange;
                      // ranged ignore distance and leave when their box center is over 40 below or
                      // 70 above the target's center.
                      if (type != CavemanType.ranged)
                      {
                          if (Vector2.Distance(position, new Vector2(level.players[targetPlayer].CollisionBox.Center.X, level.players[targetPlayer].CollisionBox.Center.Y)) > attackRange)
                          {
                              state = CavemanState.walking;
                              break;
                          }
                      }
                      else
                          if ((collisionRectangle.Center.Y > ((int)level.players[targetPlayer].CollisionBox.Center.Y + 40)) || (collisionRectangle.Center.Y < ((int)level.players[targetPlayer].CollisionBox.Center.Y - 70)))
                          {
                              state = CavemanState.walking;
                              break;
                          }
                      // A ranged shot fires from this position at the target's center when the
                      // frame passes between 2 and 2.1 with no reload pending; the 2-second reload
                      // set here also holds the backward pass.
                      if (animations.frame > 2 && animations.frame < 2.1 && type == CavemanType.ranged && specialAnimationCounter <= 0)
                      {
                          specialAnimationCounter = 2;
                          level.projectiles.Add(new Projectile(direction,
                               position, new Vector2(level.players[targetPlayer].CollisionBox.Center.X, level.players[targetPlayer].CollisionBox.Center.Y), level));  
                      }
                      break;

                  case CavemanState.hurt:
                      // Hurt holds row 3, frame 0, while the knockback plays out;
                      // CalculateBouncePhysics ends it by restoring previousState once the push
                      // length falls to 0.5 or less.
                      animations.row = 3;
                      if (health <= 0)
                      {
                          state = CavemanState.dead;
                          break;
                      }
                      animations.frame = 0;
                      CalculateBouncePhysics();
                      break;

                  case CavemanState.dead:
                      // Entering dead restarts the fade timer and the frame.
                      if(previousState != CavemanState.dead)
                      {
                          seconds = 0;
                          animations.frame = 0;
                      }
                      // The fade would reach zero at 3 seconds but ends at 2, e.g. 1.5 seconds
                      // gives a blend of 0.5, and the last frame about a third.
                      float blend = 1f - ((float)seconds / 3f);
                      animations.tint = new Color(255, 255, 255) * blend;
                      animations.row = 4;
                      animations.frame = 0;
                      previousState = CavemanState.dead;
                      if (seconds > 2)
                      {
                          seconds = 0;
                          state = CavemanState.done;
                      }
                      break;

                  // Hides and removes the caveman.
                  case CavemanState.done:
                      visibility = VisibilityState.Invisible;
                      Destroy();
                      break;

                  default:
                      break;
          }
          // Rising past height 450 caps it and sends it back down at 40% of its speed, reversing
          // the spin likewise.
          if (height > 450 && pushed.Y > 0) 
          {
              height = 450;
              pushed.Y *= -.4f;
              spin *= -.4f;
          }
          // Gravity of 1.5 per frame applies while airborne; on the ground, a falling push bounces
          // back at 40%, e.g. -10 becomes 4.
          if (height > 0) 
          {
              pushed.Y -= 1.5f;
          }
          else if (pushed.Y <= 0) 
          {
              // land
              height = 0;
              pushed.Y *= -.4f;
              spin *= -.4f;
          }
          // Draw depth comes from the foot line: a larger Y gives a smaller value, e.g. a
          // 150-pixel frame adds 25 to Y before the division by the screen height.
          Depth = 1f -  ((position.Y + ((animations.frameSize.Y - collisionInfo.Y) * 0.25f)) / Globals.SCREEN_HEIGHT);
      }

      /// <summary>
      /// Moves the caveman by one frame of knockback. Height always changes by pushed.Y; horizontal
      /// motion runs only while the push length exceeds 0.5, at half the push per frame, damped 2%
      /// in the air or 10% on the ground. Crossing a playfield edge reflects that component at 90%
      /// and clamps the position.
      /// </summary>
      private void CalculateBouncePhysics()
      {
          if (state == CavemanState.dead)
          {
              // Only a dead caveman rotates; a living one keeps its rotation while the spin
              // decays.
              rotation += spin;
          }
          if (height > 0)
          {
              spin *= 1 - airResistance;
          }
          else
          {
              spin *= 1 - friction;
          }
          height += pushed.Y;
          if (pushed.Length() > 0.5)
          {
              position.X += 0.5f * pushed.X;
              position.Y += 0.5f * pushed.Z;
              if (height > 0)
              {
                  pushed.X *= 1 - airResistance;
                  pushed.Z *= 1 - airResistance;
              }
              else
              {
                  pushed.X *= 1 - friction;
                  pushed.Z *= 1 - friction;
              }
              if (position.X > (Globals.SCREEN_WIDTH - (collisionInfo.X / 2)) || position.X < (collisionInfo.X / 2))
              {
                  pushed.X *= -.9f;
                  spin *= -.9f;
              }
              if (position.Y > (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70) || position.Y < 365)
              {
                  pushed.Z *= -.9f;
                  spin *= -.9f;
              }
              if (position.X > (Globals.SCREEN_WIDTH - (collisionInfo.X / 2)))
              {
                  position.X = (Globals.SCREEN_WIDTH - (collisionInfo.X / 2));
              }
              if (position.X < (collisionInfo.X / 2))
              {
                  position.X = (collisionInfo.X / 2);
              }
              if (position.Y > (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70))
              {
                  position.Y = (Globals.SCREEN_HEIGHT - (collisionInfo.Y / 2) - 70);
              }
              if (position.Y < 365)
              {
                  position.Y = 365;
              }
          }
          else
          {
              // Once the push dies out, the state from before the hurt returns; previousState is
              // then set to dead, so a restored walking or attacking state restarts its animation
              // and a restored dead state keeps its fade timer.
              state = previousState; // stop being hurt
              if (previousState != CavemanState.dead)
              {
                  seconds = 0;
                  animations.frame = 0;
              }
              previousState = CavemanState.dead;
          }
      }
      public override void Draw(Camera camera)
      {
          base.Draw(camera);
      }

      /// <summary>
      /// Moves one movementSpeed step in direction code dir, then undoes it if a narrowed copy of
      /// this caveman's box overlaps another living caveman's narrowed box. Narrow boxes are half
      /// the normal width, e.g. with a 60-pixel collision width the normal box is 20 wide from X-18
      /// and the narrow one 10 wide from X-9, so cavemen can partly overlap before they block.
      /// </summary>
      private void checkInterCavemanCollisions(int dir)
      {
          bool collided = false;
          int j;
          switch (dir)
          {
              case 1:
                  position.X += movementSpeed;
                  break;
              case 2:
                  position.X -= movementSpeed;
                  break;
              case 3:
                  position.Y += movementSpeed;
                  break;
              case 4:
                  position.Y -= movementSpeed;
                  break;
          }
          for (j = 0; j < level.players.Count; j++)
          {
              if (collisionRectangle.Intersects(level.players[j].CollisionBox))
              {
                  collided = true;   // can't move
              }
          }
          collisionRectangle = new Rectangle((int)(position.X - (collisionInfo.X * 0.15f)), (int)((position.Y - 25) + animations.frameSize.Y * 0.3f), (int)((collisionInfo.X - 40) * 0.5f), (int)collisionInfo.Y);
          collided = false;
          // With no remembered blocker, all other living cavemen are scanned, and the first
          // overlap stops the scan.
          if (lastCollidedWith == null)
          {
              foreach (Caveman c in level.cavemen)
              {
                  if (c != this && c.state != CavemanState.dead && c.state != CavemanState.done)
                  {
                      // make an offset collision box for the collision we're checking
                      c.collisionRectangle = new Rectangle((int)(c.position.X - (c.collisionInfo.X * 0.15f)), (int)((c.position.Y - 25) + c.animations.frameSize.Y * 0.3f), (int)((c.collisionInfo.X - 40) * 0.5f), (int)c.collisionInfo.Y);
                      if (c.CollisionRectangle.Intersects(collisionRectangle))
                      {
                          stuck += 1;
                          free = 0;
                          collided = true;   // can't move
                          switch (dir)
                          {
                              case 1:
                                  position.X -= movementSpeed;
                                  break;
                              case 2:
                                  position.X += movementSpeed;
                                  break;
                              case 3:
                                  position.Y -= movementSpeed;
                                  break;
                              case 4:
                                  position.Y += movementSpeed;
                                  break;
                          }
                          lastCollidedWith = c;
                      }
                      // reset collisionRectangle to normal
                      c.collisionRectangle = new Rectangle((int)(c.position.X - (c.collisionInfo.X * 0.3f)), (int)((c.position.Y - 25) + animations.frameSize.Y * 0.3f), (int)(c.collisionInfo.X - 40), (int)c.collisionInfo.Y);

                  }
                  if (collided)
                      break;
              }
          }
          else
          {
              // make an offset collision box for the collision we're checking
              lastCollidedWith.collisionRectangle = new Rectangle((int)(lastCollidedWith.position.X - (lastCollidedWith.collisionInfo.X * 0.15f)), (int)((lastCollidedWith.position.Y - 25) + lastCollidedWith.animations.frameSize.Y * 0.3f), (int)((lastCollidedWith.collisionInfo.X - 40) * 0.5f), (int)lastCollidedWith.collisionInfo.Y);
              // A remembered blocker is the only caveman tested until a step gets through; if it
              // is dead or done, the step succeeds and the memory is cleared.
              if (lastCollidedWith.state != CavemanState.done && lastCollidedWith.state != CavemanState.dead && lastCollidedWith.collisionRectangle.Intersects(collisionRectangle))
              {
                  stuck += 1;
                  free = 0;
                  collided = true;   // can't move
                  switch (dir)
                  {
                      case 1:
                          position.X -= movementSpeed;
                          break;
                      case 2:
                          position.X += movementSpeed;
                          break;
                      case 3:
                          position.Y -= movementSpeed;
                          break;
                      case 4:
                          position.Y += movementSpeed;
                          break;
                  }
              }
              // reset collisionRectangle to normal
              lastCollidedWith.collisionRectangle = new Rectangle((int)(lastCollidedWith.position.X - (lastCollidedWith.collisionInfo.X * 0.3f)), (int)((lastCollidedWith.position.Y - 25) + animations.frameSize.Y * 0.3f), (int)(lastCollidedWith.collisionInfo.X - 40), (int)lastCollidedWith.collisionInfo.Y);
          }
          // A step that got through clears the blocker and the stuck count, and adds to free.
          if (!collided)
          {
              lastCollidedWith = null;
              free += 1;
              stuck = 0;
          }
          // be sure the caveman moves back to the default collision box after inter-caveman collision checking is complete
          collisionRectangle = new Rectangle((int)(position.X - (collisionInfo.X * 0.3f)), (int)((position.Y - 25) + animations.frameSize.Y * 0.3f), (int)(collisionInfo.X - 40), (int)collisionInfo.Y);
      }
   }
}
