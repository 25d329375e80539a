// Plain stand-in for the Skidmarks strip builder, written for this project: a bounded ring of linked marks, no mesh.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    // Non-Unity: one mark; LastIndex links it to the previous mark of its strip (-1 starts a strip).
    public struct Mark
    {
        public Vector3 Pos;
        public Vector3 Normal;
        public Vector3 Dir;
        public float Intensity;
        public float Width;
        public int LastIndex;
    }

    public const int MaxMarks = 1024;

    // Non-Unity: the ring of marks and how many were ever added.
    readonly Mark[] marks = new Mark[MaxMarks];
    public Mark[] Marks => marks;
    [field: System.NonSerialized]
    public int Count { get; private set; }

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex, Vector3 dir)
    {
        int index = Count % MaxMarks;
        marks[index] = new Mark { Pos = pos, Normal = normal, Dir = dir, Intensity = Mathf.Clamp01(intensity), Width = width, LastIndex = lastIndex };
        Count++;
        return index;
    }
}
