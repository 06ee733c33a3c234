/*
 * Draws a loaded XNA model using the position, rotation and uniform scale held in public fields.
 * Draw lights the meshes with BasicEffect default lighting. The DrawFlare overloads skip that and
 * tint the meshes from an intensity value instead. Every draw call sets world, view and projection
 * on each effect, so the model must be assigned first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hexement
{
    internal class GameObject
    {
        /// <summary>
        /// Starts null, and every draw method dereferences it, so it must be set before the first
        /// draw.
        /// </summary>
        public Model model = null;
        public bool alive = false;

        public Vector3 position = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;

        public Vector3 velocity = Vector3.Zero;
        public Vector3 acceleration = Vector3.Zero;

        public float scale = 1.0f;

        public GameObject()
        {

        }

        public void Draw(Matrix cameraProjectionMatrix, Matrix cameraViewMatrix)
        {

            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            // Absolute transforms place each mesh relative to the model root. The array is sized
            // to the bone count and rebuilt on every call.
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in this.model.Meshes)
            {
                // XNA multiplies row vectors, so the leftmost matrix acts first: the bone
                // transform, then scale, then rotation (Y yaw, X pitch, Z roll, in radians), then
                // translation.
                Matrix worldMatrix = modelTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * Matrix.CreateTranslation(position);

                // The loop casts each effect to BasicEffect, so a model built with any other
                // effect type throws here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    effect.PreferPerPixelLighting = true;

                    effect.World = worldMatrix;
                    effect.Projection = cameraProjectionMatrix;
                    effect.View = cameraViewMatrix;

                }
                mesh.Draw();
            }

        }
        public void DrawFlare(Matrix cameraProjectionMatrix, Matrix cameraViewMatrix, float intensity)
        {

            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in this.model.Meshes)
            {
                // Unlike Draw, rotation comes before the bone transform, so the mesh turns before
                // the bone moves it.
                Matrix worldMatrix = Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);

                foreach (BasicEffect effect in mesh.Effects)
                {
                   // An intensity of 0.5 gives grey (0.5, 0.5, 0.5). The colour stays on the
                   // shared effects afterwards, because Draw never sets DiffuseColor.
                   effect.DiffuseColor = new Vector3(intensity, intensity, intensity);
                    effect.World = worldMatrix;
                    effect.Projection = cameraProjectionMatrix;
                    effect.View = cameraViewMatrix;

                }
                mesh.Draw();
            }

        }
        public void DrawFlare(Matrix cameraProjectionMatrix, Matrix cameraViewMatrix, float intensity, bool annoy)
        {

            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in this.model.Meshes)
            {
                Matrix worldMatrix = Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);

                foreach (BasicEffect effect in mesh.Effects)
                {
                    // With annoy true, only the red channel takes the intensity, so 0.5 gives
                    // (0.5, 0, 0).
                    if(!annoy)
                   effect.DiffuseColor = new Vector3(intensity, intensity, intensity);
                    else
                   effect.DiffuseColor = new Vector3(intensity,0,0);
                    effect.World = worldMatrix;
                    effect.Projection = cameraProjectionMatrix;
                    effect.View = cameraViewMatrix;

                }
                mesh.Draw();
            }

        }
    }
}
