// Stand-in for the XNAnimation library: a skinned model with its skeleton and named animation
// clips, an animation controller that plays a clip against the game time, and the skinned
// model's effect. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XNAnimation
{
    public class AnimationClip
    {
        public string Name { get; internal set; }
        public TimeSpan Duration { get; internal set; }
    }

    public class SkinnedModel
    {
        public Model Model { get; internal set; }
        /// <summary>The bind pose of each bone of the skeleton.</summary>
        public List<Matrix> SkeletonBones { get; } = new List<Matrix>();
        public Dictionary<string, AnimationClip> AnimationClips { get; } = new Dictionary<string, AnimationClip>();
    }

    /// <summary>
    /// A skinned model: its model (as ModelReader reads it, each mesh with a
    /// SkinnedModelBasicEffect), then the count of its skeleton's bones, then the count of its
    /// clips and each clip's name and duration in seconds.
    /// </summary>
    public class SkinnedModelReader : ContentTypeReader<SkinnedModel>
    {
        protected internal override SkinnedModel Read(ContentReader input, SkinnedModel existingInstance)
        {
            SkinnedModel skinnedModel = new SkinnedModel();
            skinnedModel.Model = ModelReader.ReadModel(input, () => new Effects.SkinnedModelBasicEffect());
            skinnedModel.SkeletonBones.AddRange(Enumerable.Repeat(Matrix.Identity, input.ReadInt32()));
            int clips = input.ReadInt32();
            for (int i = 0; i < clips; i++)
            {
                AnimationClip clip = new AnimationClip { Name = input.ReadString(), Duration = TimeSpan.FromSeconds(input.ReadSingle()) };
                skinnedModel.AnimationClips.Add(clip.Name, clip);
            }
            return skinnedModel;
        }
    }
}

namespace XNAnimation.Controllers
{
    public class AnimationController
    {
        IList<Matrix> bindPose;
        AnimationClip clip;
        TimeSpan time;

        public AnimationController(IList<Matrix> skeleton)
        {
            bindPose = skeleton;
            SkinnedBoneTransforms = skeleton.ToArray();
        }

        public bool LoopEnabled { get; set; }
        public Matrix[] SkinnedBoneTransforms { get; private set; }

        /// <summary>True once a clip that does not loop has run its duration.</summary>
        public bool HasFinished { get { return clip != null && !LoopEnabled && time >= clip.Duration; } }

        public void StartClip(AnimationClip animationClip)
        {
            clip = animationClip;
            time = TimeSpan.Zero;
        }

        public void Update(TimeSpan elapsedTime, Matrix parent)
        {
            if (clip == null)
                return;
            time += elapsedTime;
            if (LoopEnabled && time >= clip.Duration)
                time = TimeSpan.FromTicks(time.Ticks % Math.Max(1, clip.Duration.Ticks));
            for (int i = 0; i < bindPose.Count; i++)
                SkinnedBoneTransforms[i] = bindPose[i] * parent;
        }
    }
}

namespace XNAnimation.Effects
{
    public enum EnabledLights { Zero, One, Two, Four, Six, Eight }

    public class Material
    {
        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public float SpecularPower { get; set; }
    }

    public class PointLight
    {
        public Vector3 Color { get; set; }
        public Vector3 Position { get; set; }
    }

    public class SkinnedModelBasicEffect : Effect
    {
        internal SkinnedModelBasicEffect() : base(new string[0], new[] { "SkinnedModelBasicEffect" }) { }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Matrix[] Bones { get; set; }
        public Material Material { get; } = new Material();
        public Vector3 AmbientLightColor { get; set; }
        public bool LightEnabled { get; set; }
        public EnabledLights EnabledLights { get; set; }
        public PointLight[] PointLights { get; } = { new PointLight(), new PointLight(), new PointLight(), new PointLight(), new PointLight(), new PointLight(), new PointLight(), new PointLight() };
    }
}
