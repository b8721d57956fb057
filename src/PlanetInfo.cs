/*
 * Holds inspector data: a start angle and, for each neighbouring planet, a prefab plus two
 * strings.
 */
using UnityEngine;

[System.Serializable]
public class PlanetData
{
    public GameObject Prefab;
    public string WorldButtonMax;
    public string WorldButtonMin;
}

public class PlanetInfo : MonoBehaviour
{
    public float InitAngle;
    public PlanetData NextPlanet;
    public PlanetData PrevPlanet;
}
