/*
 * Holds the objects of one screen, binding each to that screen, updating them, removing destroyed
 * ones and drawing them in one sprite batch ordered by Y.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorroLor.Screens.JurassicBar;
using Microsoft.Xna.Framework;


namespace LorroLor.GameObjs.JurassicBar
{
    class GameObjectGroup : IEnumerable
    {
        List<GameObject> objects;

        GameScreen parentScreen;

        public GameObjectGroup(GameScreen parent)
        {
            this.parentScreen = parent;
            this.objects = new List<GameObject>();
        }

        public void LoadContent()
        {
            this.objects.ForEach(delegate(GameObject obj)
            {
                obj.LoadContent();
            });
        }

        public void Add(GameObject gameObject, bool loadContent)
        {
            // Each object is bound to the owning screen before its content loads.
            gameObject.parent = this.parentScreen;

            if (loadContent)
                gameObject.LoadContent();

            this.objects.Add(gameObject);
            // Sorting after each add uses GameObject's default comparison.
            this.objects.Sort();
        }

        public void UpdateObjects()
        {
            this.objects.ForEach(delegate(GameObject obj)
            {
                obj.UpdateBase();
            });

            if (this.objects.Any(obj => obj.destroyed))
            {
                // Destroyed objects are removed only after every object has updated, by rebuilding
                // the list.
                this.objects = this.objects.Where(obj => !obj.destroyed).ToList();
            }
        }

        public void DrawObjects(Camera camera)
        {
            if (this.objects.Count == 0)
                return;

            // A missing camera is replaced by a default one.
            if (camera == null)
                camera = new Camera();

            //Sort objects by height
            this.objects = this.objects.OrderBy(o => o.position.Y).ToList();

            // After the Y sort, which replaces the order set by Add, objects lower on screen draw
            // last and overlap those above them; an empty group returns before Begin.
            Globals.spriteBatch.Begin();
            this.objects.ForEach(delegate(GameObject obj)
            {
                obj.Draw(camera);
            });
            Globals.spriteBatch.End();
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        #endregion
    }
}
