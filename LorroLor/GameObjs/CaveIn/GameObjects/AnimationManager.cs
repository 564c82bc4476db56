using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    /// <summary>
    /// Steps through a rectangular sprite sheet between a start frame and an end frame, looping. A
    /// sheet must be loaded before Update, or the division by totalColumns fails.
    /// </summary>
    public class AnimationManager
    {
        public Texture2D texture;
        public int totalRows, totalColumns, totalFrames;

        private int drawFrameStart, drawFrameEnd;
        private float drawFrame, frameRate;
        private float frameWidth, frameHeight;
        private Vector2 frameSize;
        private Rectangle drawRect;

        private Texture2D collBoxTex;

        /// <summary>
        /// Gets the amount of frames this thing has per second
        /// Use like such: FrameRate = 10.0f;
        /// </summary>
        public float FrameRate
        {
            get { return frameRate; }
            // Stored scaled by 0.01 and rescaled by 100 in Update, so the net advance is the value
            // times the elapsed seconds.
            set { frameRate = value * 0.01f; }
        }
        /// <summary>
        /// Getter to get the width of one frame
        /// </summary>
        public float FrameWidth { get { return frameWidth; } }
        /// <summary>
        /// Getter to get the height of one frame
        /// </summary>
        public float FrameHeight { get { return frameHeight; } }
        /// <summary>
        /// Getter to get the size of one frame
        /// </summary>
        public Vector2 FrameSize { get { return frameSize; } }
        /// <summary>
        /// Getter to get the source rectangle to use when drawing individual frames
        /// </summary>
        public Rectangle DrawRect { get { return drawRect; } }

        public AnimationManager()
        {
            collBoxTex = Globals.content.Load<Texture2D>("pixel");
        }

        /// <summary>
        /// Updates the values of shit so it looks like animation
        /// </summary>
        public void Update(GameObject obj)
        {
            // Get start and end source rectangles
            // Source rectangles are nifty things that tell the SpriteBatch what part of the texture to use when drawing
            // First we're going to make a source rectangle that only has one frame to use

            // Get the frame to use
            drawFrame += frameRate * 100 * Globals.time.elapsed;
            // When the range changes, a frame below the new start jumps to the start, and a frame
            // past the end wraps back to the start.
            if ((int)drawFrame < drawFrameStart)
            {
                // This code gets run if the frame is under the start frame. It checks
                // against the start frame because you can't have a start frame anywhere
                // before the animation. The start and end frames are used to stay in one row.
                drawFrame = drawFrameStart;
            }
            if ((int)drawFrame > drawFrameEnd)
            {
                // This code gets run if the toDraw frame is bigger than the end frame
                // The frame needs to be reset if it's over the end frame because animations can loop.
                // I want this animation to loop.
                drawFrame = drawFrameStart;
            }

            // Next, the start location must be figured out by a little bit of math
            drawRect = new Rectangle((int)drawFrame % totalColumns * (int)frameWidth, (int)drawFrame / totalColumns * (int)frameHeight,
                (int)frameWidth, (int)frameHeight);
        }

        /// <summary>
        /// Draws the current frame
        /// </summary>
        /// <param name="obj">Object whose position, origin, rotation, color and flip are used</param>
        /// <param name="camera">Camera offset to subtract from the position</param>
        public void Draw(GameObject obj, Vector2 camera)
        {
            Globals.spriteBatch.Draw(texture, obj.Position - camera, drawRect, obj.objectColor,
                obj.Rotation, obj.Origin, 1, (obj.HorFlip ? SpriteEffects.FlipHorizontally : SpriteEffects.None), 0);
        }

        /// <summary>
        /// Pass a sprite sheet with rows and columns
        /// </summary>
        /// <param name="tex">2D Texture</param>
        /// <param name="rows">Rows in the sprite sheet</param>
        /// <param name="columns">Columns in the sprite sheet</param>
        public void LoadNewSpriteSheet(Texture2D tex, int rows, int columns)
        {
            // Get values
            texture = tex;
            totalRows = rows;
            totalColumns = columns;
            totalFrames = rows * columns;

            // Calculate frame size
            frameWidth = texture.Width / totalColumns;
            frameHeight = texture.Height / totalRows;
            frameSize = new Vector2(frameWidth, frameHeight);

            // Reset start and end frames
            drawFrameStart = drawFrameEnd = 0;
            drawFrame = 0;
        }

        /// <summary>
        /// Sets draw frames
        /// </summary>
        /// <param name="start">Frame to start at</param>
        /// <param name="end">Frame to end at</param>
        public void SetDrawFrames(int start, int end)
        {
            // The current frame is kept, so switching ranges mid-animation relies on the clamp in
            // Update.
            drawFrameEnd = end;
            drawFrameStart = start;
        }

        /// <summary>
        /// Sets the draw frames and current frames, used to setup things when you activate an animation
        /// </summary>
        /// <param name="start">Frame to start at</param>
        /// <param name="end">Frame to end at</param>
        /// <param name="frame">Frame to set current frame to</param>
        public void SetDrawFrames(int start, int end, int frame)
        {
            drawFrame = frame;
            drawFrameEnd = end;
            drawFrameStart = start;
        }
    }
}
