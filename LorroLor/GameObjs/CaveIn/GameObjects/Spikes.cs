/*
 * Cycles floor spikes between a lowered and a raised frame on a countdown timer, playing a sound
 * each time they rise. Half of all spikes start raised, chosen at random. The collision box is 30
 * high normally and 64 high for a single update right after the spikes rise from a lowering. That
 * happens because wasUntriggered is cleared on the update after the tall box is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
	public class Spikes : GameObject
	{
		public bool triggered;
        public bool wasUntriggered;
		/// <summary>
		/// At 0.3 per 60 fps frame, the first switch comes after about 17 frames.
		/// </summary>
		float timer = 5;
        Texture2D spikesTex;
		Texture2D pixel;
		Texture2D faderPixel = Globals.content.Load<Texture2D>(@"../Images/Faders/pixel");

		public Spikes(Vector2 pos)
		{
			type = ObjectType.Spikes;
			origin = new Vector2(16, 80);
			position = pos;
			drawOrder = 100;
            animations.FrameRate = 0;
			if (Globals.random.Next(2) == 0)
				triggered = true;
			LoadContent();
		}

		public override void LoadContent()
		{
            spikesTex = Globals.content.Load<Texture2D>("gfx/Objects/Spikes");
			pixel = Globals.content.Load<Texture2D>("pixel");

			Initialize();
		}

		void Initialize()
		{
			animations.LoadNewSpriteSheet(spikesTex, 1, 2);
			// Spikes that start raised show the raised frame.
			animations.SetDrawFrames(triggered ? 1 : 0, triggered ? 1 : 0);
		}

		public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
		{
			if ((triggered && wasUntriggered))
				collisionBox = new Rectangle((int)(position.X + origin.X / 4), (int)(position.Y - origin.Y), 48, 64);
			else
				collisionBox = new Rectangle((int)(position.X + origin.X / 4), (int)(position.Y - origin.Y), 48, 30);

            if (triggered)
                wasUntriggered = false;
            
            // The timer counts down 0.3 per 60 fps frame, scaled by the elapsed time.
            timer -= 0.3f * Globals.time.elapsed * 60f;
			if (timer < 0)
			{
				if (triggered)
				{
					triggered = false;
					animations.SetDrawFrames(0, 0);
					// Lowered for 40 / 0.3, about 133 frames at 60 fps.
					timer = 40;
                    wasUntriggered = true;
				}

				else
				{
					triggered = true;
					Globals.audio.PlaySound("spikes");
					animations.SetDrawFrames(1, 1);
					// Raised for 20 / 0.3, about 67 frames at 60 fps.
					timer = 20;
				}
			}

			base.Update(camera, speed, objectList);
		}
	}
}
