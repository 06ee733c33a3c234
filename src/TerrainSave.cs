#region File Description
//-----------------------------------------------------------------------------
// TerrainSave.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Hexement
{
    /// <summary>
    /// Terrsave object, to be specialized when saving a particular Terrain Hexagon
    /// </summary>
    [Serializable]
    public class TerrainSave
    {
        public string Name;

        // The level number in the current scenario
        public int ScenarioNumber;

        // The level number among all custom levels
        public int LevelNum;

        // Serialized Terrain to be saved
        public TerrainHexagonSave[] Terrain = new TerrainHexagonSave[0];

        public TerrainSave() { }

        public void AddTerrainHexagon(TerrainHexagon hex)
        {
            // Plain rock at base height with no water is left out, so only tiles that differ from
            // the default are saved.
            if (hex.Type != TerrainHexagon.GamePieceType.Rock || hex.Height > 1 || hex.WaterHeight > 0)
            {
                // The array grows by one on each add, which copies it every time. It stays an
                // array so it can be serialized.
                Terrain = (TerrainHexagonSave[])ResizeArray(Terrain, Terrain.Length + 1);
                Terrain[Terrain.Length - 1] = new TerrainHexagonSave(hex.x, hex.y, hex.WaterHeight, hex.Type, hex.Height);
            }
        }

        public Array ResizeArray(Array oldArray, int newSize)
        {
            // copy old array
            int oldSize = oldArray.Length;
            Type elementType = oldArray.GetType().GetElementType();
            Array newArray = Array.CreateInstance(elementType, newSize);
            // Only as many elements as fit are kept, so shrinking drops the ones at the end.
            int preserveLength = Math.Min(oldSize, newSize);
            if (preserveLength > 0)
                Array.Copy(oldArray, newArray, preserveLength);

            return newArray;
        }
    }

    /// <summary>
    /// A class which stores terrain hexagon information on save/write
    /// </summary>
    public class TerrainHexagonSave
    {
        public int x;
        public int y;
        public float WaterHeight;
        public TerrainHexagon.GamePieceType Type;
        public float Height;

        public TerrainHexagonSave() { }

        public TerrainHexagonSave(int X, int Y, float waterHeight, TerrainHexagon.GamePieceType type, float height)
        {
            x = X;
            y = Y;
            WaterHeight = waterHeight;
            Type = type;
            Height = height;
        }
    }
}
