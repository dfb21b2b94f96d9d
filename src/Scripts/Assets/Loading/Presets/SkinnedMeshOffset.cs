/*
 * Component that, on Awake, swaps its skinned mesh for a copy whose vertices are all shifted by
 * -10 along z in mesh space. Copies are cached in a static dictionary by meshId, so objects
 * sharing an id share one mesh, built from whichever renderer woke first; a meshId of 0 disables
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshOffset : MonoBehaviour
{
    static Dictionary<uint, Mesh> meshDictionary = new Dictionary<uint, Mesh>();

    [SerializeField]
    uint meshId;

    void Awake()
    {
        if ( meshId == 0 )
            return;

        var skinnedMesh = GetComponent<SkinnedMeshRenderer>();
        if ( !skinnedMesh )
            return;

        Mesh mesh;
        if (!meshDictionary.TryGetValue(meshId, out mesh))
        {
            mesh = Object.Instantiate(skinnedMesh.sharedMesh);
            var verts = new List<Vector3>(mesh.vertices);
            for (int i = 0; i < verts.Count; i++)
            {
                var position = verts[i];
                position.z -= 10.0f;
                verts[i] = position;
            }
            mesh.SetVertices(verts);
            meshDictionary.Add(meshId, mesh);
        }

        skinnedMesh.sharedMesh = mesh;
        skinnedMesh.updateWhenOffscreen = true;
    }
}
