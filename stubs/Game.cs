// Stand-in for the XNA 3 game loop (Microsoft.Xna.Framework.Game and its components). Run draws
// frame 0, then reads standard input, one frame a line: the line is what the pads hold (see Input.cs), then Update and
// Draw run with the game time advanced a fixed 1/60 s, then the screen is shown (see
// GraphicsDevice.Present). Exit() ends the loop after the frame, and so does the end of the input.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime() { }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) { services[type] = provider; }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent> { }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;

        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice() { GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight); }
    }

    public class Game : IDisposable
    {
        /// <summary>The fixed step of the game time: 1/60 s, rounded up to whole ticks as in XNA.</summary>
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);
        bool exitRequested;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Content = new ContentManager(Services);
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public void Run()
        {
            GraphicsDeviceManager manager = Services.GetService(typeof(IGraphicsDeviceService)) as GraphicsDeviceManager;
            if (manager != null)
                manager.CreateDevice();
            Initialize();
            TimeSpan total = TimeSpan.Zero;
            // The window shows its first picture, frame 0, before any input is read.
            Draw(new GameTime());
            if (GraphicsDevice != null)
                GraphicsDevice.Present(0);
            string line;
            for (int frame = 1; !exitRequested && (line = Console.In.ReadLine()) != null; frame++)
            {
                GamePad.Read(line);
                total += Step;
                GameTime gameTime = new GameTime(total, Step, total, Step);
                Update(gameTime);
                Draw(gameTime);
                if (GraphicsDevice != null)
                    GraphicsDevice.Present(frame);
            }
            UnloadContent();
        }

        public void Exit() { exitRequested = true; }

        /// <summary>Initialises the components, then loads the content.</summary>
        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { }
    }
}
