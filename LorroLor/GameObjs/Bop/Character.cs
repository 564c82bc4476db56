/*
 * Runs the shared physics, input and combat for a two-character bop game. Each frame, Update reads
 * input: the thumbstick and the A button for a human, or a mood-driven routine for an AI. It then
 * adds gravity and air drag to inertia, clamps the character to the floor, and checks whether this
 * character is landing on the other's head. A landing bounces the stomper and costs the other a
 * bop, which also shortens it, because charHeight is recomputed from bops every frame. Subclasses
 * hook in through UpdateChar, UpdateCharHuman and UpdateCharAI, and Draw renders from the shared
 * position, frame and animation fields.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.Bop
{
	public abstract class Character
	{
		protected const int worldBottom = 165;
		protected Color tint = Color.White;
		
		protected int activePlayer;
		public bool isAI;
		
		protected Vector2 position;
		public Vector2 Position => position;
		protected Vector2 inertia;
		public Vector2 Inertia => inertia;
		protected Texture2D spritesheet;

		internal int bops = 7;                  // amount of times you can be bopped before dying
		protected float moveSpeed = 400f;       // max horizontal speed character can move
		protected float acceleration = 1200f;   // horizontal acceleration
		protected float decelerationFactor = .9f;
		protected float jumpStrength = 500f;    // -y (up) force when jumping
		protected float gravity = 2000f;        // +y (down) acceleration
		protected Vector2 windresistance = new Vector2(.99f);   // air resistance to inertia
		protected float gravityScale = 1f;      // for wee boi mask
		internal int charWidth = 32;            // changed for Triangle Man 
		internal int charHeight = 56;           // likewise
		protected int numJumps = 1;

		protected bool visible = true;          // for triangle man

		internal bool confused = false;
		internal float confusionTimer = 0f;

		protected bool cloned = false;

		/// <summary>
		/// Refilled to numJumps on every landing and decremented by each successful Jump.
		/// </summary>
		private int jumpsLeft = 1;
		protected float frame = 0;
		protected int animation = 0;
		private int dir = 1;
		protected bool facingRight;
		/// <summary>
		/// Bit flags combined with XOR in SetState and tested with AND in IsState.
		/// </summary>
		private PlayerState state = PlayerState.None;
		protected AIMood mood;
		private float dirTimer = 0;

		/// <summary>
		/// A negative index marks an AI. Index 0 spawns at x=30 facing right, and every other
		/// index, AI ones included, spawns at x=290 facing left.
		/// </summary>
		public Character(int index)
		{
			mood = AIMood.Random;
			if (index < 0)
			{
				isAI = true;
			}
			activePlayer = index;
			if (index == 0)
			{
				position = new Vector2(30, worldBottom);
				facingRight = true;
			}
			else
			{
				position = new Vector2(290, worldBottom);
				facingRight = false;
			}

			SetState(PlayerState.OnGround, true);
		}

		public void SetState(PlayerState s, bool toggle)
		{
			// XOR flips the flag only when its current value differs from toggle, so setting
			// OnGround true twice leaves it set instead of clearing it.
			if (toggle != IsState(s))
				state ^= s;
		}

		public void Update(Character other)
		{
			// input
			if (isAI == true)
				UpdateAI(other);
			else
				UpdateHuman();

			// state outcomes
			inertia.Y += gravity * gravityScale * Globals.time.elapsed;
			// Drag is applied after gravity, so a zero windresistance.Y cancels that frame's
			// gravity entirely.
			inertia *= windresistance;     // air resistance applied to inertia
			position += inertia * Globals.time.elapsed;

			// Landing restores jumps and removes only downward speed, so upward inertia from a
			// jump this frame survives.
			if (position.Y > worldBottom)
			{
				SetState(PlayerState.OnGround, true);
				jumpsLeft = numJumps;
				position.Y = worldBottom;
				if (inertia.Y > 0)
				{
					inertia.Y = 0;
				}
			}

			// Stomp test: the bodies overlap horizontally, this character is falling, and its feet
			// are in the upper band of the other's body. For a 56 px target standing at floor 165,
			// Y must lie between 104 and 140 (integer division makes (56 - 5) / 2 = 25).
			if (Math.Abs(position.X - other.position.X) < charWidth / 2 + other.charWidth / 2
				&& (position.Y > other.position.Y - other.charHeight - 5) && (position.Y < other.position.Y - (other.charHeight - 5) / 2)
				&& (inertia.Y > 0))
			{
				// Snapping onto the head and setting a -500 upward speed makes the inertia.Y > 0
				// condition fail next frame, so one landing costs exactly one bop.
				position.Y = other.position.Y - other.charHeight;
				// extra force to emulate an ouuuuch
				inertia.Y = -500;
				// disappear if fabrica
				if (jumpStrength == 600)
					(this as GameObjs.Bop.Fabrica).disappearTimer = 404;
				if (other.jumpStrength == 600)
					(other as GameObjs.Bop.Fabrica).disappearTimer = 404;   // yes both
				other.bops--;
				if (!other.isAI)
					Globals.controls.SetTimedVibrate(other.activePlayer, 0, 1, .1f);

				Globals.audio.PlaySound("bop");
			}

			// Height follows the remaining bops: 7 bops give 56 px, matching the sprite cell, and
			// each bop removes 8 px from the drawn rectangle.
			charHeight = 8 * bops;

			// The timer only counts down while confused, and confusion ends on the first frame the
			// timer is at or below zero.
			if (confused)
			{
				if (confusionTimer > 0)
					confusionTimer -= Globals.time.elapsed;
				else
					confused = false;
			}

			UpdateChar(other);
		}

		protected virtual void UpdateChar(Character other)
		{
		}

		protected virtual void UpdateCharHuman()
		{
		}

		protected virtual void UpdateCharAI(Character other)
		{
			
		}

		private void UpdateHuman()
		{
			Move(Globals.controls.GetLeftThumbstickValue(activePlayer).X);
			if (Globals.controls.IsButtonJustPressed(activePlayer, Microsoft.Xna.Framework.Input.Buttons.A))
			{
				Jump();
			}
			UpdateCharHuman();
		}

		/// <summary>
		/// Mood is re-picked every frame from distance and the other's visibility. If the other is
		/// hidden and this character is airborne, the previous mood carries over.
		/// </summary>
		private void UpdateAI(Character other)
		{
			//AI behavior
			if (confused)
			{
				//just run around
				mood = AIMood.Random;
			}
			else if (Math.Abs(other.position.X - this.position.X) >= 75 && other.visible)
			{
				//chase if player is far away
				mood = AIMood.Chase;
			}
			else if (Math.Abs(other.position.X - this.position.X) < 75 && other.visible)
			{
				// Within 75 px, an opponent that is higher (smaller Y) is dodged. An opponent at
				// or below this height triggers jumping when grounded; otherwise the mood is left
				// unchanged.
				if (other.position.Y < this.position.Y)
				{
					//dodge players
					mood = AIMood.Dodging;
				}
				else if (IsState(PlayerState.OnGround))
				{
					//or jump under
					mood = AIMood.Jumpy;
				}
			}
			else if (IsState(PlayerState.OnGround))
			{
				//stand around or something
				mood = AIMood.Random;
			}

			switch (mood)
			{
				case (AIMood.Chase):
					// The 20 px dead zone keeps the chaser from jittering back and forth over the
					// target's position.
					if (other.position.X < this.position.X - 20)
					{
						if (!confused)
							Move(-1);
						else
							Move(1);
					}
					if (other.position.X > this.position.X + 20)
					{
						if (!confused)
							Move(1);
						else
							Move(-1);
					}
					break;
				case (AIMood.Dodging):
					// Near a wall (x > 265 or x < 35), with the opponent overhead within 25–34 px
					// (Next(-5, 5) yields -5..4), the AI runs away from the wall. Otherwise it
					// moves away from the opponent's side.
					if (this.position.X > 265 && Math.Abs(position.X - other.position.X) < 30 + Globals.random.Next(-5, 5) && other.position.Y < this.position.Y)
					{
						Move(-1);
					}
					else if (this.position.X < 35 && Math.Abs(position.X - other.position.X) < 30 + Globals.random.Next(-5, 5) && other.position.Y < this.position.Y)
					{
						Move(1);
					}
					else if (other.position.X < this.position.X - 20)
					{
						if (!confused)
							Move(1);
						else
							Move(-1);
					}
					else
					{
						if (!confused)
							Move(-1);
						else
							Move(1);
					}
					break;
				case (AIMood.Jumpy):
					//jump every chance possible
					if (IsState(PlayerState.OnGround))
					{
						Jump();
					}
					else
					{
						mood = AIMood.Chase;
					}
					break;
				case (AIMood.Random):
					// The direction flips whenever the timer runs out, and the next flip is 0–1 s
					// away, which produces aimless back-and-forth wandering.
					if (dirTimer <= 0)
					{
						dir = -dir;
						dirTimer = (float)Globals.random.NextDouble();
					}
					dirTimer -= Globals.time.elapsed;
					Move(dir);
					break;
			}
			UpdateCharAI(other);
		}

		public bool IsState(PlayerState s)
		{
			return ((state & s) != 0);
		}

		protected void Jump()
		{
			if (jumpsLeft <= 0)
				return;

			if (IsState(PlayerState.OnGround))
			{
				inertia.Y = -jumpStrength;
				SetState(PlayerState.OnGround, false);
				jumpsLeft--;
			}
			else if (jumpsLeft < numJumps)
			{
				// Air jumps use 75% strength (375 for jumpStrength 500) and are allowed only when
				// at least one jump has been spent since the last landing.
				inertia.Y = -jumpStrength * .75f;
				SetState(PlayerState.OnGround, false);
				jumpsLeft--;
			}
		}

		// amt -1 to 1
		private void Move(float amt)
		{
			// At a 1/60 s step, full input adds 1200/60 = 20 and then multiplies by 0.9. Speed
			// settles where v = (v + 20) * 0.9, which is 180 px/s, so the clamp only bites when a
			// subclass lowers moveSpeed below that, as Mask does with 120.
			amt = MathHelper.Clamp(amt, -1, 1);
			if (confused) amt = -amt;
			inertia.X += amt * acceleration * Globals.time.elapsed;
			inertia.X *= decelerationFactor;
			inertia.X = MathHelper.Clamp(inertia.X, -moveSpeed, moveSpeed);

			// Negative input sets facingRight and positive input clears it. Draw flips the sprite
			// when facingRight is false.
			if (amt < -.1f)
				facingRight = true;
			if (amt > .1f)
				facingRight = false;
		}

		public virtual void Draw()
		{
			// Besides drawing, this writes back to position, keeping the character within x 5–295.
			position.X = MathHelper.Clamp(position.X, 5, 295);
			Rectangle pos = new Rectangle((int)position.X, (int)(position.Y - charHeight), charWidth, charHeight);
			// Sheet cells are 32x56: frame picks the column and animation picks the row,
			// regardless of the current charWidth and charHeight.
			Rectangle src = new Rectangle(32 * (int)frame, 56 * animation, 32, 56);
			SpriteEffects fx = SpriteEffects.None;
			if (!facingRight)
				fx = SpriteEffects.FlipHorizontally;

			Globals.spriteBatch.Draw(spritesheet, pos, src, tint, 0, Vector2.Zero, fx, 0);
		}
	}
}
