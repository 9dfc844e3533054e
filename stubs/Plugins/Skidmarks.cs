// Stands in for the Skidmarks script of Unity's old car sample: keeps the tyre marks it is given (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    /// <summary>One mark: where, facing, how dark, and the mark it continues (-1 starts a strip).</summary>
    public struct Mark
    {
        public Vector3 Position, Normal;
        public float Intensity;
        public int Previous;
    }

    public readonly List<Mark> Marks = new List<Mark>();

    /// <summary>Returns the new mark's index; pass it back as lastIndex to continue the strip.</summary>
    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
    {
        Marks.Add(new Mark { Position = pos, Normal = normal, Intensity = intensity, Previous = lastIndex });
        return Marks.Count - 1;
    }
}
