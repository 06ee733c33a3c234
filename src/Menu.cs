/*
 * Drives a text menu and a six-page tutorial viewer from two players' controller input. The
 * CurrentMenu setter swaps the Options array and resets the selection. UpdateMenu runs each frame:
 * it moves the selection with wraparound, raises MenuSelected or MenuBack for subscribers to act
 * on, and adjusts volumes while the settings list is shown. Draw then renders the visible page of
 * Options around the screen centre, or a full-screen tutorial image when TutorialMode is set.
 * Options, selection and TutorialPage are the state shared between the update and draw paths.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hexement
{
    class Menu
    {
        public enum Menus
        {
            Main,
            LoadScenario,
            Pause,
            ScenarioPause,
            GameOver,
            Highscores,
            MultiPause,
            CustomGame,
            GameOptions
        }

        /// <summary>
        /// Screen size in pixels, used to centre the menu block and to stretch tutorial pages to
        /// fill it.
        /// </summary>
        public int width = 1280;
        public int height = 720;
        public int selection = 0;
        /// <summary>
        /// Volumes run from 0 to 100 in steps of 5; the start values match the labels in
        /// GameOptions.
        /// </summary>
        public int MusicVolume = 70;
        public int SFXVolume = 70; 
        /// <summary>
        /// Written by UpdateMenu without a null check, so it must be assigned before the settings
        /// menu is shown.
        /// </summary>
        public Audio APlayer;

        public string Tagline = "";
        public string[] Options;
        public string[] LoadOptions = new string[] { "Press Start to begin!" };
        public string[] MainOptions = new string[] { "Single Player", "Multiplayer", "Custom Game", "Rankings", "Tutorial/Controls", "Settings", "Exit" };
        public string[] CustomGameOptions = new string[] { "Create Custom Game", "Play Custom Game", "Edit Custom Game", "Back" };
        /// <summary>
        /// UpdateMenu rewrites these labels in place, and it detects the settings menu by comparing
        /// Options to this exact array reference.
        /// </summary>
        public string[] GameOptions = new string[] { "Music: 70%", "SFX: 70%", "Back" };
        public string[] PauseOptions = new string[] { "Resume", "Restart", "Save Game as Scenario", "Tutorial / Controls", "Main Menu" };
        public string[] MultiPauseOptions = new string[] { "Resume", "Restart", "Main Menu" };
        public string[] ScenarioOptions = new string[] { "Resume", "Save Scenario", "Load Scenario", "Play Scenario", "Main Menu" };
        public string[] OverOptions = new string[] { "Press start for Main Menu" };

        /// <summary>
        /// Rebuilds MainOptions on every call. In trial mode a purchase entry is inserted before
        /// Exit, so Exit moves from index 6 to 7. Options is replaced only while the main menu is
        /// current.
        /// </summary>
        public void UpdateBuyStatus()
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                MainOptions = new string[] { "Single Player", "Multiplayer", "Custom Game", "Rankings", "Tutorial/Controls", "Settings", "Feed the turtle (BUY Hexement)", "Exit" };
            }
            else
                {
                MainOptions = new string[] { "Single Player", "Multiplayer","Custom Game", "Rankings", "Tutorial/Controls" , "Settings", "Exit" };
            }
                if (CurrentMenu == Menus.Main)
            {
                Options = MainOptions;
            }
            
            
        }

        public bool Centered = true;
        /// <summary>
        /// Rows per page; the trial main menu has exactly eight entries, so it fits on one page.
        /// </summary>
        private int MaxMenu = 8;
        int TutorialPage = 0;
        /// <summary>
        /// Acts only when the value changes, clearing the tagline and putting the cursor back on
        /// row 0. LoadScenario and Highscores match no branch, so Options keeps whichever array was
        /// shown before.
        /// </summary>
        public Menus CurrentMenu		// current selected menu
        {
            get { return currentMenu; }
            set
            {
                if (currentMenu != value)
                {
                    Tagline = "";
                    currentMenu = value;
                    selection = 0;

                    if (currentMenu == Menus.Main)
                    {
                        Options = MainOptions;
                        SelectedIndex = PlayerIndex.One;
                        // Makes the next UpdateMenu restart the one-second input delay, so a press
                        // carried over from the previous screen is not taken as a selection.
                        ResetPrev = true;
                    }
                    else if (currentMenu == Menus.Pause)
                    {
                        Options = PauseOptions;
                    }
                    else if (currentMenu == Menus.ScenarioPause)
                    {
                        Options = ScenarioOptions;
                    }
                    else if (currentMenu == Menus.MultiPause)
                    {
                        Options = MultiPauseOptions;
                    }
                    else if (currentMenu == Menus.GameOver)
                    {
                        Options = OverOptions;
                    }
                    else if (currentMenu == Menus.CustomGame)
                    {
                        Options = CustomGameOptions;
                    }
                    else if (currentMenu == Menus.GameOptions)
                    {
                        Options = GameOptions;
                    }

                }
            }
        }
        public event EventHandler MenuSelected;
        public event EventHandler MenuBack;
        public PlayerIndex SelectedIndex;
        Menus currentMenu;
        bool ResetPrev = false;
        TimeSpan PrevGameTime = new TimeSpan();
        public bool TutorialMode=false;
        Texture2D[] TutorialPages;
        public Menu(ContentManager content)
        {
            // currentMenu starts at Main, the enum's first value, so the setter below is a no-op;
            // Options is actually set here and on the next line.
            UpdateBuyStatus();
            CurrentMenu = Menus.Main;
            Options = MainOptions;

            // Six pages are loaded as Tutorial_01 to Tutorial_06, matching the 0 to 5 wrap of
            // TutorialPage in UpdateMenu.
            TutorialPages = new Texture2D[6];
            for (int i = 0; i < 6; i++)
            {
                TutorialPages[i] = content.Load<Texture2D>("Sprites\\Tutorial_0" + (i + 1).ToString());
            }
        }
        public void Draw(SpriteFont font, SpriteBatch spriteBatch)
        {
            if (TutorialMode == false)
            {

                int x = 0;
                int y = 0;
                int blockWidth = 0;
                int blockHeight = 0;

                Hashtable hash = new Hashtable();
                int firstnum = 0;

                // Pages only when the list is longer than MaxMenu: with 10 options and selection
                // 9, page = 9 / 8 = 1, so rows 8 and 9 are shown.
                if (Options.Length > MaxMenu)
                {
                    int page = (selection / MaxMenu);
                    firstnum = page * MaxMenu;
                }

                // First pass measures the visible rows, summing their heights and keeping each
                // row's width by index plus the widest row, so the block can be centred before
                // anything is drawn.
                for (int i = firstnum; i < firstnum + MaxMenu; i++)
                {
                    if (i < Options.Length)
                    {
                        string menuItem = Options[i];
                        if (menuItem != null)
                        {
                            Vector2 Measurement = font.MeasureString(menuItem);
                            blockHeight += (int)Measurement.Y;
                            hash.Add(i, (int)Measurement.X);
                            if (Measurement.X > blockWidth)
                                blockWidth = (int)Measurement.X;
                        }
                    }

                }
                x = this.width / 2 - blockWidth / 2;
                // The block is centred vertically and then pushed 50 pixels down.
                y = 50 + this.height / 2 - blockHeight / 2;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                for (int i = firstnum; i < firstnum + MaxMenu; i++)
                {
                    // When Centered is set, each row is recentred on its own width; otherwise
                    // every row keeps the block's left edge.
                    if (hash.Contains(i) && Centered == true)
                    {
                        x = this.width / 2 - (int)hash[i] / 2;
                    }
                    if (i < Options.Length)
                    {
                        string item = Options[i];
                        if (item != null)
                        {
                            if (i == selection)
                                spriteBatch.DrawString(font, item, new Vector2(x, y), Color.Yellow);
                            else
                                spriteBatch.DrawString(font, item, new Vector2(x, y), Color.White);
                        }

                        // Row spacing is the block height divided by the rows on this page: seven
                        // main options of 30 pixels give 210 / 7 = 30.
                        if (Options.Length - firstnum < MaxMenu)
                        {
                            y += blockHeight / (Options.Length - firstnum);
                        }
                        else
                        {
                            y += blockHeight / MaxMenu;
                        }
                    }
                }
                // The tagline sits at a fixed height of 600, centred and drawn in red.
                if (Tagline.Length > 0)
                {
                    Vector2 Measurement = font.MeasureString(Tagline);
                    x = this.width / 2 - (int)Measurement.X / 2;
                    y = 600;
                    spriteBatch.DrawString(font, Tagline, new Vector2(x, y), Color.Red);
                }
                spriteBatch.End();
            }
            else
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // The tutorial image is stretched to the full width by height.
                spriteBatch.Draw(TutorialPages[TutorialPage], new Rectangle(0, 0, width, height), Color.White);
                spriteBatch.End();
            }
        }
        /// <summary>
        /// Updates the menu system from the players' controller input.
        /// </summary>
        /// <param name="Gametime">The current GameTime</param>
        public void UpdateMenu(GameTime Gametime)
        {
            // Called every frame, so the main menu picks up a change in trial status at once.
            UpdateBuyStatus();
            int Direction = 0;
            if (Game1.Player1.MenuUp() || Game1.Player2.MenuUp())
                Direction = -1;
            // Down is checked last, so it wins when up and down are both held.
            if (Game1.Player1.MenuDown() || Game1.Player2.MenuDown())
                Direction = 1;

            // Latches the current time once after a return to the main menu; the gate below then
            // blocks selections for one second.
            if (ResetPrev)
            {
                PrevGameTime = Gametime.TotalGameTime;
                ResetPrev = false;
            }
            if (PrevGameTime + new TimeSpan(0, 0, 1) < Gametime.TotalGameTime)
            {
                // && binds tighter than ||: A selects on any menu except GameOver, and only Start
                // selects on GameOver.
                if (Game1.Player1.MenuA() && this.currentMenu != Menus.GameOver || Game1.Player1.MenuStart() && this.currentMenu == Menus.GameOver)
                {
                    if (MenuSelected != null)
                    {
                        // On the main menu this records which controller made the choice; other
                        // menus keep the index chosen earlier.
                        if (CurrentMenu == Menus.Main)
                            SelectedIndex = Game1.FirstPlayer;
                        MenuSelected(null, new EventArgs());
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                }
                if (Game1.Player2.MenuA() && this.currentMenu != Menus.GameOver || Game1.Player2.MenuStart() && this.currentMenu == Menus.GameOver)
                {
                    if (MenuSelected != null)
                    {
                        if (CurrentMenu == Menus.Main)
                            SelectedIndex = Game1.SecondPlayer;
                        MenuSelected(null, new EventArgs());
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                }
            }
            // Back is not held by the one-second gate, and its sound plays only when a handler is
            // subscribed.
            if (Game1.Player1.MenuBack() || Game1.Player1.MenuB() || Game1.Player2.MenuBack() || Game1.Player2.MenuB())
            {
                if (MenuBack != null)
                {
                    MenuBack(null, new EventArgs());
                    Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                }
            }
            if (Direction > 0 || Direction < 0)
            {
                Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Shuffle);
            }
            // Only player one's left and right change volumes, and only on the row currently
            // highlighted.
            if (Options == GameOptions)
            {
                if (selection == 0)
                {
                    if (Game1.Player1.MenuLeft())
                    {
                        MusicVolume -= 5;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                    if (Game1.Player1.MenuRight())
                    {
                        MusicVolume += 5;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                    // Clamp after stepping: 100 + 5 = 105 becomes 100.
                    if (MusicVolume > 100) MusicVolume = 100;
                    if (MusicVolume < 0) MusicVolume = 0;
                    APlayer.MusicVolume = MusicVolume;
                    APlayer.SetMusicVol();
                    // Rewriting the label each frame keeps the shown text in step with the value.
                    GameOptions[0] = "Music: " + MusicVolume.ToString() + "%";
                }
                if (selection == 1)
                {
                    if (Game1.Player1.MenuLeft())
                    {
                        SFXVolume -= 5;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                    if (Game1.Player1.MenuRight())
                    {
                        SFXVolume += 5;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
                    }
                    if (SFXVolume > 100) SFXVolume = 100;
                    if (SFXVolume < 0) SFXVolume = 0;
                    // The SFX volume is only assigned, while the music path also calls
                    // SetMusicVol.
                    APlayer.SFXVolume = SFXVolume;
                    GameOptions[1] = "SFX: " + SFXVolume.ToString() + "%";
                }
            }
            // The selection moves after the volume handling, so a volume change applies to the row
            // highlighted before this frame's move.
            if (Direction > 0) { selection++; }
            if (Direction < 0) { selection--; }

            // Wraparound: with 7 options, 6 + 1 becomes 0 and 0 - 1 becomes 6.
            if (selection >= Options.Length) selection = 0;
            if (selection < 0) selection = Options.Length - 1;
            // Shoulder buttons turn tutorial pages even when TutorialMode is off, so the page
            // index can change in the background.
            if (Game1.Player1.RightShoulder(true) || Game1.Player2.RightShoulder(true))
                TutorialPage++;
            if (Game1.Player1.LeftShoulder(true) || Game1.Player2.LeftShoulder(true))
                TutorialPage--;
            if (TutorialPage < 0) TutorialPage = 5;
            if (TutorialPage > 5) TutorialPage = 0;

        }
    }
}
