/*
 * Keeps a 2D view whose offset and zoom ease toward requested targets, and maps world positions to
 * screen positions. Callers set targets through SetCentre, SetTopLeft, centre or zoom. Each Update
 * then moves the live values part of the way to those targets, or straight to them when
 * smoothMovement is off. Transform reads the live values, so it lags behind the targets until
 * enough updates have run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.GameObjs.JurassicBar
{
    public class Camera
    {
        private Vector2 offset = Vector2.Zero;
        private Vector2 offsetTarget = Vector2.Zero;
        private float _zoom = 1f;
        private float zoomTarget = 1f;
        public bool smoothMovement = true;

        // How many iterations it takes for the camera to move. Smaller numbers are more responsive.
        private float _smoothVal = 5f; // DO NOT SET TO NEGATIVE
        
        public Camera()
        {
        }

        public void Update()
        {
            if (smoothMovement)
            {
                // This is a weighted average. With _smoothVal at 5, each update covers one sixth
                // of the remaining gap, so an offset of 0 heading for a target of 60 becomes 10,
                // then about 18.3. A value of 0 makes it jump straight to the target.
                offset = (offset*_smoothVal + offsetTarget) / (_smoothVal + 1);
                _zoom = (_zoom*_smoothVal + zoomTarget) / (_smoothVal+1f);
            }
            else
            {
                offset = offsetTarget;
                _zoom = zoomTarget;
            }
        }

        public float zoom
        {
            // Returns the target zoom, not the one in use. Read currentZoom for the value that
            // Transform applies.
            get { return zoomTarget; }
            set
            {
                if (value <= 0f)
                {
                    throw new ArgumentOutOfRangeException("Zoom must be greater than zero.");
                }
                zoomTarget = value;
            }
        }

        private Vector2 screenCentre
        {
            get
            {
                return (new Vector2(Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT)) / 2f;
            }
        }

        public void SetCentre(Vector2 centre)
        {
            offsetTarget = centre - screenCentre;
        }

        public void SetTopLeft(Vector2 topLeft)
        {
            offsetTarget = topLeft;
        }

        public float currentZoom
        {
            get { return _zoom; }
        }

        public float smoothDelay
        {
            get { return _smoothVal; }
            set
            {
                if (value < 0f)
                {
                    throw new ArgumentOutOfRangeException("Smooth delay must be non-negative.");
                }
                _smoothVal = value;
            }
        }
        
        public Vector2 centre
        {
            // The getter reads the live offset, but the setter only moves the target, so a set
            // followed by a get can return a different point.
            get { return (offset+screenCentre); }
            set { SetCentre(value); }
        }
        public Vector2 Transform(Vector2 absolute)
        {
            // Scales the distance from the view centre by the zoom and places it around the screen
            // centre. At zoom 2, a point 10 units right of the view centre lands 20 pixels right
            // of the screen centre.
            Vector2 displacement = absolute - centre;
            Vector2 zoomed = displacement * currentZoom;
           return screenCentre + zoomed;
      }
    }
}
