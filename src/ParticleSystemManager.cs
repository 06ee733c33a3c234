using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;



namespace Hexement
{
    /// <summary>
    /// Updates registered particle systems on a worker thread and draws them as point sprites.
    /// syncLock guards the list and gT, which both threads use.
    /// </summary>
    public class ParticleSystemManager : Microsoft.Xna.Framework.GameComponent, IParticleSystemManagerService
    {

        public List<ParticleSystem> ParticleSystems
        {
            get { return _registeredSystems; }
        }
        private List<ParticleSystem> _registeredSystems = new List<ParticleSystem>();

        object syncLock = new object();
        /// <summary>
        /// Starts true so the first Update call launches the worker. The worker sets it false as
        /// its first step and loops until it becomes true again.
        /// </summary>
        bool IsDead = true;

        /// <summary>
        /// Static, so IDs keep rising across all manager instances and an ID is never handed out
        /// twice.
        /// </summary>
        static int _lastAssignedID = 0;

        #region Particle Effect Shader

        Effect effect;
        #endregion

        #region Threading

        System.Threading.Thread UpdateThread;

        #endregion

        #region Service Management
        public ParticleSystemManager(Game game)
            : base(game)
        {

        }

        /// <summary>
        /// Setting IsDead makes the worker loop stop at its next check.
        /// </summary>
        ~ParticleSystemManager()
        {
            IsDead = true;
        }

        public override void Initialize()
        {
            // The thread is created here but started from Update, once a GameTime exists for it to
            // read.
            UpdateThread = new System.Threading.Thread(new System.Threading.ThreadStart(Update));
            // A background thread does not keep the process alive after the game exits.
            UpdateThread.IsBackground = true;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // The worker reads gT under the same lock, so gT is never replaced in the middle of a
            // pass.
            lock (syncLock)
            {
                // Allow it to be reused when update releases it
                gT = gameTime;
            }
            // IsDead is cleared before the worker begins, so only the first frame reaches this
            // start, however soon the next frame comes.
            if (IsDead)
            {
                IsDead = false;
                UpdateThread.Start();
            }

        }

        GameTime gT;
        void Update()
        {
            // SetProcessorAffinity exists only on the Xbox 360 build of XNA. Index 3 pins the
            // worker to that hardware thread.
#if XBOX
            System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });
#endif

            IsDead = false;

