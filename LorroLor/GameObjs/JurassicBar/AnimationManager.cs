/*
 * Keeps named sprite sheets, each a texture with a row count and a frames-per-row count, and draws
 * one frame of the active sheet for a game object with a faint shadow. The first sheet added
 * becomes active on its own. The frame and row setters wrap out-of-range values back into range.
 * Per-row limits set by SetRowLimit override the sheet's frame count for frame wrapping. The
 * wrapped property reports whether the last frame assignment wrapped, so a caller can detect a
 * finished loop. Draw combines the object's position, height, depth, tint, facing and flip flags
 * with the camera transform and zoom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.JurassicBar
{
  public class AnimationManager
  {
    private struct SpriteSheet
    {
      public Texture2D texture;
      public int rows;
      public int frames;
    }
    /// <summary>
    /// When not white, this overrides the object's own tint in Draw.
    /// </summary>
    public Color tint;
    
    private string _activeSpriteSheet = "";
    
    private Dictionary<string, SpriteSheet> textures;
    protected Vector2 screenPos;
    
    private bool _wrapped = false;
    
    public bool frameWrap = true;
    /// <summary>
    /// This is the fraction of the frame width a left-facing sprite mirrors around. At 0.5 there is
    /// no shift; at 0.75 the sprite moves right by half a frame width.
    /// </summary>
    public float flipLine = 0.5f;
    
    /// <summary>
    /// Maps a row index to the number of frames used in that row, for sheets with uneven rows.
    /// </summary>
    private Dictionary<int, int> rowLength;

    public bool wrapped { get { return _wrapped; } }

    public string activeSpriteSheet
    {
      get
      {
        return _activeSpriteSheet;
      }
      set
      {
        if (textures.ContainsKey(value))
        {
          _activeSpriteSheet = value;
        }
        else if (!Globals.safeMode) throw new ArgumentException("No spritesheet named " + value + ".");
      }
    }
    
    private float _frame;
    public float frame
    {
      get { return _frame; }
      set
      {
        _wrapped = false;
        // frameWrap does not apply here; the frame always wraps. Example: 8 frames and value 9.5
        // give 1.5 with wrapped true, and -1 gives 7.
        int currentRowLength = activeSpriteSheetStruct.frames;
        if (rowLength.Keys.Contains((int)_row))
        {
          currentRowLength = rowLength[(int)_row];
        }
          
        if (value >= 0f && value < currentRowLength)
        {
          _frame = value;
        }
        else
        {
          _wrapped = true;
          _frame = value;
          while (_frame < 0f) _frame += currentRowLength;
          // Float modulo keeps the fractional part, so animation speed can stay fractional.
          _frame %= currentRowLength;
        }
      }
    }
    
    private float _row;
    public float row
    {
      get { return _row; }
      set
      {
        // Row accepts fractions; Draw truncates it to an int.
        if (value >= 0 && value < activeSpriteSheetStruct.rows)
        {
          _row = value;
        }
        
        else if (!frameWrap && !Globals.safeMode)
          throw new ArgumentOutOfRangeException("Row number must be between 0 and " + activeSpriteSheetStruct.rows + ". " + value + " was passed.")
        ;
        else
        {
          // This branch also wraps when frameWrap is false but safe mode is on. Example: 4 rows
          // and value -1 give -1 % 4 = -1, which then becomes 3.
          _row = value % activeSpriteSheetStruct.rows;
          if (_row < 0f) _row += activeSpriteSheetStruct.rows;
        }
      }
    }
    
    private int frameWidth
    {
      get { return activeSpriteSheetStruct.texture.Width / activeSpriteSheetStruct.frames; }
    }
    private int frameHeight
    {
      get { return activeSpriteSheetStruct.texture.Height / activeSpriteSheetStruct.rows; }
    }
    
    public Vector2 frameSize
    {
      get { return new Vector2(frameWidth, frameHeight); }
    }
    
    private SpriteSheet activeSpriteSheetStruct
    {
      get
      {
        // An unknown or empty name yields a default sheet with no texture and zero counts. Draw
        // avoids this by returning early while no sheet is active.
        if (textures.Keys.Contains(_activeSpriteSheet)) return textures[_activeSpriteSheet];
        
        return new SpriteSheet();
      }
    }
    
    public AnimationManager()
    {
      textures = new Dictionary<string, SpriteSheet>();
      rowLength = new Dictionary<int, int>();
      
      tint = Color.White;
    }

    public void SetRowLimit(int row, int frames)
    {
      
      // Dictionary.Add throws if the row already has a limit.
      rowLength.Add(row, frames);
    }

    public void AddSpriteSheet(string name, Texture2D texture, int rows, int frames)
    {
      // Adding an existing name again keeps the original sheet unchanged.
      if (!textures.ContainsKey(name))
      {
        SpriteSheet spriteSheet = new SpriteSheet();
        spriteSheet.texture = texture;
        spriteSheet.rows = rows;
        spriteSheet.frames = frames;

        textures[name] = spriteSheet;
      }
      // Auto set new one if nothing was loaded yet
      if (textures.Count == 1)
      {
        activeSpriteSheet = name;
      }
    }
    
    public List<string> GetSpriteSheetNames()
    {
      return textures.Keys.ToList();
    }
    
    public void Draw(GameObject obj, Camera camera, float height)
    {
      if (activeSpriteSheet == "")
        return;
      
      // Height lifts the sprite above the object's ground position before the camera transform.
      screenPos = camera.Transform(obj.position - new Vector2(0, height));

      float zoom = camera.currentZoom * obj.scale;
      // Example: 64×64 frames, frame 2.7 and row 1 give the source (128, 64, 64, 64).
      Rectangle source = new Rectangle((int)frame * frameWidth,
                                      (int)row * frameHeight,
                                      frameWidth,
                                      frameHeight);

      SpriteEffects effects = SpriteEffects.None;
      
      if (obj.direction == FacingDirection.Left)
      {
        effects |= SpriteEffects.FlipHorizontally;
        // This keeps a mirrored sprite aligned when its pivot is off-centre.
        screenPos.X += (2.0f * (flipLine - 0.5f) * frameWidth);
      }
      if (obj.upsideDown)
      {
        effects |= SpriteEffects.FlipVertically;
      }
      
      //Prevent sprite jiggering
      screenPos.X = (int) screenPos.X;
      screenPos.Y = (int) screenPos.Y;
      
      Color tmpTint = obj.Tint;
      if (this.tint != Color.White)
        tmpTint = this.tint;
        
      float drawOrder = obj.Depth;
      
      //Z-order fighting. The items at the same depth will instead be
      //drawn in a random order. If depth is under 0.5, it will be placed first, if above, last.
      if (drawOrder < 0.5f)
        drawOrder += ((float) Globals.random.NextDouble()) * 0.000001f;
      else
        drawOrder -= ((float) Globals.random.NextDouble()) * 0.000001f;
      
      //Shadow
      Rectangle bbox = obj.boundingBox;
      bbox.X = (int) (bbox.X + obj.origin.X);
      bbox.Y = (int) (bbox.Y + obj.origin.Y);
      // Negative inflation shrinks each side, so the shadow loses 30% of its width and 70% of its
      // height overall.
      bbox.Inflate((int) (-bbox.Width * 0.15f), (int) (-bbox.Height * 0.35f));
      // The shadow is raised by 8% of the frame height and then placed horizontally from the
      // object's position.
      bbox.Y = (int) (bbox.Y - frameHeight * 0.08f);
      bbox.X = (int) (obj.position.X - obj.origin.X + 0.75f * bbox.Width);
      
      if (obj.direction == FacingDirection.Left)
      {
        bbox.X += (int) (frameWidth * (flipLine - 0.5f));
      }
      else
      {
        bbox.X -= (int) (frameWidth * (0.5f - flipLine));
      }
        
      // The shadow is drawn white at 15% opacity with origin (64, 64) at layer depth 1.
      Globals.spriteBatch.Draw(obj.shadow,
                               bbox,
                               null,
                               Color.White * 0.15f,
                               0f,
                               new Vector2(64),
                               SpriteEffects.None,
                               1f);
      
      Globals.spriteBatch.Draw(activeSpriteSheetStruct.texture, screenPos, source, tmpTint, obj.rotation,
                               obj.origin, zoom, effects, drawOrder);
      
    }
  }
}
