using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Hexement
{
    /// <summary>
    /// An ingame class for the individual terrain hexagon
    /// </summary>
    public class TerrainHexagon : ICloneable
    {
        public float scale;
        public float TurtleFactor;
        public int FishFactor;
        public bool VolcanoEruption;

        //Meteor Impact variables
        public int WaterDrops;

        //Grid x,y coords
        public int x;
        public int y;
        public float HeightDiff;
        public Vector3 translation = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;
        /// <summary>
        /// Height is counted in units of Unitheight, and 20 is the reference size of the model.
        /// </summary>
        public float Unitheight = 20;
        public float Height = 1;
        public int lifetime;
        public float WaterHeight;
        public bool Active = true;
        public bool Highlight;
        public int PiecePosition;
        public float TransitionStart;
        public float TransitionElapsed;
        TerrainHexagon TransitionParent;
        GamePieceType TransitionParentState;
        GamePieceType TransitionFrom;
        public GamePieceTransition Transition;
        /// <summary>
        /// A string array used to transform the ints of GamePieceType into the index
        /// of the Xebo model in the Content folder.
        /// </summary>
        public string[] GamePieceModel = new string[]{null, "Models\\Rock", "Models\\Land", "Models\\Water3D", 
                                                      "Models\\Fire", "Models\\Tree", "Models\\Tree",
                                                      "Models\\Volcano", "Models\\TreeStatic"};
        /// <summary>
        /// Type of the terrain hexagon
        /// </summary>
        GamePieceType _type;
        public GamePieceType Type
        {
            get {return _type;}
            set
            {
                _type = value;
                //All types except the following need to have their looping pSystems killed
                if (value != GamePieceType.Fire && value != GamePieceType.Trees && value != GamePieceType.TreesBase
                    && AttachedPSystem != null && AttachedPSystem.Loop)
                {
                    //set the pSystem to expire after one cycle
                    AttachedPSystem.Loop = false;
                    // The system is detached but keeps running until its current cycle ends,
                    // because Loop is now false.
                    AttachedPSystem = null;
                }
            }
        }

        public bool updated;

        /// <summary>
        /// The particle system attached to the block
        /// </summary>
        ParticleSystem _particles;
        public ParticleSystem AttachedPSystem { get { return _particles; } 
            set { _particles = value;
            // This backlink lets the particle system find its owning tile.
            if (value != null)
                value.AttachedHex = this;
            }
        }

        /// <summary>
        /// The overflow particle system attached to the block
        /// </summary>
        ParticleSystem _oparticles;
        public ParticleSystem OverflowPSystem { get { return _oparticles; }
            set { _oparticles = value;
            if (value != null)
                value.AttachedHex = this;
            }
        }

        /// <summary>
        /// A matrix which defines where this is in world space. Static pieces must 
        /// call the recreate matrix function to have their properties updated.
        /// </summary>
        Matrix FullTransform;
        public Matrix WithoutTerrain;
        public Matrix Terrain_Rotation_Matrix;
        /// <summary>
        /// Assignment rebuilds FullTransform only when the value changes. WithoutTerrain has to be
        /// set beforehand by Initialize.
        /// </summary>
        public Matrix Ter_rotation_matrix
        { 
            get{return Terrain_Rotation_Matrix;}
            set
            {
                if (Terrain_Rotation_Matrix != value)
                {
                    Terrain_Rotation_Matrix = value;
                    FullTransform = WithoutTerrain * Terrain_Rotation_Matrix;
                }
            }
        }
        public Matrix transform
        {
            get{return FullTransform;}
        }
        public Matrix transform_ps;

        /// <summary>
        /// Creates the static matrix.
        /// </summary>
        public void Initialize()
        {
            if (Type == GamePieceType.Volcano || Type == GamePieceType.Trees)
            {
                // Volcanoes and trees are not stretched. Instead they are lifted to the tile's
                // top; with Unitheight 20 and Height 3 the offset is (3-1)*20 = 40.
                WithoutTerrain =
                    Matrix.CreateScale(scale) *
                    Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) *
                    Matrix.CreateTranslation(translation + new Vector3(0, ((Height - 20 / Unitheight) * Unitheight), 0));
                FullTransform = WithoutTerrain * Terrain_Rotation_Matrix;
            }
            else
            {
                // Other tiles are stretched vertically by Height, so Height 2 doubles the model's
                // height.
                WithoutTerrain =
                    Matrix.CreateScale(scale) *
                    Matrix.CreateScale(new Vector3(1, Height * (Unitheight / 20), 1)) *
                    Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) *
                    Matrix.CreateTranslation(translation);
                FullTransform = WithoutTerrain * Terrain_Rotation_Matrix;
            }
            // This gives each tile a random phase from 0 to pi, so the tiles do not move in step.
            TurtleFactor = (float)Game1.Rand.NextDouble() * MathHelper.Pi;
        }

        /// <summary>
        /// Initiates a transformation to another terrain hexagon state
        /// </summary>
        /// <param name="transform_to"></param>
        /// <param name="duration"></param>
        public void StartTransform(GamePieceTransition transform_to, float duration)
        {
            // Asking again for the same transition does not restart its timer.
            if (Transition != transform_to)
            {
                Transition = transform_to;
                TransitionFrom = Type;
                // TransitionStart holds the duration in milliseconds, compared against the elapsed
                // time gathered in UpdateTransform.
                TransitionStart = duration;
                TransitionElapsed = 0;
            }
        }

        /// <summary>
        /// Starts a terrain transition, only if the transform is from the same type as the type specified.
        /// </summary>
        /// <param name="transform_from"></param>
        /// <param name="transform_to"></param>
        /// <param name="duration"></param>
        public void StartTransform(GamePieceType transform_from, GamePieceTransition transform_to, float duration)
        {
            // TransitionFrom is set here, and UpdateTransform commits only while Type still equals
            // it. The first overload sets it to the current Type.
            if (Type == transform_from && Transition != transform_to)
            {
                Transition = transform_to;
                TransitionFrom = transform_from;
                TransitionStart = duration;
                TransitionElapsed = 0;
            }
        }

        public void StartTransform(GamePieceType transform_from, GamePieceTransition transform_to, float duration,
            TerrainHexagon parent, GamePieceType parent_state)
        {
            if (Type == transform_from && Transition != transform_to)
            {
                TransitionParent = parent;
                TransitionParentState = parent_state;
                Transition = transform_to;
                TransitionFrom = transform_from;
                TransitionStart = duration;
                TransitionElapsed = 0;
            }
        }

        /// <summary>
        /// Update the transform to another state
        /// </summary>
        /// <param name="gameTime"></param>
        public void UpdateTransform(GameTime gameTime, ParticleSystemManager pm, GamePieces gp)
        {
            if (Transition == GamePieceTransition.None)
                return;
            // If the parent tile has left the required state, the transition is cancelled. The
            // code then still adds time and checks for a commit, but the None case in
            // CommitTransform does nothing.
            if (TransitionParentState != GamePieceType.None && TransitionParent.Type != TransitionParentState)
            {
                TransitionElapsed = 0;
                TransitionStart = 0;
                TransitionParent = null;
                TransitionParentState = GamePieceType.None;
                Transition = GamePieceTransition.None;
            }

            // This counts in milliseconds, matching the duration passed to StartTransform.
            TransitionElapsed += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // If the tile's type changed since the start, the transition waits without committing.
            if (TransitionStart <= TransitionElapsed && Type == TransitionFrom)
            {
                CommitTransform(pm, gp);
            }
        }


        /// <summary>
        /// Update the transform to another state
        /// </summary>
        /// <param name="gameTime"></param>
        public void CommitTransform(ParticleSystemManager pm, GamePieces gp)
        {
            // The timer is cleared before the switch, so the tile is left idle even when the
            // transition has no case.
            TransitionElapsed = 0;
            TransitionStart = 0;
            TransitionParent = null;
            TransitionParentState = GamePieceType.None;

            switch (Transition)
            {
                case GamePieceTransition.ToGrass:
                    Type = GamePieceType.Grass;
                    break;
                case GamePieceTransition.ToLand:
                    if (Type == GamePieceType.Fire)
                    {
                        //Spawn a plus
                        if (AttachedPSystem != null)
                        {
                            AttachedPSystem.Loop = false;
                            AttachedPSystem.IsAlive = false; //kil it
                            AttachedPSystem = null;
                        }
                        //Launch a new plus
                        if (gp.particleManager != null)
                        {
                            ParticleSystem pSystem = gp.plusSystem.Clone();
                            pSystem.Transform = transform;
                            gp.particleManager.AddParticleSystem(pSystem);
                        }
                    }

                    // Setting Type after the particle cleanup means the setter sees
                    // AttachedPSystem already null.
                    Type = GamePieceType.Land;
                    break;
                case GamePieceTransition.ToRock:
                    if (Type == GamePieceType.Fire && AttachedPSystem != null)
                    {
                        AttachedPSystem.Loop = false;
                        AttachedPSystem.IsAlive = false; //kil it
                        AttachedPSystem = null;
                    }
                    // The height drop has to come before Initialize so that the matrix rebuilds at
                    // the lower height. Type is set after that, so Initialize still uses the old
                    // type's layout.
                    Height -= 1;
                    Initialize();
                    Type = GamePieceType.Rock;
                    break;
                case GamePieceTransition.ToTrees:
                    Type = GamePieceType.TreesBase;
                    if (gp.particleManager != null)
                    {
                        ParticleSystem pSystem = gp.plusSystem.Clone();
                        pSystem.Transform = transform;
                        gp.particleManager.AddParticleSystem(pSystem);
                    }
                    break;
                case GamePieceTransition.ToFire:
                    Type = GamePieceType.Fire;
                    if (gp.particleManager != null)
                    {
                        ParticleSystem pSystem = gp.minusSystem.Clone();
                        pSystem.Transform = transform;
                        gp.particleManager.AddParticleSystem(pSystem);
                    }
                    if (pm != null)
                    {
                        // The attached looping fire system is registered with the manager. This
                        // assumes AttachedPSystem was set before the commit.
                        pm.AddParticleSystem(AttachedPSystem);
                    }
                    break;
            }

            Transition = GamePieceTransition.None;
        }

        /// <summary>
        /// Stops the currently starting transformation
        /// </summary>
        /// <param name="transform_to"></param>
        public void StopTransform(GamePieceTransition transform_to)
        {
            if (Transition == transform_to)
            {
                Transition = GamePieceTransition.None;
                TransitionElapsed = 0;
                TransitionStart = 0;
            }
        }

        /// <summary>
        /// Stops the currently starting transformation, only if the Type defined is te current state.
        /// </summary>
        /// <param name="transform_to"></param>
        public void StopTransform(GamePieceType from, GamePieceTransition transform_to)
        {
            if (Type == from && Transition == transform_to)
            {
                Transition = GamePieceTransition.None;
                TransitionElapsed = 0;
                TransitionStart = 0;
            }
        }

        public object Clone()
        {
            // This is a shallow copy: particle systems, the transition parent and the model name
            // array stay shared with the original.
            return this.MemberwiseClone();
        }

        public enum GamePieceTransition { None, ToGrass, ToTrees, ToLand, ToFire, ToRock }
        /// <summary>
        /// The integer values index GamePieceModel, so both lists have to be kept in the same
        /// order.
        /// </summary>
        public enum GamePieceType {None, Rock, Land, Water, Fire, Grass, TreesBase, Volcano, Trees, }
    }
}
