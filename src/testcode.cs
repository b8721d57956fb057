using UnityEngine;

/// <summary>
/// Turns the deck mesh UVs around the UV origin by -90 degrees per second.
/// </summary>
public class testcode : MonoBehaviour
{
    public MeshFilter DeckMeshFilder;
    private Mesh DeckMesh;

    // Use this for initialization
    void Start()
    {
        // The shared mesh is edited, so every object using it and the asset itself change.
        DeckMesh = DeckMeshFilder.sharedMesh;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2[] uvs = DeckMesh.uv;
        for (int i = 0; i < uvs.Length; i++)
        {
            Quaternion q = Quaternion.Euler(0f, 0f, -90f * Time.deltaTime);
            uvs[i] = q*uvs[i];
        }
        DeckMesh.uv = uvs;
    }
}
