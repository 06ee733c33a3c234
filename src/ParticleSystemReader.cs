/*
 * Rebuilds a ParticleSystem from compiled content by reading its settings in a fixed sequence, so
 * the bytes must have been written in exactly this order and with these types.
 */
using Microsoft.Xna.Framework.Content;

namespace Hexement
{
    public class ParticleSystemReader : ContentTypeReader<ParticleSystem>
    {

        protected override ParticleSystem Read(ContentReader input,ParticleSystem existingInstance)
        {
                // C# evaluates object-initializer entries and constructor arguments left to right,
                // so the listing order is the binary layout. Each colour is four bytes passed as
                // red, green, blue and alpha. The emitter goes through ReadObject and its own
                // registered reader. The two strings are kept as text. existingInstance is
                // ignored, and every call returns a new object.
                return new ParticleSystem()
                {
                    Loop = input.ReadBoolean(),
                    TotalNumberParticles = input.ReadInt32(),
                    BirthRate = input.ReadInt32(),
                    Position = input.ReadVector3(),
                    Emitter = input.ReadObject<Emitter>(),
                    DragForce = input.ReadSingle(),
                    Gravity = input.ReadVector3(),
                    ParticleMinimumAge = input.ReadSingle(),
                    ParticleMaximumAge = input.ReadSingle(),
                    ParticleInitialSize = input.ReadSingle(),
                    ParticleFinalSize = input.ReadSingle(),
                    ParticleInitialColor = new Microsoft.Xna.Framework.Graphics.Color(input.ReadByte(), input.ReadByte(), input.ReadByte(), input.ReadByte()),
                    ParticleFinalColor = new Microsoft.Xna.Framework.Graphics.Color(input.ReadByte(), input.ReadByte(), input.ReadByte(), input.ReadByte()),
                    ParticleMinimumSpeed = input.ReadSingle(),
                    ParticleMaximumSpeed = input.ReadSingle(),
                    ParticleMinimumAcceleration = input.ReadSingle(),
                    ParticleMaximumAcceleration = input.ReadSingle(),
                    ParticleMinimumMass = input.ReadSingle(),
                    ParticleMaximumMass = input.ReadSingle(),
                    SBlend = input.ReadString(),
                    TextureName = input.ReadString()
                };
        }
    }
}
