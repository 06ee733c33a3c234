/*
 * Builds a fresh RingEmitter from compiled content, ignoring any existing instance. It reads a
 * float Radius, then a boolean IsConstant, in that order.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;



namespace Hexement
{
    public class RingEmitterReader : ContentTypeReader<RingEmitter>
    {

        protected override RingEmitter Read(ContentReader input, RingEmitter existingInstance)
        {
            RingEmitter blankEmitter = new RingEmitter();


            blankEmitter.Radius = input.ReadSingle();
            blankEmitter.IsConstant = input.ReadBoolean();
            

            return blankEmitter;


        }
    }

}
