#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Hexement
{
    /// <summary>
    /// Represents a single drawable model which supports rendering
    /// multiple copies of itself via the GPU instancing feature.
    /// 
    /// The content pipeline uses InstancedModelReader to load instances of
    /// this type from .xnb files, and InstancedModelProcessor to create
    /// those input assets.
    /// </summary>
    public class InstancedModel
    {
        GraphicsDevice graphicsDevice;
        InstancingTechnique instancingTechnique;

        // Data read from the xnb file by InstancedModelReader.
        List<InstancedModelPart> modelParts = new List<InstancedModelPart>();

        /// <summary>
        /// Constructs a new instanced model.
        /// This is called by the InstancedModelReader when loading an instanced model.
        /// </summary>
        internal InstancedModel(ContentReader input)
        {
            // The device has to be fetched before the parts are read, because each part is built
            // against it.
            graphicsDevice = GetGraphicsDevice(input);

            // Read the data from the xnb file.
            int count = input.ReadInt32();

            // The count read from the file sets how many parts follow. Each part reads its own
            // data from the same stream in order.
            for (int i = 0; i < count; i++)
            {
                modelParts.Add(new InstancedModelPart(input, graphicsDevice));
            }

            // Pick the best instancing technique we can implement on this device.
            for (InstancingTechnique t = InstancingTechnique.VFetchInstancing;;
                 t = (InstancingTechnique)((int)t + 1))
            {
                if (IsTechniqueSupported(t))
                {
                    SetInstancingTechnique(t);
                    break;
                }
            }
        }
        /// <summary>
        /// This assumes the content manager's services hold an IGraphicsDeviceService. Without one,
        /// the cast result is null and reading GraphicsDevice throws.
        /// </summary>
        private static GraphicsDevice GetGraphicsDevice(ContentReader input)
        {
            IServiceProvider services = input.ContentManager.ServiceProvider;
            IGraphicsDeviceService service = (IGraphicsDeviceService)
                                services.GetService(typeof(IGraphicsDeviceService));

            return service.GraphicsDevice;
        }

        public InstancingTechnique InstancingTechnique { get { return instancingTechnique; } }
        /// <summary>
        /// Changes instancing technique used for managing instanced geometry on the GPU.
        /// </summary>
        public void SetInstancingTechnique(InstancingTechnique technique)
        {
            // Every part has to be initialized again for the new technique before the next
            // DrawInstances.
            instancingTechnique = technique;

            // Initialize each part of this mesh for the specified technique.
            foreach(InstancedModelPart part in modelParts)
            {
                part.Initialize(technique);
            }
        }

        /// <summary>
        /// Checks if the technique is supported on the current hardware.
        /// </summary>
        public bool IsTechniqueSupported(InstancingTechnique technique)
        {
            return true;
        }


        /// <summary>
        /// Draws an array of instances of the model, using the specified transforms.
        /// </summary>
        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection, float AmbientLighting, 
            Vector3 LightColor)
        {
            // If we have no instances to draw, no work to do.
            if (instanceTransforms.Length == 0)
                return;

            // Tell each sub-mesh to render its part of the instanced geometry.
            foreach (InstancedModelPart part in modelParts)
            {
                // All parts get the same transforms, view and lighting, so each instance draws
                // every part of the model.
                part.Draw(instancingTechnique, instanceTransforms, view, projection, 
                    AmbientLighting, LightColor);
            }
        }
    }
}
