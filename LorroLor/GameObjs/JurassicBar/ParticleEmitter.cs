/*
 * Emits particles from the emitter's position and animates them. While active, it adds at most one
 * particle per Update once emissionDelay has passed, with speed, heading, scale and spin drawn
 * from the Properties ranges. Each Update moves, spins, slows and fades every particle, then drops
 * those past their lifetime. Draw renders them centred on the texture. Properties is a class, so
 * an emitter built with one sees later changes made to that same object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.JurassicBar
{
  public class Properties
  {
    /// <summary>
    /// Only one particle is added per Update, so a delay shorter than a frame still gives one
    /// particle per frame.
    /// </summary>
    public float emissionDelay = 0.05f;
    public Vector2 gravity = Vector2.Zero;
    public float minAngle = 0f, maxAngle = (float)Math.PI * 2f;
    public float minSpeed = 2f, maxSpeed = 5f;
    public float minScale = 0.5f, maxScale = 2f; //scale is a multiplier.
    /// <summary>
    /// Both default to 0, so particles do not spin.
    /// </summary>
    public float minTurn, maxTurn;
    public float decelerationFactor = 0.99f;
    public float lifeTime = 1.5f;
    /// <summary>
    /// 0 keeps particles fully opaque. Otherwise alpha is 1 - (age/lifeTime)^(1/|order|). Order 1
    /// fades linearly; order 2 at half life gives about 0.29.
    /// </summary>
    public float fadeOutOrder = 0f;
  }
  
  public class ParticleEmitter : GameObject
  {
    public bool active = true;
    public Texture2D particleTexture;

    
    
    private struct Particle
    {
      public float lifeTime;

      /// <summary>
      /// Inertia starts at zero and gains gravity once per Update, not scaled by elapsed time.
      /// </summary>
      public Vector2 position, inertia;
      public float speed, angle, rotation, turn;
      public float alpha; //float: 0 to 1; alpha
      public Color tint; //including base colour
      public float scale;
      
      public bool alive;
    }
    
    private List<Particle> particles;
    
    private float lastParticleTime;
    
    private Properties properties;
    
    public ParticleEmitter()
    {
      particles = new List<Particle>();
      
      properties = new Properties();
    }
    
    public ParticleEmitter(Properties properties)
      : this()
    {
      this.properties = properties;
    }
    
    public override void Update()
    {
      if (active && Globals.time.time - lastParticleTime > properties.emissionDelay)
      {
        AddParticle();
      }
      
      for (int i = 0; i < particles.Count; i++)
      {
        // Particle is a struct, so this is a copy; writing it back below is what keeps the
        // changes.
        Particle p = particles[i];
        
        p.lifeTime += Globals.time.elapsed;
        
        // Rotating the unit X vector by the angle gives (cos, sin), so the particle moves speed
        // units along its heading.
        p.position = p.position + p.speed * Vector2.Transform(Vector2.UnitX, Matrix.CreateRotationZ(p.angle));
        p.position = p.position + p.inertia;
        p.inertia = p.inertia + properties.gravity;
        p.rotation += p.turn;
        
        p.alpha = properties.fadeOutOrder == 0f ? 1f :
                  1f - (float) Math.Pow(p.lifeTime / properties.lifeTime, 1f / Math.Abs(properties.fadeOutOrder));
        p.tint.A = (byte)(255f * p.alpha);
        // The speed is multiplied each Update, so 0.99 loses about 1% per frame.
        p.speed = p.speed * properties.decelerationFactor;
        
        if (p.lifeTime > properties.lifeTime) p.alive = false;
        
        particles[i] = p;
      }
      
      // Rebuilding the list drops dead particles without changing the indices while the loop runs.
      particles = particles.Where(p => p.alive).ToList();
    }
    
    private float RandomValue(float min, float max)
    {
      return (float) Globals.random.NextDouble() * (max - min) + min;
    }
    
    public override void Draw(Camera camera)
    {
      Vector2 origin = new Vector2(particleTexture.Width, particleTexture.Height) / 2f;
      
      foreach (Particle p in particles)
      {
        Globals.spriteBatch.Draw(particleTexture, p.position, null, p.tint, p.rotation, origin, p.scale, SpriteEffects.None, 0f);
      }
    }
    
    private void AddParticle()
    {
      // Recording the time here makes the delay count from the latest emission.
      lastParticleTime = Globals.time.time;
      
      Particle p = new Particle();
      p.speed = RandomValue(properties.minSpeed, properties.maxSpeed);
      p.angle = RandomValue(properties.minAngle, properties.maxAngle);
      p.position = position;
      p.alpha = 1f;
      p.tint = Color.White;
      p.scale = RandomValue(properties.minScale, properties.maxScale);
      p.turn = RandomValue(properties.minTurn, properties.maxTurn);
      
      p.alive = true;
      
      particles.Add(p);
    }
  }
}
