/*
 * A Character with three specials: a ground teleport that leaves a fading ghost, a clone burst
 * drawn as four translucent copies, and an air stomp that hovers briefly before diving. Input only
 * sets the wanna flags, from buttons for a human or from timers and distance for the AI;
 * UpdateChar acts on those flags and runs the cooldowns. clonePositions is shared: slot 0 holds
 * the absolute X left behind by a teleport, while all four slots hold relative offsets during
 * cloning. Draw decides which meaning applies by checking cloneTimer first.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.Bop
{
	public class Mask : GameObjs.Bop.Character
	{
		float idleBop = 0;
		bool wannastomp = false;
		bool stomping = false;
		bool wannaTeleport = false;
		bool wannaClone = false;

		bool showStompLines = false;

		float stompTimer = 0;
		float teleportTimer = 0;
		float cloneTimer = 0;
		/// <summary>
		/// AI cooldowns count up from a positive start and reset to 0 (ready) once past their
		/// limit. Starting AIcloneTimer at 1 delays the first AI clone by about 9 s.
		/// </summary>
		float AIteleportTimer = 0;
		float AIcloneTimer = 1;

		float[] clonePositions;
		bool cloneFacingRight;

		public Mask(int i, bool alt) : base(i)
		{
			moveSpeed = 120;
			jumpStrength = 700;

			clonePositions = new float[4];
			if (alt)
				spritesheet = Globals.content.Load<Texture2D>("Images/MaskSpritesheet2");
			else
				spritesheet = Globals.content.Load<Texture2D>("Images/MaskSpritesheet");
		}

		#region updating
		protected override void UpdateCharHuman()
		{
			wannaTeleport = Globals.controls.IsButtonJustPressed(activePlayer, Microsoft.Xna.Framework.Input.Buttons.X);
			// One B press arms both flags: the clone only acts on the ground and the stomp only
			// acts in the air.
			wannaClone = wannastomp = Globals.controls.IsButtonJustPressed(activePlayer, Microsoft.Xna.Framework.Input.Buttons.B);

			base.UpdateCharHuman();
		}

		protected override void UpdateChar(Character other)
		{
			animation = 0;
			if (this.inertia.Y <= 0)
			{
				showStompLines = false;
			}

			if (IsState(PlayerState.OnGround))
			{
				showStompLines = false;
				// if teleport pressed and not in cooldown
				if (wannaTeleport && teleportTimer <= 0 && cloneTimer <= 0)
				{
					// remember clone positions
					clonePositions[0] = position.X;
					if (facingRight)
					{
						cloneFacingRight = true;
					}
					else
					{
						cloneFacingRight = false;
					}

					 // teleport 160 horiozntal units
					if (position.X < 150)
					{
						this.position.X += 160 + Globals.random.Next(20);
					}
					else
					{
						this.position.X -= 160 - Globals.random.Next(20);
					}
					teleportTimer = 2;
					wannaTeleport = false;
					Globals.audio.PlaySound("maskmagic");
				}
				if (wannaClone && cloneTimer <= 0 && !cloned)
				{
					cloned = true;
					for (int i = 0; i < 4; i++)
					{
						// Offsets are -48, -24, 0, 24 or 48, and the real mask also shifts by -24,
						// 0 or 24, so it blends in among its copies.
						clonePositions[i] = Globals.random.Next(-2, 3) * 24;
					}
					this.position.X += Globals.random.Next(-1, 2) * 24;
					cloneTimer = 2;
					wannaClone = false;
				}

				// basic horizontal movement animations
				if (Math.Abs(inertia.X) < 60)
				{
					// Idle ping-pong: idleBop runs 0–6 at 5 per second. Below 4 it is used
					// directly; above 4, 6.99 - idleBop counts back down, so the columns go
					// 0,1,2,3,2,1.
					idleBop += Globals.time.elapsed * 5;
					idleBop %= 6;

					if (idleBop < 4)
						frame = idleBop;
					else
						frame = 6.99f - idleBop;
				}
				else
				{
					animation = 1;
					// Running frames speed up with movement: at 120 px/s the animation advances 12
					// frames per second across 4 columns.
					idleBop += Math.Abs(inertia.X) * Globals.time.elapsed / 10;
					idleBop %= 4;
					frame = idleBop;
				}
			}
			else    // in air
			{
				animation = 2;
				frame = 0;
				if (showStompLines)
				{
					frame = 1;
				}
				// stompTimer == 0 means idle. The tiny .001 start is what lets the counter below
				// begin running.
				if (wannastomp && !stomping && stompTimer == 0)
				{
					//Stop moving in air for brief amount of time
					windresistance.Y = this.inertia.Y = 0;
					//start stomp
					stompTimer = .001f;
					Globals.audio.PlaySound("stomp");
				}
			}

			if (teleportTimer > 0)
				teleportTimer -= Globals.time.elapsed;
			// cloned clears as soon as the clone cooldown has run out, which allows the next
			// clone.
			if (cloneTimer > 0)
				cloneTimer -= Globals.time.elapsed;
			else if (cloneTimer <= 0)
				cloned = false;

			// -------------------------- special movement -----------------
			if (stompTimer > .2f)
			{
				stomping = true;
				wannastomp = false;
				// allow mask to move again, but downwards
				windresistance.Y = windresistance.X = .99f;
				this.inertia.Y = 500;
				// reset stomp timer
				stompTimer = 0;
				animation = 2;     // always show animation while stomping
				showStompLines = true;
			}
			else if (stompTimer > 0)
				stompTimer += Globals.time.elapsed;


			if (IsState(PlayerState.OnGround))
			{
				stomping = false;
			}
		}

		protected override void UpdateCharAI(Character other)
		{
			if (AIcloneTimer > 10)
			{
				AIcloneTimer = 0;
			}
			else if (AIcloneTimer > 0)
				AIcloneTimer += Globals.time.elapsed;
			if (AIteleportTimer > 5)
			{
				AIteleportTimer = 0;
			}
			else if (AIteleportTimer > 0)
				AIteleportTimer += Globals.time.elapsed;
			// The AI stomps when airborne within 20 px horizontally of the other, provided no
			// stomp is pending or running.
			if (!IsState(PlayerState.OnGround) && Math.Abs(position.X - other.Position.X) < 20 && stomping == false && stompTimer <= 0 && wannastomp == false)
			{
				wannastomp = true;
			}
			if (this.IsState(PlayerState.OnGround) && teleportTimer <= 0 && mood == AIMood.Dodging && AIteleportTimer <= 0)
			{
				// Starting above 0 starts the 5 s teleport cooldown.
				AIteleportTimer = .1f;
				wannaTeleport = true;
			}
			if (this.IsState(PlayerState.OnGround) && cloneTimer <= 0 && AIcloneTimer <= 0)
			{
				AIcloneTimer = .1f;
				wannaClone = true;
			}
			base.UpdateCharAI(other);
		}

		#endregion

		public override void Draw()
		{
			if (cloneTimer > 0)
			{
				// Clone alpha is 100 * cloneTimer, fading from 200 to 0 over the 2 s cooldown. The
				// copies use the live frame and animation.
				Color cloneTint = Color.FromNonPremultiplied(tint.R, tint.G, tint.B, (int)(100 * cloneTimer));
				SpriteEffects fx = SpriteEffects.None;
				Rectangle src = new Rectangle(32 * (int)frame, 56 * animation, 32, 56);

				if (!facingRight)
					fx = SpriteEffects.FlipHorizontally;

				for (int i = 0; i < 4; i++)
					Globals.spriteBatch.Draw(spritesheet, new Rectangle((int)(position.X + clonePositions[i]), (int)(position.Y - charHeight), charWidth, charHeight), src, cloneTint, 0, Vector2.Zero, fx, 0);
			}
			else if (teleportTimer > 0)
			{
				// Ghost alpha is teleportTimer² / 4 * 100: 100 at 2 s and 25 at 1 s. The ghost is
				// drawn on the floor at the old X using the first sprite cell.
				Color cloneTint = Color.FromNonPremultiplied(tint.R, tint.G, tint.B, (int)(teleportTimer/4 * teleportTimer * 100));
				SpriteEffects fx = SpriteEffects.None;
				if (!cloneFacingRight)
					fx = SpriteEffects.FlipHorizontally;

				Globals.spriteBatch.Draw(spritesheet, new Rectangle((int)clonePositions[0], worldBottom - charHeight, charWidth, charHeight), new Rectangle(0, 0, 32, 56), cloneTint, 0, Vector2.Zero, fx, 0);
			}

			// The real mask is drawn last, so it appears over its clones and its ghost.
			base.Draw();
		}
	}
}
