/*
 * Dents this object's mesh when it is hit hard enough. SaveStartPos takes a snapshot of the
 * current vertices and enables denting. GoToStartPos restores the vertices captured in Awake and
 * disables denting. On each qualifying hit, vertices near every contact point are pushed along the
 * relative velocity. The push fades with distance and is capped by maxDeform, measured from the
 * snapshot.
 */
using UnityEngine;

public class deform : MonoBehaviour
{
    public float minForce = 2;
    public float mass = 1;
    public float deformRadius = 0.2f;
    public float maxDeform = 0.5f;
    public float multiplier = 1;

    private MeshFilter filter;
    private Mesh mesh_deformed;
    private Vector3[] start_verts;
    private Matrix4x4 tf;
    private Vector3 point;
    private Vector3 vec;
    private Vector3[] permaVerts;
    private bool can;

    void Awake()
    {
        filter = GetComponent<MeshFilter>();
        // MeshFilter.mesh gives this object its own mesh instance. These are the vertices from
        // that instance at Awake, before any dent.
        start_verts = filter.mesh.vertices;
    }

    void Update()
    {
        
    }

    void SaveStartPos()
    {
        // mesh_deformed must be set here before any collision or reset uses it, and the can flag
        // enforces that for collisions.
        mesh_deformed = filter.mesh;
        filter.mesh = mesh_deformed;
        permaVerts = mesh_deformed.vertices;
        can = true;
    }

    void GoToStartPos()
    {
        filter.mesh.vertices = start_verts;
        mesh_deformed.RecalculateNormals();
        mesh_deformed.RecalculateBounds();
        can = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (can)
        {
            if (collision.relativeVelocity.magnitude >= minForce)
            {
                Vector3[] verts = mesh_deformed.vertices;
                // Contact points and velocity are converted into local space because mesh vertices
                // are stored in local coordinates.
                tf = transform.worldToLocalMatrix;
                for (int i = 0; i < verts.Length; i++)
                {
                    foreach (ContactPoint contact in collision.contacts)
                    {
                        point = tf.MultiplyPoint(contact.point);
                        vec = tf.MultiplyVector(collision.relativeVelocity * mass);
                        if ((point - verts[i]).magnitude < deformRadius)
                        {
                            // The push falls off linearly with distance. With deformRadius 0.2, a
                            // vertex 0.05 from the contact moves by 0.75 of vec times multiplier,
                            // and a vertex right at the contact moves by the full amount.
                            verts[i] += vec * (deformRadius - (point - verts[i]).magnitude) / deformRadius * multiplier;
                            if (maxDeform > 0)
                            {
                                // The cap is measured from permaVerts, so dents from repeated hits
                                // never add up past maxDeform. For example, a vertex pushed 0.8
                                // away with maxDeform 0.5 is pulled back to 0.5 in the same
                                // direction. A maxDeform of 0 or less turns the cap off.
                                if ((verts[i] - permaVerts[i]).magnitude > maxDeform)
                                {
                                    verts[i] = permaVerts[i] + ((verts[i] - permaVerts[i]).normalized) * maxDeform;
                                }
                            }
                        }
                    }
                }

                mesh_deformed.vertices = verts;
                mesh_deformed.RecalculateNormals();
                mesh_deformed.RecalculateBounds();
            }
        }
    }
}
