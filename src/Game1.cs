#region File Description
//-----------------------------------------------------------------------------
// Game1.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Hexement
{
    /// <summary>
    /// The game: starts the graphics, content, audio, storage and particles, reads the two pads
    /// each frame, and runs the title, the menus, the boards of a single-player or two-player game
    /// and the scenario builder.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Fields

        /// <summary>
        /// Why a game ended, as GamePieces.TestGameEnd finds it.
        /// </summary>
        public enum GameOverType { Volcanos, Tilt, Height, Overflow }

        /// <summary>
        /// What the boards are for: one player's game, two players' game, or the scenario builder.
        /// </summary>
        enum GameMode { Single, Multi, Builder }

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

        /// <summary>
        /// The board array is this many cells each way; the levels' field sizes grow to it.
        /// </summary>
        const int BoardSize = 21;
        /// <summary>
        /// Cells a second that a fully pushed left stick moves the falling piece.
        /// </summary>
        const float StickSpeed = 8f;
        /// <summary>
        /// Size of the meter bar images of the heads-up display.
        /// </summary>
        const int MeterWidth = 200, MeterHeight = 20;
        /// <summary>
        /// MaxHeight past which TestGameEnd ends the game.
        /// </summary>
        const float Ceiling = 30;

        static readonly string[] GameOverReasons = { "Too many volcanoes!", "The land tipped over!", "The land reached the sky!", "Too much water was lost!" };

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Menu menu;
        SpriteFactory spriteFactory;
        HighScores highScores;
        GameSettings gameSettings;
        ParticleSystemManager particleManager;
        FPSCounter fpsCounter = new FPSCounter();
        Model cannonModel;

        /// <summary>
        /// True while the title waits for Start; playing while the boards run, not paused.
        /// </summary>
        bool title = true;
        bool playing;
        GameMode mode;
        internal GamePieces[] boards = new GamePieces[0];
        /// <summary>
        /// Each board's index into the levels of GameSettings.
        /// </summary>
        int[] levels;
        TimeSpan playTime;

        /// <summary>
        /// shots[i] is the cannon shot falling on boards[i], onto the cell shotTargets[i].
        /// </summary>
        GameObject[] shots;
        internal TerrainHexagon[] shotTargets;

        /// <summary>
        /// The number of the saved scenario that the builder works on, or of the one that the game
        /// was saved as; -1 before either is saved.
        /// </summary>
        int scenarioNumber = -1;
        List<TerrainSave> scenarios = new List<TerrainSave>();
        /// <summary>
        /// Whether a scenario chosen in the LoadScenario menu is played rather than built on, and
        /// the menu that B leads back to.
        /// </summary>
        bool playScenario;
        Menu.Menus loadScenarioParent;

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
            fpsCounter.Initialize();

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
            menu.MenuBack += MenuBack;

            spriteFactory = new SpriteFactory(spriteBatch, font);
            spriteFactory.LoadStandard(Content);

            highScores = new HighScores();
            gameSettings = Content.Load<GameSettings>("GameSettings");
            cannonModel = Content.Load<Model>("Models\\Cannonball");
        }

        #endregion

        #region Games

        /// <summary>
        /// A board for the player at the given level: its field size, camera and music.
        /// </summary>
        GamePieces NewBoard(HexInput player, PlayerIndex playerNum, int level)
        {
            GamePieces board = new GamePieces(BoardSize, BoardSize, Content, GraphicsDevice, player, particleManager);
            board.CurrentLevel = gameSettings.LevelSettings[level];
            board.Initialize();
            board.SetTerrainSize(board.CurrentLevel.level_field_size);
            board.ResetCamera(mode == GameMode.Multi);
            board.PlayerNum = playerNum;
            AudioPlayer.PlayMusic(board.CurrentLevel.level_music);
            return board;
        }

        /// <summary>
        /// Starts the boards of a game, or of the builder, at the given level; terrain, when
        /// given, is laid on the first board.
        /// </summary>
        void StartGame(GameMode gameMode, int level, TerrainSave terrain)
        {
            mode = gameMode;
            // A game saved as a scenario is a new one; the builder keeps the scenario it works on.
            if (mode != GameMode.Builder)
                scenarioNumber = -1;
            levels = new int[] { level, level };
            boards = new GamePieces[mode == GameMode.Multi ? 2 : 1];
            boards[0] = NewBoard(Player1, FirstPlayer, level);
            if (mode == GameMode.Multi)
                boards[1] = NewBoard(Player2, SecondPlayer, level);
            if (terrain != null)
                LayTerrain(boards[0], terrain);
            shots = new GameObject[2];
            shotTargets = new TerrainHexagon[2];
            playTime = TimeSpan.Zero;
            playing = true;
        }

        /// <summary>
        /// Leaves the boards for the main menu or the game over menu; the overflow sounds stop.
        /// </summary>
        void EndGame(Menu.Menus next)
        {
            playing = false;
            AudioPlayer.StopOverflow();
            AudioPlayer.StopOverflowWarning();
            menu.CurrentMenu = next;
        }

        /// <summary>
        /// Ends the game when one board's TestGameEnd is true: in a two-player game that board's
        /// player loses. Each score that ranks goes into the high scores.
        /// </summary>
        void TestGameEnd()
        {
            for (int i = 0; i < boards.Length; i++)
            {
                if (!boards[i].TestGameEnd())
                    continue;

                EndGame(Menu.Menus.GameOver);
                AudioPlayer.PlayCue(Audio.SFX.GameOver);
                string reason = GameOverReasons[(int)boards[i].go_type];
                menu.Tagline = mode == GameMode.Multi ? "Player " + (2 - i) + " wins! " + reason : reason;

                string time = (int)playTime.TotalHours + ":" + playTime.ToString("mm\\:ss");
                for (int j = 0; j < boards.Length; j++)
                {
                    if (highScores.TestHighScore(boards[j].Score))
                    {
                        SignedInGamer gamer = Gamer.SignedInGamers[boards[j].PlayerNum];
                        highScores.AddHighScore(boards[j].Score, gamer == null ? null : gamer.Gamertag, mode == GameMode.Multi ? "Multi" : "Single", time);
                    }
                }
                return;
            }
        }

        #endregion

        #region Scenarios

        /// <summary>
        /// The board's terrain as a saved scenario at the board's level.
        /// </summary>
        TerrainSave SaveTerrain(GamePieces board, int level)
        {
            TerrainSave save = new TerrainSave();
            save.ScenarioNumber = level;
            foreach (TerrainHexagon hex in board.Pieces)
                save.AddTerrainHexagon(hex);
            return save;
        }

        /// <summary>
        /// Sets each saved cell's type, height and water on the board.
        /// </summary>
        void LayTerrain(GamePieces board, TerrainSave terrain)
        {
            foreach (TerrainHexagonSave cell in terrain.Terrain)
            {
                TerrainHexagon hex = board.Pieces[cell.x, cell.y];
                hex.Type = cell.Type;
                hex.Height = cell.Height;
                hex.WaterHeight = cell.WaterHeight;
                hex.Initialize();
            }
        }

        /// <summary>
        /// Writes the first board to a file of its own in the storage container; saving the same
        /// scenario again replaces its file.
        /// </summary>
        void SaveScenario()
        {
            LoadScenarios();
            if (scenarioNumber < 0)
                scenarioNumber = scenarios.Count == 0 ? 0 : scenarios.Max(s => s.LevelNum) + 1;

            TerrainSave save = SaveTerrain(boards[0], levels[0]);
            save.LevelNum = scenarioNumber;
            save.Name = "Scenario " + (scenarioNumber + 1);
            using (StorageContainer container = storage.Device.OpenContainer("Hexement"))
            using (FileStream file = File.Create(Path.Combine(container.Path, "Scenario" + scenarioNumber + ".xml")))
            {
                new XmlSerializer(typeof(TerrainSave)).Serialize(file, save);
            }
            menu.Tagline = save.Name + " saved";
        }

        /// <summary>
        /// Reads the saved scenarios, in the order of their numbers.
        /// </summary>
        void LoadScenarios()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TerrainSave));
            using (StorageContainer container = storage.Device.OpenContainer("Hexement"))
            {
                scenarios = Directory.GetFiles(container.Path, "Scenario*.xml").Select(path =>
                {
                    using (FileStream file = File.OpenRead(path))
                        return (TerrainSave)serializer.Deserialize(file);
                }).OrderBy(s => s.LevelNum).ToList();
            }
        }

        /// <summary>
        /// Lists the saved scenarios; one chosen there is played, or built on, as play says.
        /// </summary>
        void ShowScenarios(bool play)
        {
            playScenario = play;
            loadScenarioParent = menu.CurrentMenu;
            LoadScenarios();
            menu.CurrentMenu = Menu.Menus.LoadScenario;
            menu.Options = scenarios.Select(s => s.Name).ToArray();
            if (scenarios.Count == 0)
                menu.Tagline = "No saved scenarios";
        }

        #endregion

        #region Update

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
            else if (playing)
            {
                UpdateGame(gameTime);
            }
            else
            {
                menu.UpdateMenu(gameTime);
            }

            AudioPlayer.Update();
            base.Update(gameTime);
        }

        void UpdateGame(GameTime gameTime)
        {
            if (Player1.Start(true) || mode == GameMode.Multi && Player2.Start(true))
            {
                playing = false;
                menu.CurrentMenu = mode == GameMode.Builder ? Menu.Menus.ScenarioPause : mode == GameMode.Multi ? Menu.Menus.MultiPause : Menu.Menus.Pause;
                return;
            }

            playTime += gameTime.ElapsedGameTime;
            UpdateBoard(boards[0], Player1, gameTime);
            if (mode == GameMode.Multi)
                UpdateBoard(boards[1], Player2, gameTime);

            for (int i = 0; i < boards.Length; i++)
            {
                if (mode != GameMode.Builder)
                    UpdateLevel(i);
                UpdateShot(i, gameTime);
            }
            if (mode != GameMode.Builder)
                TestGameEnd();
        }

        /// <summary>
        /// One frame of one board: the camera, the pad, the falling piece and the terrain.
        /// </summary>
        void UpdateBoard(GamePieces board, HexInput player, GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (mode == GameMode.Multi)
                board.UpdateCamera(gameTime, (GraphicsDevice.Viewport.Width / 2f) / GraphicsDevice.Viewport.Height);
            else
                board.UpdateCamera(gameTime);

            // The camera's turn, 180 degrees in front of the board, sets which way the d-pad moves.
            Vector3 turn = Vector3.Transform(new Vector3(1, 0, 0), board.worldRotMatrix);
            double rotation = (Math.Atan2(-turn.Y, turn.X) * 180 / Math.PI + 360) % 360;
            if (rotation >= 135 && rotation < 225)
                player.cameraPosition = HexInput.CameraPosition.Front;
            else if (rotation >= 45 && rotation < 135)
                player.cameraPosition = HexInput.CameraPosition.Left;
            else if (rotation >= 225 && rotation < 315)
                player.cameraPosition = HexInput.CameraPosition.Right;
            else
                player.cameraPosition = HexInput.CameraPosition.Back;

            if (board.FallingPieceExists)
            {
                if (player.Left(true)) board.TranslatePieces(-1, 0, 0);
                if (player.Right(true)) board.TranslatePieces(1, 0, 0);
                if (player.Up(true)) board.TranslatePieces(0, 1, 0);
                if (player.Down(true)) board.TranslatePieces(0, -1, 0);
                if (player.A(true)) board.TranslatePieces(0, 0, 1);
                if (player.B(true)) board.TranslatePieces(0, 0, -1);

                // The stick turns with the camera as the d-pad does.
                double angle = (rotation - 180) * Math.PI / 180;
                Vector2 stick = player.LeftStick * (StickSpeed * seconds);
                if (stick.Length() > 0)
                    board.TranslatePieces((float)(stick.X * Math.Cos(angle) - stick.Y * Math.Sin(angle)), (float)(stick.X * Math.Sin(angle) + stick.Y * Math.Cos(angle)), 0);

                if (mode == GameMode.Builder)
                {
                    if (player.X(true)) board.ChangefallingPieceType(1);
                    if (player.Y(true)) board.ChangefallingPieceShape(1);
                }
            }

            if (!board.FallingPieceExists)
                board.NewFallingPiece(mode == GameMode.Builder);
            else
                board.FallPieces(board.CurrentLevel.level_drop_speed * seconds);

            board.WaterFlow(gameTime);
            if (mode != GameMode.Builder)
            {
                board.Terraform(gameTime);
                board.UpdateVolcanos(gameTime);
                board.UpdateTilt();
                board.UpdateScore();
            }
        }

        /// <summary>
        /// The next level when the board's score reaches its level's score; the last level stays.
        /// In a two-player game, each level reached fires the cannon at the other board.
        /// </summary>
        void UpdateLevel(int i)
        {
            GamePieces board = boards[i];
            if (board.Score < board.CurrentLevel.level_score || levels[i] + 1 >= gameSettings.LevelSettings.Count)
                return;

            levels[i]++;
            board.CurrentLevel = gameSettings.LevelSettings[levels[i]];
            while (board.vis_length < board.CurrentLevel.level_field_size)
                board.ExpandTerrain();
            AudioPlayer.PlayMusic(board.CurrentLevel.level_music);

            if (mode == GameMode.Multi)
                FireCannon(1 - i);
        }

        /// <summary>
        /// Drops a shot onto an active cell of boards[i], chosen at random.
        /// </summary>
        void FireCannon(int i)
        {
            TerrainHexagon target;
            do
            {
                target = boards[i].Pieces[Rand.Next(BoardSize), Rand.Next(BoardSize)];
            } while (!target.Active);

            GameObject shot = new GameObject();
            shot.model = cannonModel;
            shot.alive = true;
            shot.position = Vector3.Transform(Vector3.Zero, target.transform) + new Vector3(0, 3000, 0);
            shot.acceleration = new Vector3(0, -2000, 0);
            shots[i] = shot;
            shotTargets[i] = target;
        }

        /// <summary>
        /// Moves the shot falling on boards[i]; where it lands, the cell burns.
        /// </summary>
        void UpdateShot(int i, GameTime gameTime)
        {
            GameObject shot = shots[i];
            if (shot == null || !shot.alive)
                return;

            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            shot.velocity += shot.acceleration * seconds;
            shot.position += shot.velocity * seconds;
            TerrainHexagon target = shotTargets[i];
            if (shot.position.Y <= Vector3.Transform(Vector3.Zero, target.transform).Y + target.Height * GamePieces.UnitHeight)
            {
                shot.alive = false;
                target.Type = TerrainHexagon.GamePieceType.Fire;
                target.Initialize();
                boards[i].MakeItBurn(target);
            }
        }

        #endregion

        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            fpsCounter.Update(gameTime);
            spriteFactory.ClearImages();
            spriteFactory.ClearText();

            if (playing)
            {
                Viewport full = GraphicsDevice.Viewport;
                for (int i = 0; i < boards.Length; i++)
                {
                    if (mode == GameMode.Multi)
                        GraphicsDevice.Viewport = new Viewport { X = full.Width / 2 * i, Y = 0, Width = full.Width / 2, Height = full.Height };
                    boards[i].Draw();
                    if (shots[i] != null && shots[i].alive)
                        shots[i].Draw(boards[i].cameraProjectionMatrix, boards[i].cameraViewMatrix);
                    QueueDisplay(boards[i], levels[i], full.Width / 2 * i);
                }
                GraphicsDevice.Viewport = full;
                spriteFactory.DrawText("FPS: " + fpsCounter.Fps, 1160, 680, false);
                if (Guide.IsTrialMode)
                    spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.BuySmall, 1100, 20));
            }
            else
            {
                menu.Draw(font, spriteBatch);
                if (!title && menu.CurrentMenu == Menu.Menus.Main && !menu.TutorialMode && Guide.IsTrialMode)
                    spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.BuyMenu, 980, 520));
            }
            spriteFactory.Draw();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Queues one board's heads-up display, from the given left edge.
        /// </summary>
        void QueueDisplay(GamePieces board, int level, int left)
        {
            spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.NextPieceFrame, left + 40, 100));
            if (mode == GameMode.Builder)
            {
                spriteFactory.DrawText("Custom Game", left + 40, 30, false);
                spriteFactory.DrawText(board.fallingPiece.FallingPieceType + " " + board.fallingPiece.FallingPieceShape, left + 40, 62, false);
                spriteFactory.AddPiece(board.fallingPiece.FallingPieceShape, board.fallingPiece.FallingPieceType, left + 50, 110);
                return;
            }

            spriteFactory.DrawText("Score: " + board.Score, left + 40, 30, false);
            spriteFactory.DrawText("Level: " + board.CurrentLevel.level_num, left + 40, 62, false);
            spriteFactory.AddPiece(board.newfallingPiece.FallingPieceShape, board.newfallingPiece.FallingPieceType, left + 50, 110);
            spriteFactory.AddPiece(board.nextfallingPiece.FallingPieceShape, board.nextfallingPiece.FallingPieceType, left + 50, 170);

            spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.Volcano_Icon, left + 40, 250));
            spriteFactory.DrawText(board.Volcanocount + "/" + board.VolcanoMax, left + 80, 250, false);
            spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.Ceiling_Icon, left + 40, 290));
            spriteFactory.DrawText(board.MaxHeight + "/" + Ceiling, left + 80, 290, false);
            spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.BonusDisplay, left + 40, 330));
            spriteFactory.DrawText("Trees " + board.NumTrees + " Turtles " + board.NumTurtles + " Fish " + board.NumFish, left + 80, 330, false);

            QueueMeter(SpriteFactory.StandardImage.MBRed, board.TiltMagnitude / board.Max_Tilt_Magnitude, left + 40, 400);
            QueueMeter(SpriteFactory.StandardImage.MBBlue, board.LostWater / board.CurrentLevel.level_wo_max, left + 40, 440);
        }

        /// <summary>
        /// A meter bar frame, filled to the given fraction.
        /// </summary>
        void QueueMeter(SpriteFactory.StandardImage bar, float fraction, int x, int y)
        {
            spriteFactory.Add(new ImageSprite(SpriteFactory.StandardImage.MB, x, y));
            int width = (int)(MeterWidth * MathHelper.Clamp(fraction, 0, 1));
            spriteFactory.Add(new ImageSprite(bar, x, y, Color.White, new Rectangle(0, 0, width, MeterHeight)));
        }

        #endregion

        #region Menu Handlers

        void MenuSelected(object sender, EventArgs e)
        {
            if (menu.TutorialMode)
                return;
            int selection = menu.selection;

            switch (menu.CurrentMenu)
            {
                case Menu.Menus.Main:
                    // Exit is the last entry, whether the Buy entry shows or not.
                    if (selection == menu.Options.Length - 1)
                        Exit();
                    else if (selection == 0)
                        StartGame(GameMode.Single, 0, null);
                    else if (selection == 1)
                        StartGame(GameMode.Multi, 0, null);
                    else if (selection == 2)
                        menu.CurrentMenu = Menu.Menus.CustomGame;
                    else if (selection == 3)
                    {
                        menu.CurrentMenu = Menu.Menus.Highscores;
                        menu.Options = highScores.highscores.Select((h, i) => (i + 1) + ". " + h.name + " " + h.points + " " + h.gamemode + " " + h.time).ToArray();
                    }
                    else if (selection == 4)
                        menu.TutorialMode = true;
                    else if (selection == 5)
                        menu.CurrentMenu = Menu.Menus.GameOptions;
                    else if (selection == 6)
                        Guide.ShowMarketplace(menu.SelectedIndex);
                    break;

                case Menu.Menus.GameOptions:
                    if (selection == 2)
                        menu.CurrentMenu = Menu.Menus.Main;
                    break;

                case Menu.Menus.Pause:
                case Menu.Menus.MultiPause:
                    string entry = menu.Options[selection];
                    if (entry == "Resume")
                        playing = true;
                    else if (entry == "Restart")
                        StartGame(mode, 0, null);
                    else if (entry == "Save Game as Scenario")
                        SaveScenario();
                    else if (entry == "Tutorial / Controls")
                        menu.TutorialMode = true;
                    else
                        EndGame(Menu.Menus.Main);
                    break;

                case Menu.Menus.GameOver:
                    menu.CurrentMenu = Menu.Menus.Main;
                    break;

                case Menu.Menus.CustomGame:
                    if (selection == 0)
                    {
                        scenarioNumber = -1;
                        StartGame(GameMode.Builder, 0, null);
                    }
                    else if (selection == 1 || selection == 2)
                        ShowScenarios(selection == 1);
                    else
                        menu.CurrentMenu = Menu.Menus.Main;
                    break;

                case Menu.Menus.ScenarioPause:
                    if (selection == 0)
                        playing = true;
                    else if (selection == 1)
                        SaveScenario();
                    else if (selection == 2)
                        ShowScenarios(false);
                    else if (selection == 3)
                        StartGame(GameMode.Single, levels[0], SaveTerrain(boards[0], levels[0]));
                    else
                        EndGame(Menu.Menus.Main);
                    break;

                case Menu.Menus.LoadScenario:
                    if (selection < scenarios.Count)
                    {
                        TerrainSave scenario = scenarios[selection];
                        scenarioNumber = scenario.LevelNum;
                        StartGame(playScenario ? GameMode.Single : GameMode.Builder, scenario.ScenarioNumber, scenario);
                    }
                    break;
            }
        }

        void MenuBack(object sender, EventArgs e)
        {
            if (menu.TutorialMode)
            {
                menu.TutorialMode = false;
                return;
            }

            switch (menu.CurrentMenu)
            {
                case Menu.Menus.GameOptions:
                case Menu.Menus.Highscores:
                case Menu.Menus.CustomGame:
                    menu.CurrentMenu = Menu.Menus.Main;
                    break;
                case Menu.Menus.LoadScenario:
                    menu.CurrentMenu = loadScenarioParent;
                    break;
                case Menu.Menus.Pause:
                case Menu.Menus.MultiPause:
                case Menu.Menus.ScenarioPause:
                    playing = true;
                    break;
            }
        }

        #endregion
    }
}
