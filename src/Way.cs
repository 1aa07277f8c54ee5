/*
 * Uses a Spline as a world-space path and builds a flat ribbon mesh along it. Start and Target
 * move the first and last nodes between world and local space. The Get methods sample the path by
 * distance and return world-space values. GenerateMesh builds a strip of the set width with a
 * half-disc cap at each end and assigns the result to the MeshFilter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Way : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; the getters fetch it again if it is null, so they also work before Awake
    /// has run.
    /// </summary>
    private Spline spline;
    public float width = 0.2f;
    public Vector2 scaleNormal = new Vector2(1, 1);

    public Vector3 Start
    {
        get
        {
            var spline = GetComponent<Spline>();
            return transform.TransformPoint(spline.nodes[0].position);
        }
        set
        {
            var spline = GetComponent<Spline>();
            spline.nodes[0].SetPosition(transform.InverseTransformPoint(value));
        }
    }

    public Vector3 Target
    {
        get
        {
            var spline = GetComponent<Spline>();
            return transform.TransformPoint(spline.nodes[spline.nodes.Count - 1].position);
        }
        set
        {
            var spline = GetComponent<Spline>();
            spline.nodes[spline.nodes.Count - 1].SetPosition(transform.InverseTransformPoint(value));
        }
    }

    [ContextMenu("Reset spline")]
    public void ResetSpline()
    {
        var spline = GetComponent<Spline>();
        var startPos = spline.nodes[0].position;
        var targetPos = spline.nodes[spline.nodes.Count - 1].position;
        // Passes each end node's own position, moved by -1.5 on local z, to SetDirection.
        spline.nodes[0].SetDirection(startPos - new Vector3(0, 0, 1.5f));
        spline.nodes[spline.nodes.Count - 1].SetDirection(targetPos - new Vector3(0, 0, 1.5f));
        GenerateMesh();
    }

    [ContextMenu("Generate Mesh")]
    public void GenerateMesh()
    {
        var spline = GetComponent<Spline>();
        int numKeypoints = 128;
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();
        int vert = 0;
        Vector3 lastTangent = Vector3.zero;
        float lastPos = 0;
        // k steps by 2 from 0 to 126, giving 64 samples, and pos reaches exactly Length when k is
        // 126.
        for (int k = 0; k < numKeypoints; k += 2)
        {
            var pos = spline.Length * k / (numKeypoints - 2);
            Vector3 position = GetPosition(pos);
            Vector3 tangent = GetTangent(pos);
            Vector3 normal = GetNormal(pos);

            Vector3 offset = 0.5f * width * normal;
            // An interior sample is skipped when the dot product of its tangent with the last kept
            // tangent, reduced by 1% per unit of distance since that sample, is still above 0.995.
            // For example, a dot of 1.0 after 0.3 units gives 0.997 and is skipped, while after 1
            // unit it gives 0.99 and is kept.
            if (k < numKeypoints - 2 && k > 0 &&
                Vector3.Dot(tangent, lastTangent) * (1.0f - 0.01f * (pos - lastPos)) > 0.995)
            {
                continue;
            }

            vertices.Add(transform.InverseTransformPoint(position + offset));
            vertices.Add(transform.InverseTransformPoint(position - offset));
            // U grows with distance measured in widths, so the texture tiles along the ribbon; V
            // runs from 0 to 1 across it.
            uvs.Add(new Vector2(pos / width, 0.0f));
            uvs.Add(new Vector2(pos / width, 1.0f));
            // Every kept sample except the last opens a quad to the next pair of vertices as the
            // triangles (v, v+1, v+2) and (v+2, v+1, v+3).
            if (k < numKeypoints - 2)
            {
                triangles.Add(vert);
                triangles.Add(vert + 1);
                triangles.Add(vert + 2);
                triangles.Add(vert + 2);
                triangles.Add(vert + 1);
                triangles.Add(vert + 3);
            }

            vert += 2;

            lastTangent = tangent;
            lastPos = pos;
        }

        var start = GetPosition(0);
        // Dividing out scaleNormal lets the rotation work on the unscaled perpendicular. The scale
        // is applied again afterwards, so the rim at 0 and 180 degrees meets the ribbon's edges.
        var dir = (Vector3) ((Vector2) (GetNormal(0)) / scaleNormal);
        var index = vertices.Count;
        var num = 10;
        // Eleven rim points sweep from 0 to 180 degrees. From the third point on, each one fans a
        // triangle back to the first point, giving nine triangles and no centre vertex.
        for (int k = 0; k <= num; k++)
        {
            var angle = k / (float) num * 180f;
            var offset = 0.5f * width * (Quaternion.Euler(0, 0, angle) * dir);
            offset = (Vector3) ((Vector2) offset * scaleNormal);
            vertices.Add(transform.InverseTransformPoint(start + offset));
            // At 0 degrees this gives (0, 0) and at 180 degrees it gives (0, 1), matching the
            // ribbon's edge UVs at pos 0.
            var uv = 0.5f * (Vector2) (Quaternion.Euler(0, 0, angle) * (Vector3) new Vector2(0, -1)) +
                     new Vector2(0, 0.5f);
            uvs.Add(uv);
            if (k >= 2)
            {
                triangles.Add(index + k - 1);
                triangles.Add(index + k);
                triangles.Add(index);
            }
        }

        start = GetPosition(spline.Length);
        dir = (Vector3) ((Vector2) GetNormal(spline.Length) / scaleNormal);
        index = vertices.Count;
        for (int k = 0; k <= num; k++)
        {
            // Uses the opposite half circle from the start cap, with its UV centre moved to Length
            // / width to meet the ribbon's last U.
            var angle = k / (float) num * 180f + 180f;
            var offset = 0.5f * width * (Quaternion.Euler(0, 0, angle) * dir);
            offset = (Vector3) ((Vector2) offset * scaleNormal);
            vertices.Add(transform.InverseTransformPoint(start + offset));
            var uv = 0.5f * (Vector2) (Quaternion.Euler(0, 0, angle) * (Vector3) new Vector2(0, -1)) +
                     new Vector2(spline.Length / width, 0.5f);
            uvs.Add(uv);
            if (k >= 2)
            {
                triangles.Add(index + k - 1);
                triangles.Add(index + k);
                triangles.Add(index);
            }
        }

        Mesh mesh = new Mesh();
        MeshFilter filter = GetComponent<MeshFilter>();
        filter.mesh = mesh;
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();
    }

    private void Awake()
    {
        spline = GetComponent<Spline>();
    }

    public float GetLength()
    {
        if (spline == null)
        {
            spline = GetComponent<Spline>();
        }

        return spline.Length;
    }

    public Vector3 GetPosition(float pos)
    {
        if (spline == null)
        {
            spline = GetComponent<Spline>();
        }

        return transform.TransformPoint(spline.GetLocationAlongSplineAtDistance(pos));
    }

    public Vector3 GetTangent(float pos)
    {
        if (spline == null)
        {
            spline = GetComponent<Spline>();
        }

        var tangent = spline.GetTangentAlongSplineAtDistance(pos);
        return transform.TransformDirection(tangent);
    }

    /// <summary>
    /// Rotates the tangent 90 degrees in the XY plane, dropping z, then scales each axis; nothing
    /// here normalises the result.
    /// </summary>
    public Vector3 GetNormal(float pos)
    {
        var tangent = GetTangent(pos);
        var normal = new Vector3(-tangent.y, tangent.x, 0);
        normal.x *= scaleNormal.x;
        normal.y *= scaleNormal.y;
        return normal;
    }
}
