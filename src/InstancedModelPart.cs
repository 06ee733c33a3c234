#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Hexement
{
    /// <summary>
    /// One part of an InstancedModel: its geometry and the effect that draws it. The part is read
    /// as the name of its effect, the count of its vertices and each position, then the count of
    /// its indices and each index.
    /// </summary>
    public class InstancedModelPart
    {
        /// <summary>
        /// Most instances one draw call takes: the length of the effect's InstanceTransforms array.
        /// </summary>
        const int MaxShaderMatrices = 60;

        GraphicsDevice graphicsDevice;
        Effect effect;
        Vector3[] vertices;
        short[] indices;
        VertexDeclaration vertexDeclaration;

        internal InstancedModelPart(ContentReader input, GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            effect = input.ContentManager.Load<Effect>(input.ReadString());

            vertices = new Vector3[input.ReadInt32()];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = input.ReadVector3();

            indices = new short[input.ReadInt32()];
            for (int i = 0; i < indices.Length; i++)
                indices[i] = (short)input.ReadInt32();

            vertexDeclaration = new VertexDeclaration(graphicsDevice, new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0)
            });
        }

        /// <summary>
        /// Picks the effect's technique of the same name as the instancing technique.
        /// </summary>
        public void Initialize(InstancingTechnique technique)
        {
            effect.CurrentTechnique = effect.Techniques[technique.ToString()];
        }

        /// <summary>
        /// Draws the part once for each transform: in batches of MaxShaderMatrices with vfetch
        /// instancing, one at a time without it.
        /// </summary>
        public void Draw(InstancingTechnique technique, Matrix[] transforms, Matrix view, Matrix projection, float AmbientLighting, Vector3 LightColor)
        {
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["AmbientLight"].SetValue(AmbientLighting);
            effect.Parameters["LightColor"].SetValue(LightColor);
            graphicsDevice.VertexDeclaration = vertexDeclaration;

            int batchSize = technique == InstancingTechnique.VFetchInstancing ? MaxShaderMatrices : 1;
            for (int first = 0; first < transforms.Length; first += batchSize)
            {
                Matrix[] batch = new Matrix[Math.Min(batchSize, transforms.Length - first)];
                Array.Copy(transforms, first, batch, 0, batch.Length);
                effect.Parameters["InstanceTransforms"].SetValue(batch);

                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    graphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indices, 0, indices.Length / 3);
                    pass.End();
                }
                effect.End();
            }
        }
    }
}
