/*
 * Holds the state of one falling piece: its shape, piece type, rotation, two pairs of base
 * coordinates, a distance with a start value of 25, and the hexagons that make it up.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
namespace Hexement
{
	public class FallingComponent
	{
		public ComponentShape FallingPieceShape= ComponentShape.Ring;
		public float FallingPieceDistance;
		public float FallingPieceDistanceStart = 25F;
		public int FallingPieceRotation=0;
		public int FallingPieceBaseX = 10;
		public int FallingPieceBaseY = 10;
		public float FallingPieceBaseX2 = 10;
		public float FallingPieceBaseY2 = 10;
		public TerrainHexagon[] FallingHexagons;
		public TerrainHexagon.GamePieceType FallingPieceType=TerrainHexagon.GamePieceType.Land;
		/// <summary>
		/// Set-only: pushes the flag onto each hexagon in FallingHexagons without storing it here,
		/// so that array must be assigned first or the loop throws.
		/// </summary>
		public bool VolcanoEruption
		{
			set
			{
				foreach (TerrainHexagon h in FallingHexagons)
				{
					h.VolcanoEruption = value;
				}
			}
		}
		public enum ComponentShape
		{
			Single,
			Line,
			Base,
			Cup,
			Ring

		}
	}
}
