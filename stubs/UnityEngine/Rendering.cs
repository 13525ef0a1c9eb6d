// Stand-in for Unity's renderers, materials, meshes and lights: plain state (enabled, colour, texture offsets, vertices, line positions) and per-object material/mesh instances; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Component owner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // Like Unity: the first read makes this renderer's own copy of the shared material and keeps
        // using it; a material assigned from outside (or one copied along by Instantiate, which
        // belongs to the original) is copied again on the next read.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                {
                    Material m = sharedMaterial == null ? new Material { name = "Default-Material" } : new Material(sharedMaterial);
                    m.name = m.name + " (Instance)";
                    m.owner = this;
                    sharedMaterial = m;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        internal Component owner;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            verts = (Vector3[])source.verts.Clone();
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = (Vector3[])value.Clone(); }
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Like Renderer.material: the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.owner != this)
                {
                    Mesh m = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh);
                    m.name = m.name + " Instance";
                    m.owner = this;
                    sharedMesh = m;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Light : Behaviour
    {
    }
}
