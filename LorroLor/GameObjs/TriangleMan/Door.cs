/*
 * A door that is open only when no Coin in the level's object list reports Active as true. The
 * check reruns on every Update. Its tile column is 8 when open and 6 when closed. GetParam exposes
 * only "State" and returns null for anything else. SetParam ignores every value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
  public class Door : GameObject
  {
    private bool state;
    private List<GameObject> objectsState;
    
    public Door(Vector2 position)
      : base(position)
    {
      state = false;
    }
    
    public override object GetParam(string param)
    {
      switch (param)
      {
        case "State":
          return state;
      }
      
      return null;
    }
    
    public override void SetParam(string param, object value)
    {
      
    }
    
    public override void Update(Level level, List<GameObject> objects)
    {
      objectsState = objects;
      
      // The door starts each check as open; any active coin closes it.
      state = true;
      foreach (GameObject obj in objects)
      {
        if (obj.GetType() == typeof(Coin))
        {
          if ((bool)obj.GetParam("Active") == true)
          {
            state = false;
          }
        }
      }
    }
    
    //Required override methods
    public override Vector2 GetTile()
    {
      return new Vector2(6 + (state ? 2 : 0), 1);
    }
    public override Vector2 GetSize()
    {
      return new Vector2(32, 32);
    }
  }
}