            while (!IsDead)
            {
                float start, end;

                lock (syncLock)
                {

                    start = (float)gT.ElapsedGameTime.TotalMilliseconds;

                    // i advances only when a system is kept. RemoveAt shifts the next system into
                    // slot i, so dead systems are dropped without skipping any.
                    for (int i = 0; i < _registeredSystems.Count; )
                    {
                        if (_registeredSystems[i].IsAlive)
                        {

                            _registeredSystems[i].Update(gT);

                            try
                            {
                                // A fresh array is built each pass, so the draw code reads
                                // vertices that match the particle count under the same lock.
                                _registeredSystems[i].particleCoords = new PointSpriteVertexFormat[_registeredSystems[i].Particles.Count];
                                for (int j = 0; j < _registeredSystems[i].Particles.Count; j++)
                                {
                                    _registeredSystems[i].particleCoords[j] = new PointSpriteVertexFormat(
                                    _registeredSystems[i].Particles[j].Position, _registeredSystems[i].Particles[j].Size, _registeredSystems[i].Particles[j].Color);
                                }
                                i++;
                            }
                            catch (Exception)
                            { i++; }
                        }
                        else
                        {
                            _registeredSystems.RemoveAt(i);
                        }
                    }
                    end = (float)gT.ElapsedGameTime.TotalMilliseconds;
                }
                // start and end both come from the same gT while the lock is held, so the
                // difference is 0 and each pass sleeps 15 ms. A difference of 15 or more skips the
                // sleep.
                if (15 - (int)(end - start) > 0)
                    System.Threading.Thread.Sleep(15 - (int)(end - start));

            }
        }

        /// <summary>
        /// Returns -1 for null. Otherwise the system gets the next ID: 0, 1 and 2 for the first
        /// three systems added.
        /// </summary>
        public int AddParticleSystem(ParticleSystem particleSystem)
        {

            if (particleSystem == null)
            {
                return -1;
            }

            particleSystem.ID = _lastAssignedID++;

            lock (syncLock)
            {
                _registeredSystems.Add(particleSystem);
            }

            return particleSystem.ID;
        }

        /// <summary>
        /// Returns false for a negative ID or one above the counter. Otherwise it removes the first
        /// system whose ID matches.
        /// </summary>
        public bool RemoveParticleSystem(int id)
        {

            if (id < 0 || id > _lastAssignedID)
            {
                return false;
            }

            lock (syncLock)
            {
                for (int i = 0; i < _registeredSystems.Count; i++)
                {

                    if (_registeredSystems[i].ID == id)
                    {
                        _registeredSystems.RemoveAt(i);
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Particle Drawing

        /// <summary>
        /// Must run before DrawParticles, which uses effect without loading it. World starts at
        /// identity and each system overrides it at draw time.
        /// </summary>
        public void SetupShaderEffects(GraphicsDevice graphics, ContentManager content, Matrix View, Matrix Projection, Vector3 effectLightDirection, float effectAmbientLightValue)
        {
            // Point Sprites
            effect = content.Load<Effect>(@"PSys\pointsprites");
            effect.Parameters["xView"].SetValue(View);

            effect.Parameters["xProjection"].SetValue(Projection);

            effect.Parameters["xWorld"].SetValue(Matrix.Identity);

            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xLightDirection"].SetValue(effectLightDirection);
            effect.Parameters["xAmbient"].SetValue(effectAmbientLightValue);
        }

        public void DrawParticles(GraphicsDevice graphicsDevice, Matrix View, Matrix Projection)
        {
            effect.CurrentTechnique = effect.Techniques["PointSprites"];
            effect.Parameters["xView"].SetValue(View);

            effect.Parameters["xProjection"].SetValue(Projection);

            // Depth writes are off so translucent particles don't hide each other. They are turned
            // back on at the end.
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;


            lock (syncLock)
            {

                for (int i = 0; i < ParticleSystems.Count; i++)
                {
                    // A system attached to a hex takes the hex's transform on every draw.
                    if (ParticleSystems[i].AttachedHex != null)
                    {
                        ParticleSystems[i].Transform = ParticleSystems[i].AttachedHex.transform;
                    }

                    Vector3 translation, scale;
                    Quaternion rotation;

                    ParticleSystems[i].Transform.Decompose(out scale, out rotation, out translation);

                    // A vertical scale above 1 is halved, so 3 becomes 1.5. A scale of 1 or less
                    // is kept.
                    if (scale.Y > 1f)
                    {
                        scale.Y = scale.Y / 2;
                    }
                    Matrix xformed;
                    // Explicit systems draw with an identity world, so their particle positions
                    // are used as world coordinates.
                    if (ParticleSystems[i].Explicit == false)
                        xformed = Matrix.Identity
                            * Matrix.CreateScale(scale)
                            * Matrix.CreateFromQuaternion(rotation)
                            * Matrix.CreateTranslation(translation);
                    else
                        xformed = Matrix.Identity;

                    effect.Parameters["xWorld"].SetValue(xformed);

                    effect.Parameters["xTexture"].SetValue(ParticleSystems[i].Texture);

                    graphicsDevice.RenderState.AlphaBlendEnable = true;
                    // Each system sets its own blend factors, so systems with different blending
                    // can be drawn in one call.
                    graphicsDevice.RenderState.SourceBlend = ParticleSystems[i].SrcBlend;
                    graphicsDevice.RenderState.DestinationBlend = ParticleSystems[i].DstBlend;

                    // Systems with no particles issue no draw call. particleCoords holds what the
                    // worker built on its last pass.
                    if (ParticleSystems[i].Particles.Count > 0)
                    {
                        effect.Begin();

                        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                        {
                            pass.Begin();
                            graphicsDevice.VertexDeclaration = new VertexDeclaration(graphicsDevice, PointSpriteVertexFormat.Elements);
                            graphicsDevice.DrawUserPrimitives<PointSpriteVertexFormat>(PrimitiveType.PointList, ParticleSystems[i].particleCoords, 0, ParticleSystems[i].particleCoords.Length);
                            pass.End();
                        }

                        effect.End();
                    }
                }
                #endregion

                // Restores blending and depth writes for whatever is drawn next.
                graphicsDevice.RenderState.AlphaBlendEnable = false;
                graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            }
        }
    }
}
