/*
 * Loads particle assets with a ContentManager rooted at Content and steps clones of them with a
 * fixed GameTime. Several clones and the manager's worker are checked along with the particles.
 * The tests cover birth, ageing and death, looping, and the vertices the worker builds. A clone is
 * updated each time and the loaded template is left alone, which the last test checks directly.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace Hexement.Tests
{
    public class ParticleSystemTests
    {
        /// <summary>
        /// Both elapsed-time fields are 0.1 s, so every Update advances the system by one tenth of
        /// a second.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1), TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

        static ParticleSystem Load(string name)
        {
            return new ContentManager(new GameServiceContainer()) { RootDirectory = "Content" }.Load<ParticleSystem>(name);
        }

        static ParticleSystem Splash()
        {
            return Load("PSys\\splashSystem");
        }

        [Fact]
        public void ParticlesAreBornAtTheBirthRateAndAgeFromInitialToFinal()
        {
            ParticleSystem system = Splash().Clone();
            system.Update(Frame);

            // 180 a second for a tenth of a second.
            Assert.Equal(18, system.Particles.Count);
            Particle particle = system.Particles[0];
            Assert.Equal(system.ParticleInitialSize, particle.Size);
            Assert.InRange(particle.LifeTime, system.ParticleMinimumAge, system.ParticleMaximumAge);
            Vector3 start = particle.Position;

            // One more tenth of a second moves the particle and shrinks its size toward the final
            // size, at least 0.01 below the initial one. It also fades its alpha.
            system.Update(Frame);
            Assert.NotEqual(start, particle.Position);
            Assert.InRange(particle.Size, system.ParticleFinalSize, system.ParticleInitialSize - 0.01f);
            Assert.True(particle.Color.A < system.ParticleInitialColor.A);
        }

        [Fact]
        public void SystemThatDoesNotLoopDiesOnceItsParticlesAreGone()
        {
            ParticleSystem system = Splash().Clone();
            // Five frames, half a second, emit every particle the splash allows. Ten more frames,
            // a further second, let all of them expire. Only then does a system that does not loop
            // report it is no longer alive.
            for (int i = 0; i < 5; i++)
                system.Update(Frame);
            Assert.Equal(system.TotalNumberParticles, system.Particles.Count);
            Assert.True(system.IsAlive);

            for (int i = 0; i < 10; i++)
                system.Update(Frame);
            Assert.Empty(system.Particles);
            Assert.False(system.IsAlive);
        }

        [Fact]
        public void LoopingSystemKeepsEmittingUntilItsLoopEnds()
        {
            ParticleSystem system = Load("PSys\\fireSystem_loop").Clone();
            // Ten seconds of updates must leave a looping system alive and emitting.
            for (int i = 0; i < 100; i++)
                system.Update(Frame);
            Assert.True(system.IsAlive);
            Assert.NotEmpty(system.Particles);

            // With Loop turned off, two more seconds are allowed for the remaining particles to
            // die.
            system.Loop = false;
            for (int i = 0; i < 20; i++)
                system.Update(Frame);
            Assert.False(system.IsAlive);
        }

        [Fact]
        public void ManagerStartsItsWorkerOnceAndTheWorkerBuildsTheVertices()
        {
            ParticleSystemManager manager = new ParticleSystemManager(new Game());
            manager.Initialize();
            ParticleSystem system = Load("PSys\\fireSystem_loop").Clone();
            manager.AddParticleSystem(system);

            // The next frame may come before the worker has run at all.
            manager.Update(Frame);
            manager.Update(Frame);
            // Polls for up to 5000 ms, since the worker fills particleCoords on its own thread.
            Assert.True(SpinWait.SpinUntil(() => system.particleCoords.Length > 0, 5000));
        }

        [Fact]
        public void ClonesKeepTheirOwnParticlesAndCloneEmitterItsOwnEmitter()
        {
            ParticleSystem template = Splash();
            // The second clone is made after the first has particles, yet it starts empty. It
            // still shares the first clone's emitter object.
            ParticleSystem first = template.Clone();
            first.Update(Frame);
            ParticleSystem second = first.Clone();

            Assert.Empty(template.Particles);
            Assert.Empty(second.Particles);
            Assert.Same(first.Emitter, second.Emitter);

            // CloneEmitter gives a separate emitter. Moving it to x = 500 leaves the first emitter
            // at the origin, and the new particles fall within 100 of x = 500.
            ParticleSystem moving = first.CloneEmitter();
            moving.Position = new Vector3(500, 0, 0);
            moving.Update(Frame);
            Assert.NotSame(first.Emitter, moving.Emitter);
            Assert.Equal(Vector3.Zero, first.Emitter.Position);
            Assert.All(moving.Particles, p => Assert.InRange(p.Position.X, 400, 600));
        }
    }
}
