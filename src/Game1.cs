#region File Description
//-----------------------------------------------------------------------------
// Game1.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Hexement
{
    /// <summary>
    /// The game: starts the graphics, content, audio, storage and particles, reads the two pads
    /// each frame, and runs the title, the menus and the boards.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Fields

        /// <summary>
        /// Why a game ended, as GamePieces.TestGameEnd finds it.
        /// </summary>
        public enum GameOverType { Volcanos, Tilt, Height, Overflow }

        public static Audio AudioPlayer;
        /// <summary>
        /// Player1 reads the pad that pressed Start on the title (FirstPlayer), Player2 the other
        /// one (SecondPlayer).
        /// </summary>
        public static HexInput Player1;
        public static HexInput Player2;
        public static PlayerIndex FirstPlayer;
        public static PlayerIndex SecondPlayer;
        public static Random Rand = new Random();
        public static StorageDeviceManager storage;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Menu menu;
        SpriteFactory spriteFactory;
        HighScores highScores;
        GameSettings gameSettings;
        ParticleSystemManager particleManager;

        /// <summary>
        /// True while the title waits for Start.
        /// </summary>
        bool title = true;

        #endregion

        #region Initialization

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            Player1 = new HexInput();
            Player2 = new HexInput();
            FirstPlayer = PlayerIndex.One;
            SecondPlayer = PlayerIndex.Two;
            storage = new StorageDeviceManager();
            storage.PromptForDevice();
            AudioPlayer = new Audio();

            particleManager = new ParticleSystemManager(this);
            Components.Add(particleManager);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Fonts\\MenuFont");

            menu = new Menu(Content);
            menu.APlayer = AudioPlayer;
            menu.Options = menu.LoadOptions;
            menu.MenuSelected += MenuSelected;

            spriteFactory = new SpriteFactory(spriteBatch, font);
            spriteFactory.LoadStandard(Content);

            highScores = new HighScores();
            gameSettings = Content.Load<GameSettings>("GameSettings");
        }

        #endregion

        #region Update and Draw

        protected override void Update(GameTime gameTime)
        {
            Player1.Update(GamePad.GetState(FirstPlayer));
            Player2.Update(GamePad.GetState(SecondPlayer));
            Player1.UpdateGameTime(gameTime);
            Player2.UpdateGameTime(gameTime);

            if (title)
            {
                // The pad that presses Start becomes the first player.
                if (Player1.MenuStart() || Player2.MenuStart())
                {
                    if (Player2.MenuStart())
                    {
                        FirstPlayer = PlayerIndex.Two;
                        SecondPlayer = PlayerIndex.One;
                    }
                    title = false;
                    menu.Options = menu.MainOptions;
                }
            }
            else
            {
                menu.UpdateMenu(gameTime);
            }

            AudioPlayer.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            menu.Draw(font, spriteBatch);
            base.Draw(gameTime);
        }

        #endregion

        #region Menu Handlers

        void MenuSelected(object sender, EventArgs e)
        {
            switch (menu.CurrentMenu)
            {
                case Menu.Menus.Main:
                    // Exit is the last entry, whether the Buy entry shows or not.
                    if (menu.selection == menu.Options.Length - 1)
                        Exit();
                    break;
            }
        }

        #endregion
    }
}
