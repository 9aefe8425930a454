/*
 * Serializable pair of a target hex in axial coordinates and a time step.
 */
using DorneBex.BaF.Hex;
using System;
using DorneBex.Utils;

namespace DorneBex.BaF.Game
{
    [Serializable]
    public struct PesticideData
    {
        public AxialCoords targetCoords;
        public float deltaTime;
    }
}
