// Stand-in for Vectrosity (VectorLine, LineType, Joins), written from this project's callers.
// A line keeps its points, look and active flag; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { Weld }

    public class VectorLine
    {
        public List<Vector3> points3;
        public Material material;
        public float textureScale;
        public bool continuousTexture;
        public Color color = Color.white;
        public bool active = true;
        public int layer;

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            points3 = points;
        }

        /// <summary>The camera that 3D lines are drawn for (there is no renderer here).</summary>
        public static void SetCamera3D(Camera camera)
        {
        }

        /// <summary>Draws the line in 3D for the 3D camera (there is no renderer here).</summary>
        public void Draw3D()
        {
        }

        /// <summary>Destroys the line and clears the reference.</summary>
        public static void Destroy(ref VectorLine line)
        {
            if (line != null)
            {
                line.active = false;
                line.points3 = null;
            }
            line = null;
        }
    }
}
