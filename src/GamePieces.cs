/*
 * Holds one player's hexagon terrain grid and runs its rules. It generates a queue of falling
 * pieces that the player moves, turns and retypes, and applies the effect of each hexagon as it
 * lands on the tile below. Per-frame passes move water, advance timed terrain changes, tilt the
 * board under uneven weight, and run volcano eruptions, fireballs and earthquakes. Other methods
 * score the board, test for game over and draw it with instancing. The constructor only loads
 * particle templates, so Initialize must run before anything reads Pieces, SurroundingHexagons or
 * the instance lists, which every later method shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using XNAnimation;
using XNAnimation.Controllers;
using GamePieceType = Hexement.TerrainHexagon.GamePieceType;
using GamePieceTransition = Hexement.TerrainHexagon.GamePieceTransition;

namespace Hexement
{
    /// <summary>
    /// Grids in this class are indexed [x, y], and a cell is playable only where TestPiece is true.
    /// Cells outside the playable hexagon stay in the array with Active false, so their neighbours
    /// still list them and water can flow into them and be lost.
    /// </summary>
    public class GamePieces
    {

        #region Variables

        //---------------attacking player number-------------
        public PlayerIndex PlayerNum;

        //----------------game score bonuses-------------
        const float TREE_BONUS = 1.0f;
        /// <summary>
        /// WaterFlow adds this times the water height of each tile with no lower neighbour, so a
        /// tile holding 2 units of still water adds 1.0 to HeldWater on each pass.
        /// </summary>
        const float WATER_HELD_BONUS = .5f;
        /// <summary>
        /// Terraform adds this to AirProduction for every tile whose water is deeper than 2, on top
        /// of any tree or fish bonus for the same tile.
        /// </summary>
        const float TURTLE_BONUS = 3.0f;
        /// <summary>
        /// Added by Terraform for every tile whose FishFactor ends above 3, meaning a Water tile
        /// with at least three wet neighbours or a dry-typed tile with four.
        /// </summary>
        const float FISH_BONUS = 2.0f;
        /// <summary>
        /// Negative, so each Fire tile counted in Terraform lowers FiresSet by one, and UpdateScore
        /// then takes the truncated total off Score.
        /// </summary>
        const float FIRE_BONUS = -1.0f;

        //-------storage variables-------
        public GameSettings.LevelDefinition CurrentLevel = new GameSettings.LevelDefinition(); //Level Variables
        /// <summary>
        /// World units per height step. FindTranslation multiplies a falling distance by it, and
        /// Draw multiplies water heights by it to place water surfaces, turtles and fish.
        /// </summary>
        public const float UnitHeight = 25.0f; //Height of the Cube

        //---------------player input--------------
        HexInput Player; //Used to read the player's input
        /// <summary>
        /// Kept within -90 to 0 degrees by UpdateCamera, while the rotation below is wrapped into 0
        /// to 360 degrees.
        /// </summary>
        private float cameraArc; // Camera pitch
        private float cameraRotation; // Camera rotation
        /// <summary>
        /// Clamped to 500..3500 world units after zoom and shake have been added.
        /// </summary>
        private float cameraDistance; // Camera distance

        //----------------Screen shake--------------
        public int StompFrame;
        /// <summary>
        /// Frames of alternating zoom shake still to play. UpdateTilt sets 50 in the high tilt band
        /// and UpdateCamera counts it down; StompFrame above counts down the same way for landing
        /// impacts, with the shake shrinking as it goes.
        /// </summary>
        public int TiltWarningFrame;

        //-------------------Camera-------------------
        public Matrix cameraProjectionMatrix; // Camera Projection Matrix
        public Matrix cameraViewMatrix; // Camera View Matrix
        /// <summary>
        /// Rebuilt in UpdateCamera as a turn about Z by minus cameraRotation, independent of the
        /// pitch.
        /// </summary>
        public Matrix worldRotMatrix; //Used to emulate player's perspective

        //----------------gameplay bools/-floats-counters--------------

        //for currently falling piece
        public bool FallingPieceExists;


        //game score bonuses
        public float AirProduction = 0;
        /// <summary>
        /// Both bonuses are rebuilt from zero on each WaterFlow pass. Terraform also zeroes
        /// AirProduction and refills it with the tree, turtle and fish bonuses.
        /// </summary>
        public float HeldWater = 0;
        /// <summary>
        /// Reset in UpdateScore but never read.
        /// </summary>
        private int ScoreUpdateCounter = 0; //Counter to see how often to update the bonuses over the cannon total
        /// <summary>
        /// Grows by one per NewFallingPiece call, by 50 for each volcano Terraform quenches, and by
        /// the truncated bonuses on each UpdateScore call.
        /// </summary>
        public long Score = 0;//Variable to hold the amount of points that will go towards the cannon
        /// <summary>
        /// Adds up water that leaves the playable area in WaterFlow. It drops by 0.05, never below
        /// zero, when fire lands on wet ground, and TestGameEnd ends the game once it passes
        /// level_wo_max.
        /// </summary>
        public float LostWater = 0;
        /// <summary>
        /// Rebuilt by Terraform as FIRE_BONUS times the number of Fire tiles, so it is zero or
        /// negative.
        /// </summary>
        public float FiresSet = 0;

        //--------------Terrain-----------------
        public TerrainHexagon[,] Pieces;

        //----------Previous Terrain Used For Undo---------------
        public TerrainHexagon[,] PreviousPieces;
        /// <summary>
        /// GenPiece moves PreviousPieces here before snapshotting the live grid into
        /// PreviousPieces, so these two hold the grids from two pieces back and one piece back.
        /// </summary>
        public TerrainHexagon[,] RevertPieces;

        //---------neighbouring hexagons-----------
        public TerrainHexagon[,, ] SurroundingHexagons;

        //------------Instancing Variables-------------
        private List<Matrix>[] instanceTransforms; //Instancing Matrixs
        /// <summary>
        /// Both arrays are indexed by (int)GamePieceType and refilled on every Draw call. The
        /// highlight list is drawn at full alpha with a tint, and the plain list at 0.5.
        /// </summary>
        private List<Matrix>[] highlightTransforms; //For the glowing.
        /// <summary>
        /// Refilled each Draw call. These three lists feed the turtle, fish and flying rock models,
        /// which are drawn apart from the per-type models.
        /// </summary>
        private List<Matrix> turtleTransforms; //Instancing Matrixs
        private List<Matrix> fishTransforms; //Instancing Matrixs
        private List<Matrix> rockTransforms; //Instancing Matrixs

        //------------------sizes-------------------
        private int length; //Length of the terrain, longest Y
        private int width; //Width of the terrain, longest X
        /// <summary>
        /// The array sizes stay fixed after construction. The visible sizes choose the centred
        /// hexagon that is playable and can grow through ExpandTerrain or shrink through
        /// SetTerrainSize.
        /// </summary>
        public int vis_length; //Visible length of the terrain, longest Y
        public int vis_width; //Visible width of the terrain, longest X

        /// <summary>
        /// Fixed at 9 by both constructors. It matches the nine entries of DrawOrder in Draw and
        /// the number of per-type transform lists.
        /// </summary>
        private int ModelCount; //Number of Model Types
        /// <summary>
        /// Filled in Initialize from the model names stored on Pieces[0, 0]. An index whose name is
        /// null stays null, and each loaded model is shared by every instance of that type.
        /// </summary>
        private InstancedModel[] Models; //Instance Models

        //-------------Bracket Displays for Tilt warning--------------------
        private InstancedModel Bracket; //model for the warning brackets in the four corners of the field when tilt is high.
        /// <summary>
        /// Set in Initialize at the four corner cells of the array, turned 0, 90, -90 and 180
        /// degrees about Y. Draw shows one of them, chosen by the signs of Tilt_Vector.
        /// </summary>
        private Matrix[] BracketMatrix = new Matrix[4]; //Matrices used for display.
        /// <summary>
        /// This array and the next two are never assigned.
        /// </summary>
        private Matrix[] BracketMatrix2 = new Matrix[4]; //The first index is used. Matrices used for display.
        private Matrix[] BracketMatrix3 = new Matrix[4]; //The first index is used. Matrices used for display.
        private Matrix[] BracketMatrix4 = new Matrix[4]; //The first index is used. Matrices used for display.

        //------------turtle and fish-------------
        private InstancedModel Turtle; //Turtle model
        private InstancedModel Fish; //Fish model

        //------------rock model-------------
        private InstancedModel Rock;

        //-------------Volcanoes and Earthquakes-------------
        public SkinnedModel Volcanos; //Volcano Model
        /// <summary>
        /// Plays the eruption clip once, since LoopEnabled is false. UpdateVolcanos polls
        /// HasFinished to decide when to throw the fire ring.
        /// </summary>
        public AnimationController VolcanoController; //Animating Volcano
        /// <summary>
        /// In this class it drives only the camera shake; all gameplay randomness comes from
        /// Game1.Rand.
        /// </summary>
        System.Random rnd = new System.Random();
        /// <summary>
        /// Grid x and y of the erupting volcano, stored as floats. UpdateVolcanos centres the fire
        /// ring on it, and Draw leaves out that cell's static model while the animation plays.
        /// </summary>
        Vector2 EruptingVolcanoPosition;
        /// <summary>
        /// Set together with QuenchedVolcano when Terraform or a water landing in FallPieces puts a
        /// volcano out. This class only sets them.
        /// </summary>
        public Vector2 QuenchedVolcanoPosition;
        public bool QuenchedVolcano;
        /// <summary>
        /// Identity means no eruption animation is running. Both UpdateVolcanos and Draw test for
        /// that value, and UpdateVolcanos puts it back when the animation ends.
        /// </summary>
        Matrix EruptingVolcanoTranform = Matrix.Identity;
        /// <summary>
        /// Holds TerrainHexagon objects that are cast back when read. It is cleared by WaterFlow
        /// and refilled only by Terraform.
        /// </summary>
        public System.Collections.ArrayList VolcanoList = new System.Collections.ArrayList();
        public System.Collections.ArrayList TreeList = new System.Collections.ArrayList();
        /// <summary>
        /// Earthquake candidates. Terraform keeps up to level_eq_number tiles that stand well above
        /// their neighbours, and UpdateVolcanos runs DoEarthquake on each of them when the timer
        /// runs out.
        /// </summary>
        public List<TerrainHexagon> HeightList = new List<TerrainHexagon>();
        /// <summary>
        /// True from the end of the eruption animation until NewFallingPiece restores the stashed
        /// piece. While it is set, the volcano timer does not run and Draw shows PreviousPiece in
        /// place of the fire ring.
        /// </summary>
        bool EruptionPiece = false;
        /// <summary>
        /// WaterFlow only zeroes this count, and Terraform recounts it from the grid. A volcano
        /// quenched during a Terraform pass still counts for that pass.
        /// </summary>
        public int Volcanocount = 0;
        public int NumTrees = 0;
        public int NumTurtles = 0;
        public int NumFish = 0;
        /// <summary>
        /// Set to width * length / 5 with integer division. For an 11 by 11 grid this is 24, so
        /// TestGameEnd ends the game at the 25th volcano.
        /// </summary>
        public int VolcanoMax = 0;
        /// <summary>
        /// Only ever raised in this class, by WaterFlow and Terraform. TestGameEnd ends the game
        /// once it passes 30.
        /// </summary>
        public float MaxHeight = 0;



        //----------------Content Manager------------------
        private ContentManager content;

        //--------------Graphics Device---------------
        private GraphicsDevice graphics;
        //--------------Particle Systems---------------
        private ParticleSystem smokeSystem;
        /// <summary>
        /// The loaded systems serve as templates. Effects are Clone or CloneEmitter copies of them,
        /// and most copies are handed to particleManager.
        /// </summary>
        private ParticleSystem fireSystem;
        private ParticleSystem fireSystem_loop;
        private ParticleSystem rockSystem_loop;
        private ParticleSystem splashSystem;
        private ParticleSystem vaporSystem;
        public ParticleSystem plusSystem;
        public ParticleSystem minusSystem;
        public ParticleSystem overflowSystem;
        public ParticleSystem attackSystem;
        /// <summary>
        /// Supplied by the caller. Both constructors clear its list, so systems left from an
        /// earlier board that used the same manager are dropped.
        /// </summary>
        public ParticleSystemManager particleManager;

        //-------------particle system variables-------------
        private float effectAmbientLightValue = 1.0f;
        private Vector3 effectLightDirection = new Vector3(0, 0, 1);






        //-------------Terraforming Logic---------------
        public Vector3 Ter_rotation = Vector3.Zero; //radians, used for rotating the terrain pieces
        /// <summary>
        /// Together with LastTypeCount, tracks runs of the same piece type so GenPiece can force
        /// Land after a long run of Water or Fire.
        /// </summary>
        private GamePieceType LastType;
        private int LastTypeCount;
        /// <summary>
        /// Flips between 1 and -1 on each shaken frame, so the tilt shake pushes the camera out and
        /// in by turns.
        /// </summary>
        private int multiplier = 1;
        private float camdist;//distance from center of the terrain

        //-------------end game logic---------------
        public Game1.GameOverType go_type;

        //-------------tilt logic---------------
        public Vector2 Tilt_Vector = Vector2.Zero; //Causes the terrain to rotate around an axis of this direction, and magnitude
        /// <summary>
        /// Length of the unscaled tilt sum from UpdateTilt. It is compared with Max_Tilt_Magnitude
        /// at an eighth for the bracket, at half and three quarters for the warnings, and above the
        /// full value for game over.
        /// </summary>
        public float TiltMagnitude = 0f;
        /// <summary>
        /// True while a tilt warning is showing. TiltAnnoyCntr counts the UpdateTilt calls until it
        /// clears.
        /// </summary>
        public bool TiltAnnoy = false;
        public int TiltAnnoyCntr = -1;
        public int Max_Tilt_Magnitude = 200;
        /// <summary>
        /// Cooldown in UpdateTilt calls before another warning cue may play. It resets to 0
        /// whenever tilt falls to half the maximum.
        /// </summary>
        private int AnnoyingCounter = 0;

        //-------------Tilted piece destruction logic---------------
        public int Overflowing = 0;

        //-------------Falling Piece logic---------------
        public FallingComponent fallingPiece = new FallingComponent(); //Used to store the current falling piece.
        /// <summary>
        /// fallingPiece, newfallingPiece and nextfallingPiece form a three-slot queue.
        /// NewFallingPiece shifts each slot forward and GenPiece fills the last one.
        /// </summary>
        public FallingComponent newfallingPiece = new FallingComponent(); //Used to store the next falling piece.
        public FallingComponent nextfallingPiece = new FallingComponent(); //Used to store the piece after the next falling piece.
        /// <summary>
        /// Holds the player's piece while a volcano's fire ring falls in its place.
        /// </summary>
        private FallingComponent PreviousPiece;
        private int CornerCounter = 0;
        /// <summary>
        /// Makes the first NewFallingPiece call only fill the queue.
        /// </summary>
        bool firstrun = true;
        /// <summary>
        /// Phase in radians for the bobbing of turtles and fish. Draw steps it by 0.1 per call and
        /// wraps it after it passes 2π.
        /// </summary>
        float turtletimer = 0.0f;

        public float scale = 1;//scale of the pieces
        /// <summary>
        /// 2·sqrt(3·25²) = 2·43.30 ≈ 86.60, the spacing between centres in a row. Each following
        /// row starts half of this further along, so the rows interlock.
        /// </summary>
        public float HGap = (float)(Math.Sqrt(3 * 25 * 25) * 2);//horizontal distance between hexes that are side by side


        public float VGap = 75.0f; //vertical distance between hexes that are side by side
        /// <summary>
        /// Fireballs in flight. UpdateVolcanos advances them and applies FallVolcano to each target
        /// when a rock lands.
        /// </summary>
        List<VolcanoRock> Rocks = new List<VolcanoRock>();
        /// <summary>
        /// Milliseconds until the next earthquake and eruption. -1 marks it unset, and
        /// UpdateVolcanos then loads level_volcano_timer; landing fire on fire or on a volcano
        /// subtracts 2000.
        /// </summary>
        public float VolcanoTimer = -1.0f;

        #endregion//Variables


        /* Get Hexagon in position */
        public TerrainHexagon GetHexagon(int x, int y) { return Pieces[x, y]; }


        /// <summary>
        /// Makes the full and visible sizes equal, so the whole hexagon that fits the array is
        /// playable. It loads the particle templates but builds no grid, so Initialize must follow.
        /// </summary>
        public GamePieces(int Length, int Width, ContentManager Content, GraphicsDevice Graphics, HexInput player, ParticleSystemManager PM)
        {
            length = Length;
            width = Width;
            vis_length = Length;
            vis_width = Width;
            
            Player = player;
            ModelCount = 9;
            Models = new InstancedModel[ModelCount];
            content = Content;
            graphics = Graphics;
            // Integer division: width 11 and length 11 give 121 / 5 = 24.
            VolcanoMax = width * length / 5;

            // Each template is loaded through the content pipeline and then given InitContent with
            // the same manager before any clone is made from it.
            smokeSystem = content.Load<ParticleSystem>("PSys\\smokeSystem");
            smokeSystem.InitContent(content);

            fireSystem = content.Load<ParticleSystem>("PSys\\fireSystem");
            fireSystem.InitContent(content);

            fireSystem_loop = content.Load<ParticleSystem>("PSys\\fireSystem_loop");
            fireSystem_loop.InitContent(content);

            rockSystem_loop = content.Load<ParticleSystem>("PSys\\rockSystem_loop");
            rockSystem_loop.InitContent(content);

            splashSystem = content.Load<ParticleSystem>("PSys\\splashSystem");
            splashSystem.InitContent(content);

            vaporSystem = content.Load<ParticleSystem>("PSys\\vaporSystem");
            vaporSystem.InitContent(content);

            plusSystem = content.Load<ParticleSystem>("PSys\\plusSystem");
            plusSystem.InitContent(content);

            minusSystem = content.Load<ParticleSystem>("PSys\\minusSystem");
            minusSystem.InitContent(content);

            overflowSystem = content.Load<ParticleSystem>("PSys\\overflowSystem");
            overflowSystem.InitContent(content);

            attackSystem = content.Load<ParticleSystem>("PSys\\attackSystem");
            attackSystem.InitContent(content);
            particleManager = PM;
            // Clearing before setting up shaders leaves the shared manager holding only this
            // board's effects. The camera matrices passed next still hold their default values,
            // since UpdateCamera has not run yet.
            particleManager.ParticleSystems.Clear();
            particleManager.SetupShaderEffects(graphics, content, cameraViewMatrix, cameraProjectionMatrix, effectLightDirection, effectAmbientLightValue);

        }

        /// <summary>
        /// Same as the first constructor, except the playable region can start smaller than the
        /// array. ExpandTerrain then grows it by two per call until it reaches the full size.
        /// </summary>
        public GamePieces(int Length, int Width, int VisibleLength, int VisibleWidth, ContentManager Content, GraphicsDevice Graphics, HexInput player, ParticleSystemManager PM)
        {
            length = Length;
            width = Width;
            vis_length = VisibleLength;
            vis_width = VisibleWidth;
            
            Player = player;
            ModelCount = 9;
            Models = new InstancedModel[ModelCount];
            content = Content;
            graphics = Graphics;
            VolcanoMax = width * length / 5;

            smokeSystem = content.Load<ParticleSystem>("PSys\\smokeSystem");
            smokeSystem.InitContent(content);

            fireSystem = content.Load<ParticleSystem>("PSys\\fireSystem");
            fireSystem.InitContent(content);

            rockSystem_loop = content.Load<ParticleSystem>("PSys\\rockSystem_loop");
            rockSystem_loop.InitContent(content);

            fireSystem_loop = content.Load<ParticleSystem>("PSys\\fireSystem_loop");
            fireSystem_loop.InitContent(content);

            splashSystem = content.Load<ParticleSystem>("PSys\\splashSystem");
            splashSystem.InitContent(content);

            vaporSystem = content.Load<ParticleSystem>("PSys\\vaporSystem");
            vaporSystem.InitContent(content);

            plusSystem = content.Load<ParticleSystem>("PSys\\plusSystem");
            plusSystem.InitContent(content);

            minusSystem = content.Load<ParticleSystem>("PSys\\minusSystem");
            minusSystem.InitContent(content);

            overflowSystem = content.Load<ParticleSystem>("PSys\\overflowSystem");
            overflowSystem.InitContent(content);

            attackSystem = content.Load<ParticleSystem>("PSys\\attackSystem");
            attackSystem.InitContent(content);
            particleManager = PM;
            particleManager.ParticleSystems.Clear();
            particleManager.SetupShaderEffects(graphics, content, cameraViewMatrix, cameraProjectionMatrix, effectLightDirection, effectAmbientLightValue);

        }

        /// <summary>
        /// Re-lays the grid after the visible size changes. Cells inside TestPiece are placed and
        /// activated, and the rest are switched off. Unlike Initialize, it keeps each cell's height
        /// (raised to at least 1) and type, and turns only None into Rock, so cells from an earlier
        /// layout keep their terrain.
        /// </summary>
        void UpdateTerrain()
        {
            float hpos;
            // Rows start at half the total depth and step down by VGap. With length 10 and scale
            // 1, the first row sits at z = 375 and each later row is 75 lower.
            float vpos = length * VGap / 2 * scale;

            for (int y = 0; y < width; y++)
            {
                // Row start is width·HGap/-1.414, about -612.4 for width 10, plus half a gap
                // (43.30) per row. That offset is what lines the rows up as hexagons.
                hpos = width * HGap / -1.414f * scale;
                hpos += HGap * scale * y / 2f;
                for (int x = 0; x < length; x++)
                {
                    if (TestPiece(x, y))
                    {
                        Pieces[x, y].rotation = Vector3.Zero;
                        Pieces[x, y].translation = new Vector3(hpos, 0, vpos);
                        Pieces[x, y].scale = scale;
                        // A cell newly brought into play may have height 0 or a None type; both
                        // are raised to a flat Rock tile.
                        if (Pieces[x, y].Height < 1f)
                            Pieces[x, y].Height = 1f;
                        Pieces[x, y].Unitheight = UnitHeight;
                        Pieces[x, y].Initialize();
                        Pieces[x, y].x = x;
                        Pieces[x, y].y = y;
                        if (Pieces[x, y].Type == GamePieceType.None)
                            Pieces[x, y].Type = GamePieceType.Rock;
                        Pieces[x, y].Active = true;
                    }
                    else
                    {
                        Pieces[x, y].Active = false;
                    }
                    hpos += HGap * scale;
                }
                vpos -= VGap * scale;
            }
        }

        public void SetTerrainSize(int size)
        {
            // Only shrinks the visible area. A size at or above the full length leaves the visible
            // sizes as they were, but the layout is redone either way.
            if (size < length)
            {
                vis_length = size;
                vis_width = size;
            }
            UpdateTerrain();
        }


        public void ExpandTerrain()
        {
            // Adds two to each visible size, which TestPiece centres as one more ring on each
            // side. With width 11 and visible 7, the offset falls from 2 to 1.
            if (vis_length < length)
            {
                vis_length += 2;
                vis_width += 2;
            }
            UpdateTerrain();
        }

        /// <summary>
        /// Tests membership in the playable hexagon. First it checks the centred square of visible
        /// size, then two diagonal limits that cut off opposite corners. Used by every placement
        /// and bounds check in this class.
        /// </summary>
        public bool TestPiece(int x, int y)
        {
            // The square's offset is (width - vis_width) / 2 with integer division. Width 11 and
            // visible 7 give offset 2, so x must be 2 to 8.
            if (x < (width - vis_width) / 2 ||
                x >= ((width - vis_width) / 2 + vis_width)) return false;
            if (y < (length - vis_length) / 2 ||
                y >= ((length - vis_length) / 2 + vis_length)) return false;
            // With width = length = 11 and full visibility, the offset is 0 and this line needs y
            // ≥ 5 - x. Column 0 therefore starts at y 5, while column 5 starts at 0.
            if (y < ((length - vis_length) / 2) + length / 2 - x) return false;
            // The opposite corner in the same example is y ≤ 15 - x, so column 10 ends at y 5.
            // Columns 0, 5 and 10 then hold 6, 11 and 6 cells.
            if (y > length - 1 - ((length - vis_length) / 2) + (length - 1) / 2 - x) return false;
            return true;
        }

        /// <summary>
        /// Builds a fresh board and must run after construction and before the other methods. It
        /// also clears the falling piece's hexagons, the tilt, the eruption marker and the score.
        /// The piece queue, firstrun, LostWater, MaxHeight and the streak counters keep their
        /// values.
        /// </summary>
        public void Initialize()
        {
            ResetCamera();
            //create size of pieces
            Pieces = new TerrainHexagon[width, length];
            // Dropping the hexagons means HighlightBelow and FallPieces find nothing to act on
            // until NewFallingPiece supplies a piece.
            fallingPiece.FallingHexagons = null;
            FallingPieceExists = false;
            Tilt_Vector = Vector2.Zero;
            TiltMagnitude = 0;
            EruptingVolcanoPosition = Vector2.Zero;
            EruptingVolcanoTranform = Matrix.Identity;
            Score = 0;
                        
            //Initialize Instance model list
            instanceTransforms = new List<Matrix>[ModelCount];
            highlightTransforms = new List<Matrix>[ModelCount];
            turtleTransforms = new List<Matrix>();
            fishTransforms = new List<Matrix>();
            rockTransforms = new List<Matrix>();
            for (int i = 0; i < ModelCount; i++)
            {
                instanceTransforms[i] = new List<Matrix>();
                highlightTransforms[i] = new List<Matrix>();
            }


            //Allocate size of terrain help find middle pieces
            float hpos;
            float vpos = length * VGap / 2 * scale;
            //Allocate the middle pieces below the player's feet
            for (int y = 0; y < width; y++)
            {//allocate positions for terrain pieces
                hpos = width * HGap / -1.414f * scale;
                hpos += HGap * scale * y / 2f;
                for (int x = 0; x < length; x++)
                {
                    //initialize center
                    Pieces[x, y] = new TerrainHexagon();
                    // Every slot has just been given a new object, so later loops can read any
                    // Pieces[x, y]. Only cells that pass TestPiece get a position; the rest are
                    // only switched off.
                    if (TestPiece(x, y))
                    {
                        Pieces[x, y].rotation = Vector3.Zero;
                        Pieces[x, y].translation = new Vector3(hpos, 0, vpos);
                        Pieces[x, y].scale = scale;
                        // New playable cells start flat, at height 1, as Rock.
                        Pieces[x, y].Height = 1;
                        Pieces[x, y].Unitheight = UnitHeight;
                        Pieces[x, y].Initialize();
                        Pieces[x, y].x = x;
                        Pieces[x, y].y = y;
                        //start them off as rock pieces
                        Pieces[x, y].Type = GamePieceType.Rock;
                    }
                    else
                    {
                        Pieces[x, y].Active = false;
                    } 
                    hpos += HGap * scale;
                }
                vpos -= VGap * scale;
            }

            //Load the models needed for the instancing references
            for (int i = 0; i < Pieces[0, 0].GamePieceModel.Length; i++)
            {
                // Model names are read from Pieces[0, 0] whether or not that corner is playable.
                // Each non-null name is loaded once, into the slot whose index matches the piece
                // type.
                if (Pieces[0, 0].GamePieceModel[i] != null)
                    Models[i] = content.Load<InstancedModel>(Pieces[0, 0].GamePieceModel[i]);
            }



            //load the bracket model used for displaying the bad tilt
            Bracket = content.Load<InstancedModel>("Models\\Bracket");
            // Each corner bracket is turned to face inward from its corner: 0, 90, -90 and 180
            // degrees of yaw for the four corners of the array.
            BracketMatrix[0] = Matrix.CreateTranslation(Pieces[0, 0].translation);
            BracketMatrix[1] = Matrix.CreateFromYawPitchRoll((float)Math.PI / 2, 0, 0) * Matrix.CreateTranslation(Pieces[0, length - 1].translation);
            BracketMatrix[2] = Matrix.CreateFromYawPitchRoll(-(float)Math.PI / 2, 0, 0) * Matrix.CreateTranslation(Pieces[width - 1, 0].translation);
            BracketMatrix[3] = Matrix.CreateFromYawPitchRoll((float)Math.PI, 0, 0) * Matrix.CreateTranslation(Pieces[width - 1, length - 1].translation);

            //load the volcano model
            Volcanos = content.Load<SkinnedModel>("Animation\\Volcano-Anim");
            VolcanoController = new AnimationController(Volcanos.SkeletonBones);
            // A non-looping clip lets HasFinished report the end of an eruption.
            VolcanoController.LoopEnabled = false;

            //load the turtle model
            Turtle = content.Load<InstancedModel>("Models\\Turtle");

            //load the fish model
            Fish = content.Load<InstancedModel>("Models\\Fish");

            //load the Rock model
            Rock = content.Load<InstancedModel>("Models\\VolcanoRock");

            {
                //get surrounding Hexagons for each position in the array 
                SurroundingHexagons = new TerrainHexagon[width, length, 6];
                // The neighbour table is built once here and read by WaterFlow, Terraform and
                // DoEarthquake each pass. The cell objects never change, so their Active flags and
                // heights stay current through it.
                TerrainHexagon[] TempHexes;
                for (int a = 0; a < width; a++)
                {
                    for (int b = 0; b < length; b++)
                    {
                        // A Ring at rotation 0 lists the six neighbour coordinates in a fixed
                        // order: (x, y-1), (x-1, y), (x-1, y+1), (x, y+1), (x+1, y), (x+1, y-1).
                        // Rotation 0 is turned six steps and comes back unchanged.
                        TempHexes = GenerateShape(FallingComponent.ComponentShape.Ring, GamePieceType.Water, a, b, 0, null, 0);
                        for (int c = 0; c < 6; c++)
                        {
                            // Neighbours off the array stay null in the table. Neighbours that
                            // exist but are inactive are still listed, and WaterFlow relies on
                            // that to spill water off the board.
                            if (TempHexes[c].x < width && TempHexes[c].x >= 0)
                            {
                                if (TempHexes[c].y < length && TempHexes[c].y >= 0)
                                {
                                    SurroundingHexagons[a, b, c] = (Pieces[TempHexes[c].x, TempHexes[c].y]);
                                }
                            }
                        }
                    }
                }
            }
        }

        //This resets the camera back to the original position before starting a game.
        public void ResetCamera()
        {
            ResetCamera(false);
        }

        //This resets the camera back to the original position before starting a game.
        public void ResetCamera(bool Multi)
        {
            // The multiplayer view starts flatter and further out: -25 degrees of pitch at
            // distance 2000, against -45 degrees at 1700 for one board.
            if (Multi)
            {
                cameraArc = -25;
                cameraRotation = 180.0f;
                cameraDistance = 2000f;
                
            }
            else
            {
                cameraArc = -45;
                cameraRotation = 180.0f;
                cameraDistance = 1700f;
            }

        }

        //This updates the camera.
        public void UpdateCamera(GameTime gameTime)
        {

            // Uses the viewport's width-to-height ratio; the other overload takes the ratio from
            // its caller.
            UpdateCamera(gameTime, (float)graphics.Viewport.Width / (float)graphics.Viewport.Height);


         }

        //This updates the camera.
        public void UpdateCamera(GameTime gameTime, float aspectRatio)
        {


            // All camera motion scales with frame time in milliseconds. A full stick at 16.7 ms
            // per frame turns the view 1.67 degrees and pitches it 0.83 degrees.
            float time = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Calculate movement of camera
            cameraArc += Player.RightStick.Y * time * 0.05f;

            // Protect the camera from pitching too far up or down
            if (cameraArc > 0)
                 cameraArc = 0;
            else if (cameraArc < -90)
                 cameraArc = -90;

            // Calculate rotation of camera
            cameraRotation += Player.RightStick.X * time * 0.10f;

            // Wraps the rotation back into 0..360 so it never grows without limit.
            if (cameraRotation > 360)
                cameraRotation -= 360;
            if (cameraRotation < 0)
                cameraRotation += 360;

            //add randomness while the tilt warning is shown
            float randoffset = 0;
            // Tilt shake: an offset in [0, 40) whose sign alternates each frame. It is added to
            // the stored distance, so consecutive frames tend to cancel.
            if (TiltWarningFrame != 0)
            {
                randoffset = Convert.ToSingle(rnd.NextDouble());
                randoffset *= 40 * multiplier;
                TiltWarningFrame--;
                //alternate inputs
                if (multiplier > 0)
                    multiplier = -1;
                else
                    multiplier = 1;
            }

            //camera zoom
            cameraDistance += Player.LeftTrigger * time * 1.50f;
            // The left trigger zooms out and the right trigger zooms in at 1.5 units per
            // millisecond, about 25 units per frame at 16.7 ms.
            cameraDistance -= Player.RightTrigger * time * 1.50f;


            // The shake is applied before the clamp, so it can never push the camera past the zoom
            // limits.
            cameraDistance += randoffset;

            // Protect the camera from zooming too far in and out
            if (cameraDistance > 3500)
                cameraDistance = 3500;
            else if (cameraDistance < 500)
                cameraDistance = 500;


            //add randomness that dies off super fast
            float stompoffset = 0;
            // Stomp shake: a value in [-0.8, 0.2) times StompFrame·3. Right after a volcano
            // landing (StompFrame 25) it lies in [-60, 15) and shrinks to nothing as StompFrame
            // counts down. It moves only this frame's look-at target and is not stored.
            if (StompFrame != 0)
            {
                stompoffset = Convert.ToSingle(rnd.NextDouble()) - 0.8f;
                stompoffset *= StompFrame *3;
                StompFrame--;
            }

            // Calculate the new camera view matrix
            cameraViewMatrix = Matrix.CreateTranslation(0, 0, 0) *
                               Matrix.CreateRotationY(MathHelper.ToRadians(cameraRotation)) *
                               Matrix.CreateRotationX(MathHelper.ToRadians(cameraArc)) *
                               Matrix.CreateLookAt(new Vector3(0, 0, -cameraDistance),
                                                   new Vector3(0+stompoffset, 0+stompoffset, 0),
                                                   Vector3.Up);
            //find the world matrix rotation idependent of look at vector
            worldRotMatrix = Matrix.CreateRotationZ(MathHelper.ToRadians(-cameraRotation));

            //Calculate the new perspective projection matrix based on the viewport width/height aspect ratio
            cameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1.0f, 150000.0f);



        }

        /* Get a vector used when checking if something can be placed in that position */
        private Vector3 FindTranslation(int X, int Y, float height)
        {
            // Positions a hexagon over cell (X, Y) at height·UnitHeight. Cells outside the
            // playable hexagon get Vector3.Zero, and TestHexagons rejects any active hexagon on
            // such a cell.
            if (TestPiece(X, Y))
                return new Vector3(Pieces[X, Y].translation.X, height * UnitHeight, Pieces[X, Y].translation.Z);
            else
                return Vector3.Zero;
        }

        /* Changes the shape of the falling piece by a value of change */
        public void ChangefallingPieceShape(int change)
        {
            // Steps through the shape values with wrap-around at both ends: Ring + 1 becomes
            // Single and Single - 1 becomes Ring. This relies on Single and Ring being the lowest
            // and highest shape values.
            FallingComponent.ComponentShape newshape = (FallingComponent.ComponentShape)(fallingPiece.FallingPieceShape + change);
            if (newshape > FallingComponent.ComponentShape.Ring)
                newshape = FallingComponent.ComponentShape.Single;
            if (newshape < FallingComponent.ComponentShape.Single)
                newshape = FallingComponent.ComponentShape.Ring;

            // The new shape is built at the current base, rotation and height with no old piece
            // passed. Active flags are not copied, since the number of hexagons can differ between
            // shapes.
            TerrainHexagon[] Hexagons = GenerateShape(newshape, fallingPiece.FallingPieceType, fallingPiece.FallingPieceBaseX, fallingPiece.FallingPieceBaseY, fallingPiece.FallingPieceRotation, null, fallingPiece.FallingPieceDistance);
            // A shape change that would leave the hexagon or hit terrain is dropped silently, and
            // the old footprint stays highlighted.
            if (TestHexagons(Hexagons, fallingPiece.FallingPieceDistance) > 0)
                return; //fail if hitting a terrain
            // Unlight the old footprint before the swap so no stale tiles stay lit, then light the
            // new one.
            HighlightBelow(false);
            fallingPiece.FallingHexagons = Hexagons;
            fallingPiece.FallingPieceShape = newshape;
            HighlightBelow(true);

        }

        /* Changes the type of the falling piece by a value of change */
        public void ChangefallingPieceType(int change)
        {
            if (change == -1)
                change = 2; //stepping back once equals stepping forward twice in the cycle of three types

            // Any other change below 1 leaves the type alone. A type outside Land, Water and Fire
            // matches no case and stays as it is while the loop still counts down.
            while (change > 0)
            {
                switch (fallingPiece.FallingPieceType)
                {
                    case GamePieceType.Land: fallingPiece.FallingPieceType = GamePieceType.Water; break;
                    case GamePieceType.Water: fallingPiece.FallingPieceType = GamePieceType.Fire; break;
                    case GamePieceType.Fire: fallingPiece.FallingPieceType = GamePieceType.Land; break;
                }
                change--;
            }

            // Every falling hexagon gets the new type and is re-initialised so its model follows.
            // FallingHexagons must not be null here.
            foreach (TerrainHexagon i in fallingPiece.FallingHexagons)
            {
                i.Type = fallingPiece.FallingPieceType;
                i.Initialize();
            }
        }

        /* Checks if game is over and returns true if so and false if not */
        public bool TestGameEnd()
        {
            // Checked in a fixed order, so when several limits are passed at once the first match
            // names the cause: volcanoes, then tilt, then height, then lost water.
            if (Volcanocount > VolcanoMax)
            {
                go_type = Game1.GameOverType.Volcanos;
                return true;
            }
            if (TiltMagnitude > Max_Tilt_Magnitude)
            {
                go_type = Game1.GameOverType.Tilt;
                return true;
            }
            if (MaxHeight > 30.0f)
            {
                go_type = Game1.GameOverType.Height;
                return true;
            }
            if (LostWater > CurrentLevel.level_wo_max)
            {
                go_type = Game1.GameOverType.Overflow;
                return true;
            }

            return false;
        }


        /* Updates the maximum tilt of the terrain.  This is used to determine when the terrain should fall over*/
        public void UpdateTilt()
        {
            // Centre offset. For width 11 this is 5, so x runs from -5 to 5 and equal weight on
            // both sides balances.
            float xoffset = width / 2f - 0.5f; //0.5 flattens it out
            float yoffset = length / 2f - 0.5f;
            Tilt_Vector = Vector2.Zero;
            for (int x = 0; x < width; x++)
                for (int y = 0; y < length; y++)
                {
                    TerrainHexagon Hexagon = Pieces[x, y];
                    float xpos, ypos;
                    xpos = x - xoffset;
                    ypos = y - yoffset;
                    // Shears x by half of y so the offset rows line up. On an 11 by 11 grid, cell
                    // (8, 5) gives (3, 0) and cell (5, 8) gives (1.5, 3).
                    xpos += ypos / 2;
                    // Weight is land height plus water height. Cell (8, 5) with height 2 adds -(3,
                    // 0)·2·2 = (-12, 0) after the negation and doubling below, which a matching
                    // cell at (2, 5) cancels.
                    Vector2 CellTilt = new Vector2(xpos, ypos) * (Hexagon.Height + Hexagon.WaterHeight);
                    CellTilt = -CellTilt; //reverses vector
                    Tilt_Vector += CellTilt* 2;
                    

                }
            // The magnitude is taken before scaling. Dividing by Max_Tilt_Magnitude / 25, which is
            // 8 for 200 with integer division, turns the vector into degrees, so a magnitude of
            // 160 tilts the board 20 degrees.
            TiltMagnitude = Tilt_Vector.Length();
            Tilt_Vector /= (Max_Tilt_Magnitude / 25);
            // Tilt about X follows the vector's Y component, and tilt about Z follows its X
            // component.
            Ter_rotation = new Vector3(MathHelper.ToRadians(Tilt_Vector.Y), 0, MathHelper.ToRadians(Tilt_Vector.X));


            //tilt warnings
            if ((TiltMagnitude > (Max_Tilt_Magnitude / 2)) &&
                (TiltMagnitude < (3 * Max_Tilt_Magnitude / 4)) &&
                AnnoyingCounter <= 0)
            {
                // Middle band, above half but below three quarters of the maximum (100 to 150 for
                // 200): one cue, then a cooldown of 240 calls.
                Game1.AudioPlayer.PlayCue(Audio.SFX.Tilt_Warning_S);
                TiltAnnoy = true;
                TiltAnnoyCntr = 50;
                AnnoyingCounter = 240;
            }

            if (TiltMagnitude >= (3 * Max_Tilt_Magnitude / 4) &&
                AnnoyingCounter <= 0)
            {
                // High band: a cue every 120 calls plus 50 frames of camera shake.
                Game1.AudioPlayer.PlayCue(Audio.SFX.Tilt_Warning_S);
                TiltAnnoy = true;
                TiltAnnoyCntr = 50;
                AnnoyingCounter = 120;
                TiltWarningFrame = 50;
            }

            // The post-decrement compares the old value. After being set to 50, TiltAnnoy stays
            // true until a call finds the counter already at -1.
            if (TiltAnnoyCntr-- < 0)
                TiltAnnoy = false;

            // Falling to half the maximum or below clears the cooldown, so the next crossing above
            // warns at once. Above half, the cooldown keeps counting down.
            if (TiltMagnitude <= (Max_Tilt_Magnitude / 2))
                AnnoyingCounter = 0;
            if (TiltMagnitude > (Max_Tilt_Magnitude / 2))
                AnnoyingCounter--;

            //overflow warning
            if (LostWater > CurrentLevel.level_wo_max * 0.82f)
                Game1.AudioPlayer.StartOverflowWarning();
            else
                Game1.AudioPlayer.StopOverflowWarning();


        }


        /* Updates the players score */
        public void UpdateScore()
        {
            // Each term is truncated toward zero separately: AirProduction 4.5, HeldWater 2.75 and
            // FiresSet -2 add 4 + 2 - 2 = 4. Only AirProduction is cleared, so later calls before
            // the next WaterFlow or Terraform add HeldWater and FiresSet again.
            Score += (int)(AirProduction)+(int)HeldWater+(int)FiresSet;
            AirProduction = 0;
            ScoreUpdateCounter = 0;
        }

        /* Generates a falling piece, returns it, and is a helper method for NewFallingPiece */
        private TerrainHexagon[] GenerateShape(FallingComponent.ComponentShape Shape, GamePieceType PieceType, int x, int y, int rotations, TerrainHexagon[] OldPiece, float FallingDistance)
        {
            // Builds new hexagons for a shape around base (x, y). It then turns them in 60-degree
            // steps, numbers them, copies Active flags from OldPiece when one is given, and places
            // each hexagon at the falling height. Every call returns fresh objects, so a rejected
            // candidate can be thrown away without touching the live piece.
            TerrainHexagon[] ShapePieces = null;

            //Generate a shape
            switch (Shape)
            {
                // One cell at the base.
                case FallingComponent.ComponentShape.Single:
                    ShapePieces = new TerrainHexagon[1];
                    ShapePieces[0] = new TerrainHexagon();
                    ShapePieces[0].Type = PieceType;
                    ShapePieces[0].x = x;
                    ShapePieces[0].y = y;
                    ShapePieces[0].scale = scale;
                    ShapePieces[0].Height = 1f;
                    ShapePieces[0].Unitheight = UnitHeight;
                    break;


                // Three cells in a row along x: (x-1, y), (x, y) and (x+1, y).
                case FallingComponent.ComponentShape.Line:
                    ShapePieces = new TerrainHexagon[3];
                    for (int i = 0; i < 3; i++)
                    {
                        ShapePieces[i] = new TerrainHexagon();
                        ShapePieces[i].Type = PieceType;
                        ShapePieces[i].x = x + i - 1;
                        ShapePieces[i].y = y;
                        ShapePieces[i].scale = scale;
                        ShapePieces[i].Height = 1f;
                        ShapePieces[i].Unitheight = UnitHeight;
                    }
                    break;


                // The centre (x, y) plus (x, y-1), (x-1, y+1) and (x+1, y).
                case FallingComponent.ComponentShape.Base:
                    ShapePieces = new TerrainHexagon[4];
                    for (int i = 0; i < 4; i++)
                    {
                        ShapePieces[i] = new TerrainHexagon();
                        ShapePieces[i].Type = PieceType;
                        switch (i)
                        {
                            case 0: { ShapePieces[i].x = x; ShapePieces[i].y = y - 1; } break;
                            case 1: { ShapePieces[i].x = x - 1; ShapePieces[i].y = y + 1; } break;
                            case 2: { ShapePieces[i].x = x; ShapePieces[i].y = y; } break;
                            case 3: { ShapePieces[i].x = x + 1; ShapePieces[i].y = y; } break;
                        }
                        ShapePieces[i].scale = scale;
                        ShapePieces[i].Height = 1f;
                        ShapePieces[i].Unitheight = UnitHeight;

                    }
                    break;


                // Five of the six neighbours, all but (x+1, y-1), without the centre.
                case FallingComponent.ComponentShape.Cup:
                    ShapePieces = new TerrainHexagon[5];
                    for (int i = 0; i < 5; i++)
                    {
                        ShapePieces[i] = new TerrainHexagon();
                        ShapePieces[i].Type = PieceType;
                        switch (i)
                        {
                            case 0: { ShapePieces[i].x = x; ShapePieces[i].y = y - 1; } break;
                            case 1: { ShapePieces[i].x = x - 1; ShapePieces[i].y = y; } break;
                            case 2: { ShapePieces[i].x = x - 1; ShapePieces[i].y = y + 1; } break;
                            case 3: { ShapePieces[i].x = x; ShapePieces[i].y = y + 1; } break;
                            case 4: { ShapePieces[i].x = x + 1; ShapePieces[i].y = y; } break;
                        }
                        ShapePieces[i].scale = scale;
                        ShapePieces[i].Height = 1f;
                        ShapePieces[i].Unitheight = UnitHeight;

                    }

                    break;


                // All six neighbours without the centre, in the order Initialize uses for the
                // neighbour table.
                case FallingComponent.ComponentShape.Ring:
                    ShapePieces = new TerrainHexagon[6];
                    for (int i = 0; i < 6; i++)
                    {
                        ShapePieces[i] = new TerrainHexagon();
                        ShapePieces[i].Type = PieceType;
                        switch (i)
                        {
                            case 0: { ShapePieces[i].x = x; ShapePieces[i].y = y - 1; } break;
                            case 1: { ShapePieces[i].x = x - 1; ShapePieces[i].y = y; } break;
                            case 2: { ShapePieces[i].x = x - 1; ShapePieces[i].y = y + 1; } break;
                            case 3: { ShapePieces[i].x = x; ShapePieces[i].y = y + 1; } break;
                            case 4: { ShapePieces[i].x = x + 1; ShapePieces[i].y = y; } break;
                            case 5: { ShapePieces[i].x = x + 1; ShapePieces[i].y = y - 1; } break;
                        }
                        ShapePieces[i].scale = scale;
                        ShapePieces[i].Height = 1f;
                        ShapePieces[i].Unitheight = UnitHeight;


                    }

                    break;
            }


            //rotate that shape accordingly
            rotations = (rotations % 6);
            // The C# remainder keeps the sign, so -1 becomes 5 steps, 0 and 6 become six steps (a
            // full turn that leaves the shape unchanged), and 7 becomes 1.
            if (rotations <= 0)
                rotations = 6 + rotations;

            int xplus1, xminus1, yplus1, yminus1;

            xplus1 = x + 1;
            xminus1 = x - 1;
            yplus1 = y + 1;
            yminus1 = y - 1;

            // One pass moves every ring cell one place along (x, y-1) → (x-1, y) → (x-1, y+1) →
            // (x, y+1) → (x+1, y) → (x+1, y-1) → (x, y-1), which is a 60-degree turn. The centre
            // matches no case and stays put. The branches are exclusive, so each cell moves at
            // most once per pass.
            while (rotations > 0)
            {
                foreach (TerrainHexagon i in ShapePieces)
                {
                    if (i.x == xminus1)
                    {
                        if (i.y == y)
                            i.y++;
                        else if (i.y == yplus1)
                            i.x++;
                    }
                    else if (i.x == x)
                    {
                        if (i.y == yplus1)
                        {
                            i.x++;
                            i.y--;
                        }
                        else if (i.y == yminus1)
                        {
                            i.x--;
                            i.y++;
                        }
                    }
                    else if (i.x == xplus1)
                    {
                        if (i.y == y)
                            i.y--;
                        else if (i.y == yminus1)
                            i.x--;
                    }
                }
                rotations--;
            }


            //number the pieces
            for (int i = 0; i < ShapePieces.Length; i++)
            {
                // PiecePosition records each hexagon's index in its shape.
                ShapePieces[i].PiecePosition = i;
            }

            // Copying Active by index needs OldPiece to have at least as many entries. That holds
            // when the shape is unchanged, as in TranslatePieces, and it keeps hexagons that
            // already landed inactive in the moved copy.
            if (OldPiece != null)
            {
                for (int i = 0; i < ShapePieces.Length; i++)
                {//set the active bit to that of the original, 
                    //as this is only called when attempting to rotate to ensure that in bounds pieces are not considered active.
                    ShapePieces[i].Active = OldPiece[i].Active;
                }
            }

            foreach (TerrainHexagon i in ShapePieces)
            {

                // Cells outside the playable hexagon get a zero translation from FindTranslation.
                i.translation = FindTranslation(i.x, i.y, FallingDistance);
                i.Initialize();

            }
            return ShapePieces;
        }

        /// <summary>
        /// Snapshots a grid by calling Clone on each element and casting the result back. Every
        /// element must be non-null, which Initialize ensures for Pieces.
        /// </summary>
        public TerrainHexagon[,] CopyTerrain(TerrainHexagon[,] input)
        {
            TerrainHexagon[,] RetVal = new TerrainHexagon[input.GetLength(0), input.GetLength(0)];
            for (int a = 0; a < input.GetLength(0); a++)
            {
                for (int b = 0; b < input.GetLength(0); b++)
                {
                    RetVal[a, b] = (TerrainHexagon)input[a, b].Clone();
                }
            }
            return RetVal;
        }

        public FallingComponent GenPiece(bool ScenarioBuilder)
        {
            // Makes a piece for the end of the queue. It picks a random shape and type unless in
            // scenario-builder mode, applies the streak rule, and retries positions until
            // TestHexagons accepts one. It also takes the undo snapshot.
            FallingComponent retVal = new FallingComponent();

            if (!ScenarioBuilder)
            {
                //generate a random shape and height
                retVal.FallingPieceShape = (FallingComponent.ComponentShape)Game1.Rand.Next(5);
                // With the five values equally likely, a Ring survives only if drawn twice, a
                // chance of 1/25. Each other shape comes up 6/25 of the time.
                if (retVal.FallingPieceShape == FallingComponent.ComponentShape.Ring) //reroll Rings once to make them less likely
                    retVal.FallingPieceShape = (FallingComponent.ComponentShape)Game1.Rand.Next(5);
            }



            //--------UNDO--------
            if (PreviousPieces != null)
                RevertPieces = CopyTerrain(PreviousPieces);
            // Two-level history: the older snapshot has moved to RevertPieces, and the live grid,
            // taken before this piece exists, becomes PreviousPieces.
            PreviousPieces = CopyTerrain(Pieces);

            //Generate a random type with probability
            if (!ScenarioBuilder)
            {
                // ProbValue is 0..99. With land 50 and water 30, values 0 to 49 give Land, 50 to
                // 79 Water and 80 to 99 Fire.
                int ProbValue = Game1.Rand.Next(0, 100);
                if (ProbValue < CurrentLevel.level_land_probability)//Probability defines land and water balance.
                {
                    retVal.FallingPieceType = GamePieceType.Land;
                }
                else { retVal.FallingPieceType = GamePieceType.Water; }

                if (ProbValue >= CurrentLevel.level_land_probability + CurrentLevel.level_water_probability)
                {
                    retVal.FallingPieceType = GamePieceType.Fire;
                }
            }

            // LastTypeCount counts repeats after the first, so the second piece of a type makes it
            // 1. In scenario-builder mode the type is not rolled, but the streak is still tracked.
            if (retVal.FallingPieceType == LastType)
                LastTypeCount++;
            else
            {
                LastTypeCount = 0;
                LastType = retVal.FallingPieceType;
            }



            // The fifth Water or Fire in a row reaches a count of 4 and is turned into Land. The
            // streak then restarts at Land with count 1.
            if (LastTypeCount > 3 && LastType != GamePieceType.Land)
            { /* don't want to allow too many fires or waters in a row for aggravating */
                retVal.FallingPieceType = GamePieceType.Land;
                LastType = GamePieceType.Land;
                LastTypeCount = 1;
            }

            //Place in array until not touching anything
            retVal.FallingHexagons = null;
            //Generate a Position
            int placement = 1;

            // TestHexagons returns 1 for a cell off the playable hexagon and 2 for terrain at or
            // above the piece's height. Only a collision raises the start height by 5 before the
            // next try; an off-board result just draws a new position at the same height.
            while (placement > 0)
            {
                if (!ScenarioBuilder)
                {
                    // Bases run from 2 to width - 3 and from 2 to length - 3, and rotation from 0
                    // to 4, where 0 means unrotated.
                    retVal.FallingPieceBaseX = Game1.Rand.Next(2, width - 2);
                    retVal.FallingPieceBaseY = Game1.Rand.Next(2, length - 2);
                    retVal.FallingPieceBaseX2 = Convert.ToSingle(retVal.FallingPieceBaseX);
                    retVal.FallingPieceBaseY2 = Convert.ToSingle(retVal.FallingPieceBaseY);
                    retVal.FallingPieceRotation = Game1.Rand.Next(0, 5);
                }

                // Raises add up: two collisions lift the start by 10. The current distance is
                // reset to the start on every try.
                if (placement == 2)
                    retVal.FallingPieceDistanceStart += 5;
                retVal.FallingPieceDistance = retVal.FallingPieceDistanceStart;
                retVal.FallingHexagons = GenerateShape(retVal.FallingPieceShape, retVal.FallingPieceType, retVal.FallingPieceBaseX, retVal.FallingPieceBaseY, retVal.FallingPieceRotation, null, retVal.FallingPieceDistance);
                placement = TestHexagons(retVal.FallingHexagons, retVal.FallingPieceDistance);
            }

            return retVal;


        }

        /* Generates a new falling piece based on probability defined by type and terrainheight */
        public void NewFallingPiece(bool ScenarioBuilder)
        {

            // One point per call, including the first call that only fills the queue and the call
            // that ends an eruption.
            Score++; //for falling a piece

            //Generate a type
            if (!EruptionPiece)
            {

                // The first call fills the two upcoming slots and returns with no piece falling; a
                // second call is needed to start one.
                if (firstrun)
                {
                    newfallingPiece = GenPiece(ScenarioBuilder);
                    nextfallingPiece = GenPiece(ScenarioBuilder);
                    firstrun = false;
                    return;
                }
                else
                {
                    
                    if (!ScenarioBuilder)
                    {
                        // Normal play moves the queue forward by one and generates a fresh last
                        // entry.
                        fallingPiece = newfallingPiece;
                        newfallingPiece = nextfallingPiece;
                        nextfallingPiece = GenPiece(ScenarioBuilder);
                    }
                    else   
                    {
                        // Scenario-builder mode makes all three fields refer to the same object.
                        // It then re-places that object at its stored base from its start height,
                        // raising it by 5 after each collision.
                        fallingPiece = newfallingPiece;
                        nextfallingPiece = newfallingPiece;

                        int placement = 1;
                        while (placement > 0)
                        {
                            

                            if (placement == 2)
                                newfallingPiece.FallingPieceDistanceStart += 5;
                            newfallingPiece.FallingPieceDistance = newfallingPiece.FallingPieceDistanceStart;
                            newfallingPiece.FallingHexagons = GenerateShape(newfallingPiece.FallingPieceShape, newfallingPiece.FallingPieceType, newfallingPiece.FallingPieceBaseX, newfallingPiece.FallingPieceBaseY, newfallingPiece.FallingPieceRotation, null, newfallingPiece.FallingPieceDistance);
                            placement = TestHexagons(newfallingPiece.FallingHexagons, newfallingPiece.FallingPieceDistance);
                        }
                    }
                }

                
            }
            else
            {
                // Ends the eruption state and brings back the piece UpdateVolcanos stashed in
                // PreviousPiece, with its height and position unchanged. With nothing stashed, it
                // returns before highlighting.
                EruptionPiece = false;
                EruptingVolcanoPosition = Vector2.Zero;
                //show fallingPiece as the peviousPiece
                if (PreviousPiece != null)
                    fallingPiece = PreviousPiece;
                else //if no previous piece, must be the first piece falling, return, but don't highlight below
                    return;

            }
            //Highlight the tiles below the piece
            HighlightBelow(true);

            // This only ever sets the flag; a piece at distance 1 or below leaves it as it was.
            if (fallingPiece.FallingPieceDistance > 1)
                FallingPieceExists = true;

        }

        /* Changes whether or not the terrain tiles below the falling piece are highlighted,
         * so that the player knows where the piece will land. */
        private void HighlightBelow(bool Highlight)
        {
            // Only active hexagons are marked, so hexagons that already landed or were switched
            // off at the board edge light nothing.
            if (fallingPiece != null)
            {
                if (fallingPiece.FallingHexagons != null)
                {
                    foreach (TerrainHexagon i in fallingPiece.FallingHexagons)
                    {
                        if (i.Active)
                        {
                            Pieces[i.x, i.y].Highlight = Highlight;
                        }
                    }

                }
            }
        }

        //Water flow
        public void WaterFlow(GameTime gameTime)
        {
            // Moves water one step downhill for every tile, in scan order and in place, so tiles
            // later in the scan see water moved earlier in the same pass. Water below 1/32 =
            // 0.03125 units counts as none.
            float WaterEq = 1.0f / 32f;
            Overflowing = 0;

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Volcano totals are only zeroed here; Terraform recounts them. AirProduction gets
            // only the tree count from this pass.
            Volcanocount = 0;
            VolcanoList.Clear();
            AirProduction = 0;
            HeldWater = 0;
            for (int i = 0; i < width; i++)
                for (int j = 0; j < length; j++)
                {
                    TerrainHexagon Piece = Pieces[i, j];
                    if (Piece.Height > MaxHeight)
                        MaxHeight = Piece.Height;
                    if (Piece.Type == GamePieceType.TreesBase)
                        AirProduction++;
                    list.Clear();
                    // Leftover water below the threshold is removed, and the tile's overflow
                    // spray, if still running, is left to finish.
                    if (Piece.WaterHeight < WaterEq)
                    {
                        Piece.WaterHeight = 0;
                        if (Piece.OverflowPSystem != null)
                            if (Piece.OverflowPSystem.IsAlive)
                                Piece.OverflowPSystem.Loop = false;
                    }
                    // hasWater counts the neighbours that exist while this tile has water, and
                    // stays 0 for a dry tile.
                    int hasWater = 0;
                    for (int k = 0; k < 6; k++)
                    {
                        TerrainHexagon Cur = SurroundingHexagons[i, j, k];

                        if (Cur != null)
                        {

                            if (Piece.WaterHeight > 0)
                            {
                                hasWater++;
                                // A neighbour receives water only if its surface, land plus water,
                                // is lower than this tile's surface.
                                if (Cur.Height + Cur.WaterHeight < Piece.Height + Piece.WaterHeight)
                                {
                                    list.Add(Cur);
                                }
                            }
                        }
                    }

                    // Water with nowhere lower to go counts as held: 2 units on a tile add 1.0 to
                    // HeldWater.
                    if (list.Count == 0)
                        HeldWater += WATER_HELD_BONUS * Piece.WaterHeight;

                    if (list.Count > 0)
                    {
                        // Each lower neighbour receives a sixth of the water. The sixths for
                        // missing neighbours go to LostWater without being taken from the tile, so
                        // an edge tile with 4 neighbours and 1.2 water adds 2·0.2 = 0.4.
                        float avg = Piece.WaterHeight / (6);
                        LostWater += (6 - hasWater) * avg;
                        for (int k = 0; k < list.Count; k++)
                        {
                            TerrainHexagon Current = (TerrainHexagon)list[k];
                            float overflow = 0;
                            // Water that lifts the neighbour above the source's surface is handed
                            // back as overflow. Source height 1 with 0.30 water (surface 1.30)
                            // gives a height-1 neighbour holding 0.28 another 0.05. The neighbour
                            // reaches 1.33 and returns 0.03, ending at 0.30, and the source ends
                            // at 0.28.
                            Current.WaterHeight += avg;
                            if (Current.Height + Current.WaterHeight > Piece.Height + Piece.WaterHeight)
                            {
                                overflow = Current.Height + Current.WaterHeight - Piece.Height - Piece.WaterHeight;
                                Current.WaterHeight -= overflow;
                            }
                            // An active neighbour keeps what it received, and tiny amounts are
                            // dropped.
                            if (Current.Active)
                            {
                                if (Current.WaterHeight < WaterEq)
                                {
                                    Current.WaterHeight = 0;
                                }
                                Piece.WaterHeight -= avg;
                                Piece.WaterHeight += overflow;
                                // Fire under standing water turns to Land.
                                if (Piece.Type == GamePieceType.Fire)
                                    if (Piece.WaterHeight > 0)
                                        Piece.Type = GamePieceType.Land;
                            }
                            else
                            {
                                // An inactive neighbour lies outside the playable hexagon. The
                                // flow leaves the board and is added to LostWater, the neighbour
                                // is kept dry, and Overflowing counts the spill.
                                Piece.WaterHeight -= avg;
                                Piece.WaterHeight -= overflow;
                                LostWater += Current.WaterHeight + overflow;
                                Current.WaterHeight = 0;
                                // A spray is started only when the tile has none or its last one
                                // has died, so each spilling tile keeps at most one live spray.
                                if (Piece.OverflowPSystem != null)
                                {
                                    if (Piece.OverflowPSystem.IsAlive == false)
                                    {
                                        ParticleSystem newParticleSystem = overflowSystem.CloneEmitter();
                                        // The spray sits 7 units below the tile, turned with the
                                        // board tilt, then pushed 70 units out along the direction
                                        // from (30, 0, 30) to that point.
                                        Vector3 newparticlesytemposition = Vector3.Transform(new Vector3(0), Piece.WithoutTerrain * Matrix.CreateTranslation(0, -7, 0) * Piece.Ter_rotation_matrix);
                                        Vector3 newparticlesystemangle = newparticlesytemposition - new Vector3(30, 0, 30);
                                        newparticlesystemangle.Normalize();
                                        newParticleSystem.Transform = Pieces[Piece.x, Piece.y].transform;
                                        newParticleSystem.Position = newparticlesytemposition + (newparticlesystemangle * 70);
                                        newParticleSystem.Explicit = true;
                                        particleManager.AddParticleSystem(newParticleSystem);
                                        Piece.OverflowPSystem = newParticleSystem;
                                    }
                                }
                                else
                                {
                                    ParticleSystem newParticleSystem = overflowSystem.CloneEmitter();
                                    Vector3 newparticlesytemposition = Vector3.Transform(new Vector3(0), Piece.WithoutTerrain * Matrix.CreateTranslation(0, -7, 0) * Piece.Ter_rotation_matrix);
                                    Vector3 newparticlesystemangle = newparticlesytemposition - new Vector3(30, 0, 30);
                                    newparticlesystemangle.Normalize();
                                    newParticleSystem.Transform = Pieces[Piece.x, Piece.y].transform;
                                    newParticleSystem.Position = newparticlesytemposition + (newparticlesystemangle * 70);
                                    newParticleSystem.Explicit = true;
                                    particleManager.AddParticleSystem(newParticleSystem);
                                    Piece.OverflowPSystem = newParticleSystem;
                                }
                                // Writes the current particle system count to the console each
                                // time water spills off the board.
                                System.Console.WriteLine(particleManager.ParticleSystems.Count.ToString());
                                Overflowing++;
                            }
                        }
                    }
                }
            // The overflow sound runs while at least one tile spilled during this pass.
            if (Overflowing == 0)
                Game1.AudioPlayer.StopOverflow();
            else
                Game1.AudioPlayer.StartOverflow();
        }

        //This is used to terraform.
        /**
         * 
         * Terraform the hexagons using their types and adjacent types and height.
         * 
         */
        public void Terraform(GameTime gameTime)
        {

            // Recounts volcanoes, trees, bonuses and earthquake candidates from zero. Then, for
            // each tile, it applies the neighbour rules and asks TerrainHexagon to advance or
            // schedule timed type changes.
            Volcanocount = 0;
            VolcanoList.Clear();
            TreeList.Clear();
            HeightList.Clear();
            AirProduction = 0;
            FiresSet = 0;

            TerrainHexagon Piece;
            for (int i = 0; i < width; i++)
                for (int j = 0; j < length; j++)
                {
                    Piece = Pieces[i, j];
                    if (Piece.Height > MaxHeight)
                        MaxHeight = Piece.Height;
                    if (Piece.Type == GamePieceType.TreesBase)
                        AirProduction++;
                    // Water deeper than 2 earns the turtle bonus. Draw shows a turtle for water of
                    // 2 or more unless the tile shows fish.
                    if (Piece.WaterHeight > 2)
                        AirProduction += TURTLE_BONUS;
                    if (Piece.Type == GamePieceType.Volcano)
                    {
                        Volcanocount++;
                        VolcanoList.Add(Piece);
                        // A volcano under more than 1 unit of water is quenched for 50 points. It
                        // becomes Land if taller than 1 and Rock otherwise.
                        if (Piece.WaterHeight > 1)
                        {
                            QuenchedVolcano = true;
                            QuenchedVolcanoPosition = new Vector2(Piece.x, Piece.y);
                            Score += 50;
                            if (Piece.Height > 1)
                                Piece.Type = GamePieceType.Land;
                            else
                                Piece.Type = GamePieceType.Rock;
                        }
                    }

                    if (Piece.Type == GamePieceType.TreesBase)
                        TreeList.Add(Piece);
                    // Set on every tile, so it holds the full count once the scan ends.
                    NumTrees = TreeList.Count;
                    int waterCount = 0;

                    if (Piece.Type == GamePieceType.Fire)
                        FiresSet += FIRE_BONUS;
                    // FishFactor starts at 1 for a Water tile and 0 otherwise, and gains 1 for
                    // each neighbour where both tiles hold at least 0.7 water. Above 3 it earns
                    // FISH_BONUS and Draw shows fish.
                    if (Piece.Type == GamePieceType.Water)
                        Piece.FishFactor = 1;
                    else
                        Piece.FishFactor = 0;

                    Piece.HeightDiff = 0;
                    for (int k = 0; k < 6; k++)
                    {
                        TerrainHexagon Cur = SurroundingHexagons[i, j, k];

                        if (Cur != null)
                        {

                            if (Piece.WaterHeight >= 0.7f && Cur.WaterHeight >= 0.7f)
                            {
                                Piece.FishFactor++;
                            }


                            // Fire spreads to adjacent trees through a timed change of duration
                            // 6000, with a looping fire effect attached to the tree tile.
                            if (Piece.Type == GamePieceType.Fire &&
                                Cur.Type == GamePieceType.TreesBase)
                            {
                                Cur.StartTransform(GamePieceType.TreesBase, GamePieceTransition.ToFire, 6000, Piece, GamePieceType.Fire);
                                if (fireSystem != null)
                                {
                                    Cur.AttachedPSystem = fireSystem_loop.Clone();
                                    Cur.AttachedPSystem.Transform = Cur.transform;
                                }
                            }

                            // waterCount sums the whole units of neighbour water at least 1 deep,
                            // so 1.9 counts 1 and 0.9 counts nothing.
                            if (Cur.WaterHeight >= 1.0f)
                                waterCount += (int)(Cur.WaterHeight);

                            // A neighbour adds to HeightDiff when its surface plus level_eq_height
                            // is at most this tile's height. With level_eq_height 2 and height 5,
                            // neighbours up to surface 3 count.
                            if (Cur.Height + Cur.WaterHeight + CurrentLevel.level_eq_height <= Piece.Height)
                                Piece.HeightDiff++;

                        }
                    }
                    if (Piece.FishFactor > 3)
                        AirProduction += FISH_BONUS;//fish bonus

                    if (Piece.HeightDiff > 0)
                    {
                        //keep the pieces with the largest height differences for the earthquakes
                        if (HeightList.Count < CurrentLevel.level_eq_number)
                        {
                            // Below capacity, any tile with a drop is added once.
                            if (!HeightList.Contains(Piece))
                                HeightList.Add(Piece);
                        }
                        else if (!HeightList.Contains(Piece))
                        {
                            // At capacity, the first listed tile with a smaller HeightDiff is
                            // swapped out, which is not always the smallest one.
                            for (int k = 0; k < HeightList.Count; k++)
                            {
                                if (HeightList[k].HeightDiff < Piece.HeightDiff)
                                {
                                    HeightList.RemoveAt(k);
                                    HeightList.Add(Piece);
                                    break;
                                }
                            }


                        }

                    }
                    // Advances this tile's running transitions before new ones are requested
                    // below.
                    Piece.UpdateTransform(gameTime, particleManager, this);


                    // Wet surroundings drown trees on a tile holding more than 1 water; otherwise
                    // they start Land to Grass (3000) and Grass to Trees (8000). Dry surroundings
                    // stop that growth and run Trees back to Grass (8000) and Grass to Land
                    // (3000).
                    if (waterCount > 0)
                    {
                        if (Piece.WaterHeight > 1)
                            Piece.StartTransform(GamePieceType.TreesBase, GamePieceTransition.ToLand, 1000);
                        else
                        {
                            Piece.StopTransform(GamePieceTransition.ToLand);
                            Piece.StartTransform(GamePieceType.Land, GamePieceTransition.ToGrass, 3000);
                            Piece.StartTransform(GamePieceType.Grass, GamePieceTransition.ToTrees, 8000);
                        }
                    }
                    else
                    {
                        Piece.StopTransform(GamePieceType.Land, GamePieceTransition.ToGrass);
                        Piece.StopTransform(GamePieceTransition.ToTrees);
                        Piece.StartTransform(GamePieceType.TreesBase, GamePieceTransition.ToGrass, 8000);
                        Piece.StartTransform(GamePieceType.Grass, GamePieceTransition.ToLand, 3000);
                    }

                    // Fire is always asked to cool to Rock over 20000. FallPieces can push an
                    // already running one forward.
                    Piece.StartTransform(GamePieceType.Fire, GamePieceTransition.ToRock, 20000);
                }

        }

        //Does an earthquake
        private void DoEarthquake(TerrainHexagon hex)
        {
            {
                // Reshapes every active tile in the square of level_eq_size cells around hex, in
                // array coordinates. Types flatten toward Land or Rock, then each height becomes
                // the rounded mean of the tile and its existing neighbours.
                TerrainHexagon TempHex;
                for (int i = (hex.x - CurrentLevel.level_eq_size); i <= (hex.x + CurrentLevel.level_eq_size); i++)
                    for (int j = (hex.y - CurrentLevel.level_eq_size); j <= (hex.y + CurrentLevel.level_eq_size); j++)
                    {
                        // The square can reach past the array edge, so each cell is bounds-checked
                        // here.
                        if (i >= 0 && j >= 0 && i < width && j < length && Pieces[i, j] != null)
                        {
                            if (Pieces[i, j].Active)
                            {
                                switch (Pieces[i, j].Type)
                                {
                                    case GamePieceType.Volcano:
                                        Pieces[i, j].Type = GamePieceType.Volcano;
                                        break;
                                    case GamePieceType.Fire:
                                        Pieces[i, j].Type = GamePieceType.Rock;
                                        break;
                                    case GamePieceType.TreesBase:
                                        Pieces[i, j].Type = GamePieceType.Land;
                                        if (particleManager!=null)
                                        {

                                            ParticleSystem newParticleSystem = minusSystem.Clone();
                                            newParticleSystem.Transform = Pieces[i, j].transform;
                                            particleManager.AddParticleSystem(newParticleSystem);
                                        }
                                        break;
                                    case GamePieceType.Water:
                                        Pieces[i, j].Type = GamePieceType.Land;
                                        if (particleManager != null)
                                        {
                                            ParticleSystem newParticleSystem = minusSystem.Clone();
                                            newParticleSystem.Transform = Pieces[i, j].transform;
                                            particleManager.AddParticleSystem(newParticleSystem);
                                        }
                                        break;
                                    default:
                                        Pieces[i, j].Type = GamePieceType.Land;
                                        break;
                                }
                                // Tiles are smoothed in scan order, so later tiles average with
                                // heights already changed in this call.
                                float total = Pieces[i, j].Height;
                                int count = 1;
                                for (int k = 0; k < 6; k++)
                                {
                                    TempHex = SurroundingHexagons[i, j, k];
                                    if (TempHex != null)
                                    {
                                        total += TempHex.Height;
                                        count++;
                                    }
                                }
                                // Convert.ToInt32 rounds to the nearest whole number after 0.1 is
                                // added. Heights 3, 2, 2, 2, 1, 1, 1 average 1.71 and become 2,
                                // and a mean of 1.45 becomes 1.55 and rounds to 2.
                                Pieces[i, j].Height = Convert.ToSingle(Convert.ToInt32(total / count + .1f));
                                // Ground flattened to height 1 turns to Rock.
                                if (Pieces[i, j].Height == 1)
                                    Pieces[i, j].Type = GamePieceType.Rock;
                                Pieces[i, j].Initialize();

                            }
                        }
                    }
            }
        }

        /* Fals this pieces in it's current state */
        public void FallPieces(float Distance)
        {
            // Lowers the falling piece by Distance and lands every active hexagon whose tile has
            // reached that height. Each landing applies a table keyed first by the tile's type and
            // then by the hexagon's type. LostWaterTotal is what each fire landing on wet ground
            // takes off LostWater.
            const float LostWaterTotal = 0.05f;


            ParticleSystem tempParticleSystem;

            // The distance drops even when there are no hexagons, and the flag at the end then
            // clears.
            fallingPiece.FallingPieceDistance -= Distance;
            if (fallingPiece.FallingHexagons != null)
            {
                foreach (TerrainHexagon Hexagon in fallingPiece.FallingHexagons)
                {

                    if (Hexagon.Active)
                    {
                        Hexagon.translation = FindTranslation(Hexagon.x, Hexagon.y, fallingPiece.FallingPieceDistance);
                        Hexagon.Initialize();
                        // A hexagon lands once the tile height reaches the distance. It is then
                        // made inactive, so later calls, TestHexagons, HighlightBelow and Draw
                        // skip it.
                        if (Pieces[Hexagon.x, Hexagon.y].Height >= fallingPiece.FallingPieceDistance)
                        {
                            Hexagon.Active = false;
                            switch (Pieces[Hexagon.x, Hexagon.y].Type)
                            {
                                // On Rock, Land and Trees add a level and make the tile Land.
                                // Water adds a unit of water and turns a raised tile to Land. Fire
                                // makes a volcano on dry ground or boils off one unit of water.
                                case GamePieceType.Rock:
                                    {
                                        switch (Hexagon.Type)
                                        {
                                            case GamePieceType.Rock:
                                                Pieces[Hexagon.x, Hexagon.y].Height++;
                                                break;
                                            case GamePieceType.Land:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1f;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = smokeSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 15;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].WaterHeight++;
                                                if (Pieces[Hexagon.x, Hexagon.y].Height > 1)
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                }
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = splashSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Splash);
                                                break;
                                            case GamePieceType.TreesBase:
                                                /* Good */
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                break;
                                            case GamePieceType.Fire:
                                                if (Pieces[Hexagon.x, Hexagon.y].WaterHeight <= 0)
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Height++;
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Volcano;
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = fireSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    StompFrame = 25;
                                                    Game1.AudioPlayer.PlayCue(Audio.SFX.VolcanoCreation);
                                                }
                                                else
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].WaterHeight -= 1;

                                                    if (Pieces[Hexagon.x, Hexagon.y].WaterHeight < 0)
                                                        Pieces[Hexagon.x, Hexagon.y].WaterHeight = 0;

                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = vaporSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    // Putting out water with fire lowers LostWater by
                                                    // 0.05, floored at zero.
                                                    LostWater -= LostWaterTotal;

                                                    if (LostWater < 0)
                                                    {
                                                        LostWater = 0;
                                                    }
                                                    Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);
                                                }
                                                break;
                                        }
                                        break;
                                    }
                                // On Land, Rock and Land raise the tile, Water adds water, Trees
                                // raise it as Land, and dry Fire lowers it one level to Rock.
                                case GamePieceType.Land:
                                    {
                                        switch (Hexagon.Type)
                                        {
                                            case GamePieceType.Rock:
                                                /* Bad */
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1f;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;

                                                break;
                                            case GamePieceType.Land:
                                                Pieces[Hexagon.x, Hexagon.y].Height++;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = smokeSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 15;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);

                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].WaterHeight += 1f;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = splashSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Splash);

                                                break;
                                            case GamePieceType.TreesBase:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                break;
                                            case GamePieceType.Fire:
                                                if (Pieces[Hexagon.x, Hexagon.y].WaterHeight <= 0)
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Height -= 1;
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Rock;
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = fireSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    StompFrame = 25;
                                                    Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                }
                                                else
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].WaterHeight -= 1;
                                                    if (Pieces[Hexagon.x, Hexagon.y].WaterHeight < 0)
                                                    {
                                                        Pieces[Hexagon.x, Hexagon.y].WaterHeight = 0;
                                                    }
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = vaporSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    LostWater -= LostWaterTotal;
                                                    if (LostWater < 0)
                                                    {
                                                        LostWater = 0;
                                                    }

                                                    Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);
                                                }
                                                break;
                                        }
                                        break;
                                    }

                                // On Grass, every type but Water raises the tile as Land, except
                                // Fire, which lowers it to Rock whatever water it holds.
                                case GamePieceType.Grass:
                                    {
                                        switch (Hexagon.Type)
                                        {
                                            case GamePieceType.Rock:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                break;
                                            case GamePieceType.Land:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = smokeSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 15;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].WaterHeight += 1;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = splashSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Splash);
                                                break;
                                            case GamePieceType.TreesBase:
                                                /* Good */
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                break;
                                            case GamePieceType.Fire:
                                                Pieces[Hexagon.x, Hexagon.y].Height -= 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Rock;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = fireSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 25;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                        }
                                        break;
                                    }

                                // On Fire, Rock, Grass and Trees have no effect. Land raises the
                                // tile and pushes a running Fire-to-Rock change 10000 forward.
                                // Water turns it to Land and stops its looping fire. Fire makes a
                                // volcano and brings the next eruption 2000 ms closer.
                                case GamePieceType.Fire:
                                    {
                                        switch (Hexagon.Type)
                                        {
                                            case GamePieceType.Rock:
                                                break;
                                            case GamePieceType.Grass:
                                                break;
                                            case GamePieceType.TreesBase:
                                                break;
                                            case GamePieceType.Land:
                                                Pieces[Hexagon.x, Hexagon.y].Height++;
                                                if ((Pieces[Hexagon.x, Hexagon.y].Type == GamePieceType.Fire) && (Pieces[Hexagon.x, Hexagon.y].Transition == GamePieceTransition.ToRock))
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].TransitionElapsed += 10000; // Hurry up and be rock already.
                                                }
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = smokeSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 15;
                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                if (Pieces[Hexagon.x, Hexagon.y].AttachedPSystem != null)
                                                    Pieces[Hexagon.x, Hexagon.y].AttachedPSystem.Loop = false;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = plusSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                break;
                                            case GamePieceType.Fire:
                                                Pieces[Hexagon.x, Hexagon.y].Height++;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Volcano;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = fireSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                VolcanoTimer -= 2000;
                                                StompFrame = 25;
                                                break;
                                        }
                                        break;
                                    }

                                // On Trees, Rock strips the tile to Land without adding height.
                                // Land from an eruption sets the trees alight, while other Land
                                // raises and clears them. Water adds water, Trees add a level, and
                                // Fire burns them.
                                case GamePieceType.TreesBase:
                                    {
                                        switch (Hexagon.Type)
                                        {
                                            case GamePieceType.Rock:
                                                /* Bad */
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                break;
                                            case GamePieceType.Land:
                                                if (Hexagon.VolcanoEruption)
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Fire;
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = minusSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = fireSystem_loop.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                        Pieces[Hexagon.x, Hexagon.y].AttachedPSystem = tempParticleSystem;
                                                    }
                                                }
                                                else
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Height++;
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Land;
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = smokeSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    if (particleManager != null)
                                                    {
                                                        tempParticleSystem = minusSystem.Clone();
                                                        tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                        particleManager.AddParticleSystem(tempParticleSystem);
                                                    }
                                                    StompFrame = 15;
                                                }
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].WaterHeight += 1;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = splashSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Splash);
                                                break;
                                            case GamePieceType.TreesBase:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.TreesBase;
                                                break;
                                            case GamePieceType.Fire:
                                                Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Fire;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = fireSystem_loop.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                    Pieces[Hexagon.x, Hexagon.y].AttachedPSystem = tempParticleSystem;
                                                }

                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = minusSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }


                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);
                                                break;
                                        }
                                        break;
                                    }

                                // On a volcano, Land raises it, and Fire raises it and brings the
                                // next eruption 2000 ms closer. Each Water adds water and counts a
                                // drop; the third drop turns it to Rock and reports it quenched.
                                case GamePieceType.Volcano:
                                    {
                                        switch (Hexagon.Type)
                                        {

                                            case GamePieceType.Rock:
                                                /* Good */
                                                break;
                                            case GamePieceType.Grass:
                                                /* Good */
                                                break;
                                            case GamePieceType.TreesBase:
                                                /* Good */
                                                break;
                                            case GamePieceType.Land:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = smokeSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                StompFrame = 15;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                            case GamePieceType.Water:
                                                Pieces[Hexagon.x, Hexagon.y].WaterHeight += 1;
                                                Pieces[Hexagon.x, Hexagon.y].WaterDrops++;
                                                if (Pieces[Hexagon.x, Hexagon.y].WaterDrops == 3)
                                                {
                                                    Pieces[Hexagon.x, Hexagon.y].Type = GamePieceType.Rock;
                                                    Pieces[Hexagon.x, Hexagon.y].WaterDrops = 0;
                                                    QuenchedVolcano = true;
                                                    QuenchedVolcanoPosition = new Vector2(Hexagon.x, Hexagon.y);
                                                }
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = vaporSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }


                                                Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);
                                                break;
                                            case GamePieceType.Fire:
                                                Pieces[Hexagon.x, Hexagon.y].Height += 1;
                                                if (particleManager != null)
                                                {
                                                    tempParticleSystem = fireSystem.Clone();
                                                    tempParticleSystem.Transform = Pieces[Hexagon.x, Hexagon.y].transform;
                                                    particleManager.AddParticleSystem(tempParticleSystem);
                                                }
                                                VolcanoTimer -= 2000;
                                                StompFrame = 25;
                                                Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                                                break;
                                        }
                                        break;
                                    }
                            }
                            // Landings never leave a tile below height 1. Every landing also
                            // clears the tile's highlight, re-initialises it and adds the score
                            // bonuses.
                            if (Pieces[Hexagon.x, Hexagon.y].Height < 1)
                                Pieces[Hexagon.x, Hexagon.y].Height = 1;
                            Pieces[Hexagon.x, Hexagon.y].Highlight = false;
                            Pieces[Hexagon.x, Hexagon.y].Initialize();
                            UpdateScore();

                        }


                    }
                }
                // The piece is still falling while any hexagon is active. Once none are, or there
                // are no hexagons at all, FallingPieceExists clears.
                foreach (TerrainHexagon Hexagon in fallingPiece.FallingHexagons)
                {
                    if (Hexagon.Active)//get out of this routine if we find an active piece
                        return;
                }
            }

            //assume that if nothing was active in the falling piece, then
            //it must have fallen, and if it did not get picked up by the loop above, it must be over.
            FallingPieceExists = false;
        }

        public void MakeItBurn(TerrainHexagon hex)
        {
            // Plays fire and attack effects with a strong shake and the volcano cue on a tile,
            // without changing its type or height.
            if (particleManager != null)
            {
                ParticleSystem tempParticleSystem = fireSystem.Clone();
                tempParticleSystem.Transform = Pieces[hex.x, hex.y].transform;
                particleManager.AddParticleSystem(tempParticleSystem);
                tempParticleSystem = attackSystem.Clone();
                tempParticleSystem.Transform = Pieces[hex.x, hex.y].transform;
                particleManager.AddParticleSystem(tempParticleSystem);
            }
            StompFrame = 25;
            Game1.AudioPlayer.PlayCue(Audio.SFX.VolcanoCreation);
        }

        /* Tests the positions of the falling hexagons to see if they are valid positions to be placed into. Returns 1 for error,
         * 2 for a terrain collision, and 0 for no errors which indicates that the game can continue onward. */
        private int TestHexagons(TerrainHexagon[] Input, float FallingDistance)
        {
            // Returns at the first active hexagon that fails. The board check comes before the
            // height check, so no grid cell outside the playable hexagon is read. Inactive
            // hexagons are not checked.
            if (Input == null)
                return 1;
            foreach (TerrainHexagon hex in Input)
            {
                if (hex.Active)
                {
                    if (!TestPiece(hex.x, hex.y))
                        return 1;
                    if (Pieces[hex.x, hex.y].Height >= FallingDistance)
                        return 2;
                }
            }
            return 0;
        }

        /* Translates the pieces in the falling hexagon class by a given x offset, y offset, and a rotation to be applied. */
        public void TranslatePieces(int x, int y, int rotation)
        {
                    // Builds the moved and turned candidate first. The live piece changes only if
                    // the candidate passes, and it keeps the record of which hexagons already
                    // landed.
                    TerrainHexagon[] TempPieces =
                GenerateShape(fallingPiece.FallingPieceShape,
                                fallingPiece.FallingPieceType,
                                fallingPiece.FallingPieceBaseX + x,
                                fallingPiece.FallingPieceBaseY + y,
                                fallingPiece.FallingPieceRotation + rotation,
                                fallingPiece.FallingHexagons,
                                fallingPiece.FallingPieceDistance);
            if (TestHexagons(TempPieces, fallingPiece.FallingPieceDistance) > 0)
                return; //pretty much do not transform the coordinates in anyway.
            if (rotation != 0) //if the player tried rotating, give an audible queue.
                Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
            fallingPiece.FallingPieceRotation += rotation;
            fallingPiece.FallingPieceBaseX += x;
            fallingPiece.FallingPieceBaseY += y;
            // Keeps the float base in step so the analog overload continues from the new cell.
            fallingPiece.FallingPieceBaseX2 = Convert.ToSingle(fallingPiece.FallingPieceBaseX);
            fallingPiece.FallingPieceBaseY2 = Convert.ToSingle(fallingPiece.FallingPieceBaseY);
            HighlightBelow(false);
            fallingPiece.FallingHexagons = TempPieces;
            HighlightBelow(true);

        }

        /* Translates the pieces in the falling hexagon class by a given x offset, y offset, and a rotation to be applied. */
        public void TranslatePieces(float x, float y, int rotation)
        {
            // Analog movement builds up in the float base and is rounded to the nearest cell. From
            // 5.0, a move of 0.3 still lands on cell 5 and is stored as 5.3; a second 0.3 reaches
            // 5.6 and moves to cell 6.
            TerrainHexagon[] TempPieces =
                GenerateShape(fallingPiece.FallingPieceShape,
                                fallingPiece.FallingPieceType,
                                Convert.ToInt32(fallingPiece.FallingPieceBaseX2 + x),
                                Convert.ToInt32(fallingPiece.FallingPieceBaseY2 + y),
                                fallingPiece.FallingPieceRotation + rotation,
                                fallingPiece.FallingHexagons,
                                fallingPiece.FallingPieceDistance);
            if (TestHexagons(TempPieces, fallingPiece.FallingPieceDistance) > 0)
            {//if it's in an invalid position, subtract the change and return.
                // A rejected move also drops any fraction gathered so far and snaps the float base
                // back to the current cell.
                fallingPiece.FallingPieceBaseX2 = Convert.ToSingle(fallingPiece.FallingPieceBaseX);
                fallingPiece.FallingPieceBaseY2 = Convert.ToSingle(fallingPiece.FallingPieceBaseY);
                return;
            }
            if (rotation != 0) //if the player tried rotating, give an audible queue.
                Game1.AudioPlayer.PlayCue(Audio.SFX.Menu_Select);
            fallingPiece.FallingPieceRotation += rotation;
            fallingPiece.FallingPieceBaseX2 += x;
            fallingPiece.FallingPieceBaseY2 += y;
            fallingPiece.FallingPieceBaseX = Convert.ToInt32(fallingPiece.FallingPieceBaseX2);
            fallingPiece.FallingPieceBaseY = Convert.ToInt32(fallingPiece.FallingPieceBaseY2);
            HighlightBelow(false);
            fallingPiece.FallingHexagons = TempPieces;
            HighlightBelow(true);

        }

        //This is used for updating the volcanos and eruption animations
        public void UpdateVolcanos(GameTime gameTime)
        {


            // Runs once per frame. It advances fireballs, then either counts down to the next
            // earthquake and eruption or, while the eruption animation plays, waits for it to end
            // and puts the fire ring in place of the player's piece.
            if (Rocks.Count > 0)
            {
                foreach (VolcanoRock rock in Rocks)
                {
                    if (rock.active)
                        rock.Update((float)gameTime.ElapsedGameTime.TotalMilliseconds);
                }
                // Scans backward so RemoveAt does not skip the next rock. A finished rock applies
                // FallVolcano to its target and lets its trail effect end.
                for (int i = Rocks.Count - 1; i >= 0; i--)
                {
                    if (Rocks[i].active == false)
                    {
                        FallVolcano(Rocks[i].target);
                        Rocks[i].ps.Loop = false;
                        Rocks[i].ps = null;
                        Rocks.RemoveAt(i);
                    }

                }
            }

            if (EruptingVolcanoTranform == Matrix.Identity)
            {
                // While the fire ring is out, the timer does not run.
                if (!EruptionPiece)
                {

                    // -1 means unset, so the level's timer in milliseconds is loaded.
                    if (VolcanoTimer == -1.0f) //reset the volcano earthquake value
                        VolcanoTimer = Convert.ToSingle(CurrentLevel.level_volcano_timer);

                    if (VolcanoTimer <= 0.0f)
                    {
                        // Earthquakes hit every candidate Terraform kept, before any eruption is
                        // chosen.
                        if (HeightList.Count > 0)
                        {
                            StompFrame = 50;
                            foreach (TerrainHexagon hex in HeightList)
                            {
                                DoEarthquake(hex);
                            }
                        }

                        if (Volcanocount > 0)
                        {

                            // Picks from the volcanoes Terraform last listed; Volcanocount and
                            // VolcanoList come from the same pass.
                            int volcatchoice = Game1.Rand.Next(0, Volcanocount);
                            EruptingVolcanoPosition = new Vector2(((TerrainHexagon)VolcanoList[volcatchoice]).x, ((TerrainHexagon)VolcanoList[volcatchoice]).y);
                            EruptingVolcanoTranform = ((TerrainHexagon)VolcanoList[volcatchoice]).transform;
                            GamePad.SetVibration(PlayerNum, 0.2f, 0.0f);
                            // Plays the volcano model's first clip once. The board is not changed
                            // until it finishes.
                            VolcanoController.StartClip(Volcanos.AnimationClips.Values.ElementAt(0));
                           
                           Game1.AudioPlayer.PlayCue(Audio.SFX.VolcanoEruption);

                            // Fireballs start 60 units above the volcano, turned with the board
                            // tilt.
                            Vector3 VolcanoRockOrigin = Vector3.Transform(new Vector3(0), ((TerrainHexagon)VolcanoList[volcatchoice]).WithoutTerrain * Matrix.CreateTranslation(0, 60, 0) * ((TerrainHexagon)VolcanoList[volcatchoice]).Ter_rotation_matrix);
                            for (int j = 0; j < CurrentLevel.level_volcano_fireballs; j++)
                            {
                                Vector3 TransformedDest;
                                int x, y;
                                // A fireball goes to a random tile when Next(0, 100) exceeds
                                // level_volcano_probabilities. With 70, values 71 to 99 do so
                                // (29%), and the other 71% aim at a random tree when any exists.
                                if (Game1.Rand.Next(0, 100) > CurrentLevel.level_volcano_probabilities)
                                {
                                    // random target tile
                                    x = Game1.Rand.Next((width - vis_width) / 2, (width - vis_width) / 2 + vis_width);
                                    y = Game1.Rand.Next((length - vis_length) / 2, (length - vis_length) / 2 + vis_length);
                                    // Draws again until the cell is active. Only the visible
                                    // square is sampled, so a playable cell is always within
                                    // reach.
                                    while (!Pieces[x, y].Active)
                                    {
                                        x = Game1.Rand.Next((width - vis_width) / 2, (width - vis_width) / 2 + vis_width);
                                        y = Game1.Rand.Next((length - vis_length) / 2, (length - vis_length) / 2 + vis_length);
                                    }
                                    TransformedDest = Vector3.Transform(new Vector3(0), Pieces[x, y].WithoutTerrain * Matrix.CreateTranslation(0, 60, 0) * Pieces[x, y].Ter_rotation_matrix);
                                }
                                else if (TreeList.Count > 0)
                                {
                                    int Treenum = Game1.Rand.Next(0, TreeList.Count);
                                    x = ((TerrainHexagon)TreeList[Treenum]).x;
                                    y = ((TerrainHexagon)TreeList[Treenum]).y;
                                    TransformedDest = Vector3.Transform(new Vector3(0), Pieces[x, y].WithoutTerrain * Matrix.CreateTranslation(0, 60, 0) * Pieces[x, y].Ter_rotation_matrix);
                                }
                                else
                                {
                                    /* random target tile */
                                    x = Game1.Rand.Next((width - vis_width) / 2, (width - vis_width) / 2 + vis_width);
                                    y = Game1.Rand.Next((length - vis_length) / 2, (length - vis_length) / 2 + vis_length);
                                    while (!Pieces[x, y].Active)
                                    {
                                        x = Game1.Rand.Next((width - vis_width) / 2, (width - vis_width) / 2 + vis_width);
                                        y = Game1.Rand.Next((length - vis_length) / 2, (length - vis_length) / 2 + vis_length);
                                    }
                                    TransformedDest = Vector3.Transform(new Vector3(0), Pieces[x, y].WithoutTerrain * Matrix.CreateTranslation(0, 60, 0) * Pieces[x, y].Ter_rotation_matrix);
                                }
                                // Flight time is 3000 plus 500 to 1999, so 3500 to 4999. The
                                // target tile is stored with the rock for FallVolcano.
                                VolcanoRock rock = new VolcanoRock(VolcanoRockOrigin, TransformedDest, 3000 + Game1.Rand.Next(500, 2000), (float)gameTime.ElapsedGameTime.TotalMilliseconds, Pieces[x, y]);
                                // The trail effect follows the rock and is stopped when the rock
                                // lands.
                                ParticleSystem newParticleSystem = rockSystem_loop.CloneEmitter();
                                newParticleSystem.Transform = Matrix.CreateTranslation(rock.pos);
                                newParticleSystem.Explicit = true;
                                newParticleSystem.Position = rock.pos;
                                rock.ps = newParticleSystem;
                                particleManager.AddParticleSystem(newParticleSystem);
                                Rocks.Add(rock);
                            }
                            // The countdown restarts only after an eruption.
                            VolcanoTimer = Convert.ToSingle(CurrentLevel.level_volcano_timer);
                        }
                        else
                        {
                            // With no volcanoes, the tallest tile becomes one. Ties keep the first
                            // tile found in scan order.
                            TerrainHexagon TopPiece = null;
                            for (int i = 0; i < width; i++) 
                                for (int j = 0; j < length; j++) 
                                {
                                    TerrainHexagon Cur = Pieces[i, j];
                                    if (TopPiece == null || Cur.Height > TopPiece.Height) 
                                      TopPiece = Pieces[i, j]; 
                                }
                            if (TopPiece != null) 
                            { 
                                TopPiece.Type = GamePieceType.Volcano; 
                                TopPiece.Initialize(); 
                            }
                        }

                    }
                    else
                        VolcanoTimer -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                }

            }
            else
            {
                // Advances the animation. Nothing on the board changes until it finishes.
                VolcanoController.Update(gameTime.ElapsedGameTime, Matrix.Identity);
                if (VolcanoController.HasFinished && EruptionPiece == false)
                {
                    // Builds a Fire Ring around the volcano at distance 0.05, so FallPieces lands
                    // it almost at once, and marks it as an eruption so burning trees follow the
                    // eruption rules.
                    EruptionPiece = true;
                    EruptingVolcanoTranform = Matrix.Identity;
                    FallingComponent tmpFalling = new FallingComponent();
                    tmpFalling.FallingPieceType = GamePieceType.Fire;
                    tmpFalling.FallingPieceShape = FallingComponent.ComponentShape.Ring;
                    tmpFalling.FallingPieceBaseX = (int)EruptingVolcanoPosition.X;
                    tmpFalling.FallingPieceBaseY = (int)EruptingVolcanoPosition.Y;
                    tmpFalling.FallingPieceBaseX2 = Convert.ToSingle(tmpFalling.FallingPieceBaseX);
                    tmpFalling.FallingPieceBaseY2 = Convert.ToSingle(tmpFalling.FallingPieceBaseY);
                    tmpFalling.FallingPieceDistance = 0.05f;
                    tmpFalling.FallingHexagons = GenerateShape(tmpFalling.FallingPieceShape, tmpFalling.FallingPieceType, tmpFalling.FallingPieceBaseX, tmpFalling.FallingPieceBaseY, tmpFalling.FallingPieceRotation, null, tmpFalling.FallingPieceDistance);
                    tmpFalling.VolcanoEruption = true;
                    foreach (TerrainHexagon Hexagon in tmpFalling.FallingHexagons)
                    {
                        // Ring cells outside the playable hexagon are switched off so
                        // TestHexagons, FallPieces and Draw skip them.
                        if (!TestPiece(Hexagon.x,Hexagon.y))
                            Hexagon.Active = false;
                    }
                    // The player's piece is stashed here and restored by NewFallingPiece.
                    PreviousPiece = fallingPiece;
                    fallingPiece = tmpFalling;
                    GamePad.SetVibration(PlayerNum, 0.0f, 0.0f);
                }
            }

        }

        public void FallVolcano(TerrainHexagon hex)
        {
            // Applies a landed fireball to its target tile. The tile is switched off during the
            // change and back on afterwards, and a tile that is already inactive is left alone.
            if (hex.Active)
            {
                hex.Active = false; //We don't want to get this.
                ParticleSystem tempParticleSystem;
                switch (hex.Type)
                {
                    //Cases for Volcanoes Actually Falling on to the Terrain
                    case GamePieceType.Rock:
                        // Dry Rock becomes a volcano with only a light shake. Wet Rock loses a
                        // unit of water instead, floored at zero.
                        if (hex.WaterHeight <= 0)
                        {
                            hex.Height++;
                            hex.Type = GamePieceType.Volcano;
                            if (particleManager != null)
                            {
                                tempParticleSystem = fireSystem.Clone();
                                tempParticleSystem.Transform = hex.transform;
                                particleManager.AddParticleSystem(tempParticleSystem);
                            }
                            StompFrame = 5;
                            Game1.AudioPlayer.PlayCue(Audio.SFX.VolcanoCreation);
                        }
                        else
                        {
                            hex.WaterHeight--;


                            if (hex.WaterHeight < 0)
                                hex.WaterHeight = 0;

                            if (particleManager != null)
                            {
                                tempParticleSystem = vaporSystem.Clone();
                                tempParticleSystem.Transform = hex.transform;
                                particleManager.AddParticleSystem(tempParticleSystem);
                            }

                            Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);

                        }
                        break;
                    // Land and Grass are knocked down a level to Rock, Fire grows into a volcano,
                    // Trees catch fire, and a volcano grows one level.
                    case GamePieceType.Land:
                        hex.Height--;
                        hex.Type = GamePieceType.Rock;
                        if (particleManager != null)
                        {
                            tempParticleSystem = fireSystem.Clone();
                            tempParticleSystem.Transform = Pieces[hex.x, hex.y].transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                        }
                        StompFrame = 25;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                        break;
                    case GamePieceType.Grass:
                        hex.Height--;
                        hex.Type = GamePieceType.Rock;
                        if (particleManager != null)
                        {
                            tempParticleSystem = fireSystem.Clone();
                            tempParticleSystem.Transform = hex.transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                        }
                        StompFrame = 25;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                        break;
                    case GamePieceType.Fire:
                        hex.Height++;
                        hex.Type = GamePieceType.Volcano;
                        if (particleManager != null)
                        {
                            tempParticleSystem = fireSystem.Clone();
                            tempParticleSystem.Transform = hex.transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                        }
                        StompFrame = 25;
                        break;
                    case GamePieceType.TreesBase:
                        hex.Type = GamePieceType.Fire;
                        if (particleManager != null)
                        {
                            tempParticleSystem = fireSystem_loop.Clone();
                            tempParticleSystem.Transform = hex.transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                            hex.AttachedPSystem = tempParticleSystem;
                        }
                        if (particleManager != null)
                        {
                            tempParticleSystem = minusSystem.Clone();
                            tempParticleSystem.Transform = Pieces[hex.x, hex.y].transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                        }
                        Game1.AudioPlayer.PlayCue(Audio.SFX.Sizzle);
                        break;
                    
                    case GamePieceType.Volcano:
                        hex.Height++;
                        if (particleManager != null)
                        {
                            tempParticleSystem = fireSystem.Clone();
                            tempParticleSystem.Transform = hex.transform;
                            particleManager.AddParticleSystem(tempParticleSystem);
                        }
                        StompFrame = 25;
                        Game1.AudioPlayer.PlayCue(Audio.SFX.LandDrop);
                        break;

                }
                // As in FallPieces, a tile never ends below height 1.
                if (hex.Height < 1)
                    hex.Height = 1;
                hex.Active = true;
                hex.Highlight = false;
                hex.Initialize();
            }
        }

        //Draws the terrain.
        public void Draw()
        {
            // Rebuilds every instance list from the grid, the falling piece and the fireballs each
            // frame. It then draws turtles, fish and rocks, the typed models in DrawOrder, the
            // erupting volcano, a tilt bracket and the particles. NumTurtles and NumFish are
            // counted here.
            NumTurtles = 0;
            NumFish = 0;

            // At 0.1 per call, about 64 calls make one bob cycle before the phase wraps to 0.
            if (turtletimer > 2 * (Math.PI))
            {
                turtletimer = 0;
            }
            else
            {
                turtletimer += .1f;
            }

            //Clear out the instancing fist
            for (int i = 0; i < ModelCount; i++)
            {
                instanceTransforms[i].Clear();
                highlightTransforms[i].Clear();
            }
            turtleTransforms.Clear();
            fishTransforms.Clear();
            rockTransforms.Clear();

            //global value used for saving CPU on rotations
            Matrix GlobRotationMat = Matrix.CreateFromYawPitchRoll(Ter_rotation.Y, Ter_rotation.X, Ter_rotation.Z);
            //Find the instanced pieces to draw
            for (int i = 0; i < width; i++)
                for (int j = 0; j < length; j++)
                {
                    TerrainHexagon Hexagon = Pieces[i, j];
                    //Check if it's null or has no piece in it to draw
                    if (Hexagon != null && Hexagon.Type != GamePieceType.None && Hexagon.Active)
                    {
                        // Every drawn tile takes the same tilt rotation, which WaterFlow and
                        // UpdateVolcanos also use when placing effects.
                        Hexagon.Ter_rotation_matrix = GlobRotationMat;

                        //Add additional instancing bits we need based on what kind of piece we are
                        switch (Hexagon.Type)
                        {
                            // A volcano also adds a Fire model instance. The type is switched to
                            // Fire so Initialize computes that transform, then restored.
                            case GamePieceType.Volcano: //Always Highlight volcanos because they don't have a Highlight model
                                Hexagon.Type = GamePieceType.Fire;
                                Hexagon.Initialize();
                                if (Hexagon.Highlight)
                                    highlightTransforms[(int)GamePieceType.Fire].Add(Hexagon.transform);
                                else
                                    instanceTransforms[(int)GamePieceType.Fire].Add(Hexagon.transform);
                                Hexagon.Type = GamePieceType.Volcano;
                                Hexagon.Initialize();
                                break;
                            // A tree tile adds the tree model over its base tile the same way.
                            case GamePieceType.TreesBase:
                                Hexagon.Type = GamePieceType.Trees;
                                Hexagon.Initialize();
                                if (Hexagon.Highlight)
                                    highlightTransforms[(int)GamePieceType.Trees].Add(Hexagon.transform);
                                else
                                    instanceTransforms[(int)GamePieceType.Trees].Add(Hexagon.transform);
                                Hexagon.Type = GamePieceType.TreesBase;
                                Hexagon.Initialize();
                                break;
                        }

                        //Check if has water and draw that too
                        if (Hexagon.WaterHeight > 0)
                        {
                            // Water surfaces sit WaterHeight·UnitHeight above the tile's base
                            // transform, tilted with the board.
                            if (Hexagon.Highlight)
                                highlightTransforms[(int)GamePieceType.Water].Add(Hexagon.WithoutTerrain * Matrix.CreateTranslation(0, Hexagon.WaterHeight * UnitHeight, 0) * Hexagon.Ter_rotation_matrix);
                            else
                                instanceTransforms[(int)GamePieceType.Water].Add(Hexagon.WithoutTerrain * Matrix.CreateTranslation(0, Hexagon.WaterHeight * UnitHeight, 0) * Hexagon.Ter_rotation_matrix);
                        }

                        //Turtle and fish time
                        if (Hexagon.FishFactor > 3)
                        {
                            // Fish bob 5 units either side of the water surface, with TurtleFactor
                            // shifting each tile's phase and the vertical scale divided by the
                            // tile height.
                            fishTransforms.Add(Hexagon.WithoutTerrain  * 
                                               Matrix.CreateScale(1f,1f / Hexagon.Height,1f) * 
                                               Matrix.CreateTranslation(0, (Hexagon.Height-1+Hexagon.WaterHeight) * UnitHeight + 5 * (float)Math.Sin(turtletimer+Hexagon.TurtleFactor), 0) * 
                                               Hexagon.Ter_rotation_matrix);
                            NumFish++;
                        }
                        else if (Hexagon.WaterHeight >= 2)
                        {
                            // Turtles sit 5 units higher and bob 2 units either side. A tile shows
                            // either fish or a turtle, never both.
                            turtleTransforms.Add(Hexagon.WithoutTerrain * 
                                                    Matrix.CreateScale(1f, 1f / Hexagon.Height, 1f) *
                                                    Matrix.CreateTranslation(0, (Hexagon.Height-1+Hexagon.WaterHeight) * UnitHeight + 5 + 2 * (float)Math.Sin(turtletimer + Hexagon.TurtleFactor), 0) * 
                                                    Hexagon.Ter_rotation_matrix);
                            NumTurtles++;
                        }

                        //volcano rocks
                        foreach (VolcanoRock rock in Rocks)
                        {
                            rockTransforms.Add(Matrix.CreateTranslation(rock.pos));
                        }

                        // The erupting volcano's own tile model is left out while DrawVolcano
                        // draws the animated one.
                        if (Hexagon.x != EruptingVolcanoPosition.X || Hexagon.y != EruptingVolcanoPosition.Y || EruptingVolcanoTranform == Matrix.Identity)
                        {
                            if (Hexagon.Highlight)
                                highlightTransforms[(int)Hexagon.Type].Add(Hexagon.transform);
                            else
                                instanceTransforms[(int)Hexagon.Type].Add(Hexagon.transform);
                        }
                    }
                }
            //Add falling hexagons to the list
            TerrainHexagon[] Temphex;
            FallingComponent Thisfalling;
            // During an eruption, the stashed player piece is drawn in place of the fire ring, and
            // its type picks the highlight tint.
            if (EruptionPiece)
            {
                Temphex = PreviousPiece.FallingHexagons;
                Thisfalling = PreviousPiece;
            }
            else
            {
                Temphex = fallingPiece.FallingHexagons;
                Thisfalling = fallingPiece;
            }
            if (Temphex != null)
            {
                foreach (TerrainHexagon Hexagon in Temphex)
                {
                    if (Hexagon.Type != GamePieceType.None && Hexagon.Active)
                    {
                        Hexagon.Ter_rotation_matrix = GlobRotationMat;
                        if (Hexagon.Highlight)
                        {
                            highlightTransforms[(int)Hexagon.Type].Add(Hexagon.transform);
                        }
                        else
                        {
                            instanceTransforms[(int)Hexagon.Type].Add(Hexagon.transform);
                        }
                    }

                }
            }
            //Draw the rest of the instanced stuff
            int[] DrawOrder = { 0, 1, 2, 4, 5, 8, 6, 7, 3 };

            // Starts in opaque state. Only the water pass and the particles switch blending on,
            // and each restores it afterwards.
            graphics.RenderState.AlphaBlendEnable = false;
            graphics.RenderState.SourceBlend = Blend.One;
            graphics.RenderState.DestinationBlend = Blend.Zero;

            List<Matrix>[] Instance_list = null;
            float AlphaDrawVal = 0.5f;
            Vector3 Colors = new Vector3(1f); //this needs to be set because of the multiple use of this variable

            bool ShouldDraw = false;

            {
                //turtlesNFishes
                Turtle.DrawInstances(turtleTransforms.ToArray(), cameraViewMatrix, cameraProjectionMatrix, 0.75f, Vector3.One);
                Fish.DrawInstances(fishTransforms.ToArray(), cameraViewMatrix, cameraProjectionMatrix, 0.75f, Vector3.One);

                //Rock
                Rock.DrawInstances(rockTransforms.ToArray(), cameraViewMatrix, cameraProjectionMatrix, 0.75f, Vector3.One);
                //Loop, Draw what Needs to be drawn, not in the order it is stored in memory since we would like to draw seas under hills, 
                // hills under fires, and fires under smoke, especially transparent water mesh under the black tiles.
                for (int i = 1; i < ModelCount; i++)
                {
                    // The loop starts at 1, so DrawOrder[0], model index 0, is not drawn; the
                    // other eight indices are drawn in the listed order.
                    int index = DrawOrder[i];

                    Instance_list = null; //Reset Instance Array from last time
                    AlphaDrawVal = 0.5f;  //Reset AlphaDrawVal = 0.5f

                    ShouldDraw = false; //set to false until we know it's safe to draw. This variable is mainly used in hightlight checks.
                    // j = 0 draws the plain list at half alpha. j = 1 draws the highlight list at
                    // full alpha, tinted by the falling piece's type.
                    for (int j = 0; j < 2; j++)
                    {//Check if goes into normal instance transforms
                        if (j == 0 && instanceTransforms[index].Count > 0)
                        {
                            Instance_list = instanceTransforms;
                            Colors = Vector3.One;
                            AlphaDrawVal = 0.5f;
                            ShouldDraw = true;
                        }//Check if goes into hightlight instance transforms, with everything set up, fall back down to drawing
                        // We have to check the current type of gamepiece and set the color of the glow accordingly.  Also, the glow is set up to be 'brighter' than the 
                        // regular drawing mode.
                        if (j == 1 && highlightTransforms[index].Count > 0)
                        {
                            Instance_list = highlightTransforms;
                            AlphaDrawVal = 1f;
                            ShouldDraw = true;
                            // Grey for Land, a blue tint for Water and red for Fire.
                            switch (Thisfalling.FallingPieceType)
                            {
                                case GamePieceType.Land:
                                    Colors = new Vector3(0.3f, 0.3f, 0.3f);
                                    break;
                                case GamePieceType.Water:
                                    Colors = new Vector3(0.15f, 0.2f, 0.35f);
                                    break;
                                case GamePieceType.Fire:
                                    Colors = new Vector3(0.4f, 0f, 0f);
                                    break;
                            }

                        }//Draw them as set above in the if statements
                        if (ShouldDraw)
                        {
                            switch (index) //Special Cases for Specific Model Types, otherwise, default case
                            {
                                case (int)GamePieceType.Water: //Water Model
                                    // Water is alpha-blended so the land beneath shows through.
                                    graphics.RenderState.AlphaBlendEnable = true;
                                    graphics.RenderState.SourceBlend = Blend.SourceAlpha;
                                    graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                                    graphics.RenderState.BlendFunction = BlendFunction.Add;
                                    Models[index].DrawInstances(Instance_list[index].ToArray(), cameraViewMatrix, cameraProjectionMatrix, AlphaDrawVal, Colors);
                                    graphics.RenderState.AlphaBlendEnable = false;
                                    graphics.RenderState.SourceBlend = Blend.One;
                                    graphics.RenderState.DestinationBlend = Blend.Zero;
                                    break;

                                case (int)GamePieceType.Volcano: //Volcano Model
                                    Models[index].DrawInstances(Instance_list[index].ToArray(), cameraViewMatrix, cameraProjectionMatrix, AlphaDrawVal, Colors);
                                    break;

                                case (int)GamePieceType.Trees: //Tree Model
                                    Models[index].DrawInstances(Instance_list[index].ToArray(), cameraViewMatrix, cameraProjectionMatrix, AlphaDrawVal, Colors);
                                    break;

                                default:
                                    Models[index].DrawInstances(Instance_list[index].ToArray(), cameraViewMatrix, cameraProjectionMatrix, AlphaDrawVal, Colors);
                                    break;
                            }
                            ShouldDraw = false;
                        }
                    }
                }//Finished Looping

                //draw this with a special effect since it currently has a transparency
                if (EruptingVolcanoTranform != Matrix.Identity)
                    DrawVolcano(EruptingVolcanoTranform, cameraViewMatrix, cameraProjectionMatrix);

                //track the brackets if it's tilting a lot
                if (TiltMagnitude > Max_Tilt_Magnitude / 8)
                {
                    // Shown once tilt passes an eighth of the maximum, 25 for 200. The corner is
                    // chosen by the signs of Tilt_Vector's components.
                    Matrix[] BracketTest = new Matrix[1];
                    //what probably should have been a callback function, is now an odd series of x-y comparisons
                    if (Tilt_Vector.X > 0 && Tilt_Vector.Y < 0)
                        BracketTest[0] = BracketMatrix[0];
                    if (Tilt_Vector.X > 0 && Tilt_Vector.Y > 0)
                        BracketTest[0] = BracketMatrix[1];
                    if (Tilt_Vector.X < 0 && Tilt_Vector.Y < 0)
                        BracketTest[0] = BracketMatrix[2];
                    if (Tilt_Vector.X < 0 && Tilt_Vector.Y > 0)
                        BracketTest[0] = BracketMatrix[3];
                    Bracket.DrawInstances(BracketTest, cameraViewMatrix, cameraProjectionMatrix, 0.75f, Vector3.One);

                    if (TiltMagnitude > Max_Tilt_Magnitude / 2)
                    {
                        // Cycles from 0 to 30 while tilt is past half the maximum.
                        CornerCounter++;
                        if (CornerCounter > 30)
                            CornerCounter = 0;
                    }
                }
                
                if (particleManager != null)
                {
                    // Particles are drawn last, blended over all the geometry.
                    graphics.RenderState.AlphaBlendEnable = true;
                    graphics.RenderState.SourceBlend = Blend.SourceAlpha;
                    graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                    graphics.RenderState.BlendFunction = BlendFunction.Add;
                    particleManager.DrawParticles(graphics, cameraViewMatrix, cameraProjectionMatrix);
                    graphics.RenderState.AlphaBlendEnable = false;
                    graphics.RenderState.SourceBlend = Blend.One;
                    graphics.RenderState.DestinationBlend = Blend.Zero;
                }
            }
        }

        //Volcano Model Drawing with animation does not use the instancing drawer, as it has 14000 vertices in its mesh.  That would be terrible using an instance drawer.  
        //Also, it has animation matrices.
        private void DrawVolcano(Matrix transform, Matrix cameraViewMatrix, Matrix cameraProjectionMatrix)
        {
            // Draws the skinned volcano at the erupting tile's transform with the controller's
            // animated bone palette and one point light at (100, 100, 100). Every mesh effect is
            // cast to SkinnedModelBasicEffect, so the model must use that effect.
            XNAnimation.Effects.SkinnedModelBasicEffect basicEffect;
            foreach (ModelMesh mesh in Volcanos.Model.Meshes)
            {
                foreach (Effect efct in mesh.Effects)
                {
                    basicEffect = (XNAnimation.Effects.SkinnedModelBasicEffect)efct;
                    basicEffect.View = cameraViewMatrix;
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.World = transform;
                    basicEffect.Bones = VolcanoController.SkinnedBoneTransforms;
                    basicEffect.Material.DiffuseColor = new Vector3(0.8f);
                    basicEffect.Material.SpecularColor = new Vector3(0.3f);
                    basicEffect.Material.SpecularPower = 8.0f;
                    basicEffect.AmbientLightColor = new Vector3(0.1f);
                    basicEffect.LightEnabled = true;
                    basicEffect.EnabledLights = XNAnimation.Effects.EnabledLights.One;
                    basicEffect.PointLights[0].Color = Vector3.One;
                    basicEffect.PointLights[0].Position = new Vector3(100);
                }
                mesh.Draw();
            }
        }

    }
}
