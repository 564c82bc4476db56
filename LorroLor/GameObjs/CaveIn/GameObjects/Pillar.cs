/*
 * Moves a cave pillar up and down. While moving, it drifts toward a target height that is
 * re-picked at random and stays within 100 units of its start height and within y 260 to 1000. Any
 * overlap with a roof or rock object halts that drift. While falling, it accelerates downward
 * until y reaches 2000. The collision box is rebuilt from the current position before any
 * movement, so it lags the drawn pillar by one update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
	public class Pillar : GameObject
	{
		Texture2D pillarTex;

		public bool moving;
		public bool canFall;
		public bool falling;

		float initialHeight;
		float destinationHeight;
		float moveTimer;

		public Pillar(Vector2 pos, bool canMove, bool falls)
		{
			type = ObjectType.Pillar;
			origin = new Vector2(32, 16);
			position = pos;
			destinationHeight = pos.Y;
			initialHeight = pos.Y;
			moving = canMove;
			canFall = falls;

			drawOrder = 90;
			LoadContent();
		}

		public override void LoadContent()
		{
            pillarTex = Globals.content.Load<Texture2D>("gfx/Objects/Pillars");
			Initialize();
		}

		void Initialize()
		{
			animations.LoadNewSpriteSheet(pillarTex, 1, 1);
		}

		public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
		{
			collisionBox = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y), 128, 600);

			if (moving)
			{
				bool stopLifting = false;
				foreach (GameObject obj in objectList)
				{
					if (obj.type == ObjectType.Roof || obj.type == ObjectType.Rock)
						if (obj.CollisionBox.Intersects(collisionBox))
							stopLifting = true;
				}

				// The timer drops 0.1 per 60 fps frame, so a reset value of 5 lasts about 50
				// frames. Because the timer starts at 0, the first update picks a target straight
				// away.
				moveTimer -= 0.1f * Globals.time.elapsed * 60f;
				if (moveTimer < 0)
				{
					moveTimer = 5;
					// Next excludes its upper bound, so each step is -200 to 199. Example: start
					// 300, roll +170 gives 470, which the first clamp cuts to 400 and the second
					// leaves alone.
					destinationHeight += Globals.random.Next(-200, 200);
					destinationHeight = MathHelper.Clamp(destinationHeight, initialHeight - 100, initialHeight + 100);
					destinationHeight = MathHelper.Clamp(destinationHeight, 260, 1000);
				}
				// The one-unit dead zone stops the pillar from jittering around its target. An
				// overlap blocks movement in both directions.
				if (destinationHeight > position.Y + 1 && !stopLifting)
					position.Y += Globals.time.elapsed * 60f;
				else if (destinationHeight < position.Y - 1 && !stopLifting)
					position.Y -= Globals.time.elapsed * 60f;
			}

			if (falling && position.Y < 2000)
			{
				// Gravity adds 0.3 to the velocity per 60 fps frame, scaled by elapsed time.
				velocity.Y += 0.3f * Globals.time.elapsed * 60f;
				position.Y += velocity.Y * Globals.time.elapsed * 60f;
			}

			base.Update(camera, speed, objectList);
		}
	}
}
