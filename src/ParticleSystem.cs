#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Hexement
{
    /// <summary>
    /// A single particle: where it is, how it moves, and how long it has lived.
    /// </summary>
    public class Particle
    {
        public Vector3 Position;
        public Vector3 Direction;
        public Vector3 Velocity;
        public float Acceleration;
        public float Mass;
        public float Age;
        public float LifeTime;
        public float Size;
        public Color Color;
    }

    /// <summary>
    /// The vertex of one point sprite, as DrawParticles sends it to the pointsprites effect.
    /// </summary>
    public struct PointSpriteVertexFormat
    {
        public Vector3 Position;
        public float PointSize;
        public Color Color;

        public PointSpriteVertexFormat(Vector3 position, float pointSize, Color color)
        {
            Position = position;
            PointSize = pointSize;
            Color = color;
        }

        public static readonly VertexElement[] Elements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
            new VertexElement(0, 16, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };
    }

    /// <summary>
    /// A particle system as ParticleSystemReader reads it. Particles are born at BirthRate per
    /// second from the Emitter at Position, up to TotalNumberParticles, and each lives between the
    /// minimum and maximum age. A system that loops keeps emitting; one that does not emits
    /// TotalNumberParticles in all and is no longer IsAlive once they are gone. The systems loaded
    /// from content are templates: the game registers their Clone or CloneEmitter.
    /// </summary>
    public class ParticleSystem
    {
        #region Fields

        public bool Loop;
        public int TotalNumberParticles;
        /// <summary>
        /// Particles born per second.
        /// </summary>
        public int BirthRate;
        public Vector3 Position;
        public Emitter Emitter;
        public float DragForce;
        public Vector3 Gravity;
        public float ParticleMinimumAge, ParticleMaximumAge;
        public float ParticleInitialSize, ParticleFinalSize;
        public Color ParticleInitialColor, ParticleFinalColor;
        public float ParticleMinimumSpeed, ParticleMaximumSpeed;
        public float ParticleMinimumAcceleration, ParticleMaximumAcceleration;
        public float ParticleMinimumMass, ParticleMaximumMass;
        /// <summary>
        /// "Additive" adds the particles to what is behind them; anything else blends them by
        /// their alpha.
        /// </summary>
        public string SBlend;
        public string TextureName;

        public int ID;
        public bool IsAlive = true;
        /// <summary>
        /// Explicit systems have their particles in world coordinates; the others are placed by
        /// Transform.
        /// </summary>
        public bool Explicit;
        public Matrix Transform = Matrix.Identity;
        public TerrainHexagon AttachedHex;
        public Texture2D Texture;
        public Blend SrcBlend, DstBlend;
        public List<Particle> Particles = new List<Particle>();
        /// <summary>
        /// The vertices of the particles, rebuilt by the manager after each Update.
        /// </summary>
        public PointSpriteVertexFormat[] particleCoords = new PointSpriteVertexFormat[0];

        // Particles born in all, and the part of a birth carried over to the next update
        int born;
        float births;

        #endregion

        #region Content and Cloning

        /// <summary>
        /// Loads the texture named by TextureName and picks the blend factors from SBlend.
        /// </summary>
        public void InitContent(ContentManager content)
        {
            Texture = content.Load<Texture2D>(TextureName);
            SrcBlend = Blend.SourceAlpha;
            DstBlend = SBlend == "Additive" ? Blend.One : Blend.InverseSourceAlpha;
        }

        /// <summary>
        /// A new system with the same settings and emitter, and particles of its own.
        /// </summary>
        public ParticleSystem Clone()
        {
            ParticleSystem clone = (ParticleSystem)MemberwiseClone();
            clone.Particles = new List<Particle>();
            clone.particleCoords = new PointSpriteVertexFormat[0];
            clone.born = 0;
            clone.births = 0;
            clone.IsAlive = true;
            return clone;
        }

        /// <summary>
        /// As Clone, with an emitter of its own, for systems that move.
        /// </summary>
        public ParticleSystem CloneEmitter()
        {
            ParticleSystem clone = Clone();
            clone.Emitter = Emitter.Clone();
            return clone;
        }

        #endregion

        #region Update

        float Range(float minimum, float maximum)
        {
            return MathHelper.Lerp(minimum, maximum, (float)Emitter.Random.NextDouble());
        }

        static byte Lerp(byte from, byte to, float amount)
        {
            return (byte)MathHelper.Lerp(from, to, amount);
        }

        /// <summary>
        /// Ages and moves the particles, then gives birth to new ones.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = Particles.Count - 1; i >= 0; i--)
            {
                Particle particle = Particles[i];
                particle.Age += seconds;
                if (particle.Age >= particle.LifeTime)
                {
                    Particles.RemoveAt(i);
                    continue;
                }
                // Drag slows light particles more than heavy ones; gravity pulls them all alike.
                particle.Velocity += (particle.Direction * particle.Acceleration - particle.Velocity * (DragForce / particle.Mass) + Gravity) * seconds;
                particle.Position += particle.Velocity * seconds;

                float life = particle.Age / particle.LifeTime;
                particle.Size = MathHelper.Lerp(ParticleInitialSize, ParticleFinalSize, life);
                particle.Color = new Color(Lerp(ParticleInitialColor.R, ParticleFinalColor.R, life), Lerp(ParticleInitialColor.G, ParticleFinalColor.G, life),
                    Lerp(ParticleInitialColor.B, ParticleFinalColor.B, life), Lerp(ParticleInitialColor.A, ParticleFinalColor.A, life));
            }

            births += BirthRate * seconds;
            Emitter.Position = Position;
            for (; births >= 1; births--)
            {
                if (Particles.Count >= TotalNumberParticles || (!Loop && born >= TotalNumberParticles))
                    continue;
                Vector3 position, direction;
                Emitter.EmittPosition(out position, out direction);
                float speed = Range(ParticleMinimumSpeed, ParticleMaximumSpeed);
                Particles.Add(new Particle()
                {
                    Position = position,
                    Direction = direction,
                    Velocity = direction * speed,
                    Acceleration = Range(ParticleMinimumAcceleration, ParticleMaximumAcceleration),
                    Mass = Range(ParticleMinimumMass, ParticleMaximumMass),
                    LifeTime = Range(ParticleMinimumAge, ParticleMaximumAge),
                    Size = ParticleInitialSize,
                    Color = ParticleInitialColor
                });
                born++;
            }

            if (!Loop && born >= TotalNumberParticles && Particles.Count == 0)
                IsAlive = false;
        }

        #endregion
    }
}
