using System;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;

/// <summary>
/// Axial cell (q, r) of a hex grid, in the local space of the grid's NewHexCoords. Cells are one
/// bubble of diameter 1 apart and rows run along x: q steps 1 to the right, r steps one row up
/// (sqrt(3)/2) and half a cell to the right. Equality and hashes use q and r only; type is carried
/// along but does not take part.
/// </summary>
[Serializable]
public struct BSHexCoord : IEquatable<BSHexCoord>
{
    static readonly float RowHeight = Mathf.Sqrt(3f) / 2f;
    // Neighbour offsets counter-clockwise, starting with the cell on the right.
    static readonly int[] NeighborQ = { 1, 0, -1, -1, 0, 1 };
    static readonly int[] NeighborR = { 0, 1, 1, 0, -1, -1 };

    public int q;
    public int r;
    public BSHexCoordType type;

    public BSHexCoord(int q, int r)
    {
        this.q = q;
        this.r = r;
        type = BSHexCoordType.NORMAL;
    }

    /// <summary>
    /// Centre of the cell. For example (0, 0) is at the origin, (1, 0) at (1, 0) and (0, 1) at
    /// (0.5, 0.866).
    /// </summary>
    public Vector2 Position()
    {
        return new Vector2(q + r * 0.5f, r * RowHeight);
    }

    /// <summary>
    /// Cell whose centre is nearest to p, the inverse of Position: the fractional cell is rounded
    /// in cube coordinates (q + r + s = 0), fixing the component that rounded furthest.
    /// </summary>
    public static BSHexCoord AtPosition(Vector2 p)
    {
        float fr = p.y / RowHeight;
        float fq = p.x - fr * 0.5f;
        float fs = -fq - fr;
        int iq = Mathf.RoundToInt(fq);
        int ir = Mathf.RoundToInt(fr);
        int isv = Mathf.RoundToInt(fs);
        float dq = Mathf.Abs(iq - fq);
        float dr = Mathf.Abs(ir - fr);
        float ds = Mathf.Abs(isv - fs);
        if (dq > dr && dq > ds)
        {
            iq = -ir - isv;
        }
        else if (dr > ds)
        {
            ir = -iq - isv;
        }
        return new BSHexCoord(iq, ir);
    }

    /// <summary>
    /// One of the six adjacent cells, i from 0 to 5.
    /// </summary>
    public BSHexCoord Neighbor(int i)
    {
        return new BSHexCoord(q + NeighborQ[i], r + NeighborR[i]);
    }

    public IEnumerable<BSHexCoord> Neighbors()
    {
        for (int i = 0; i < 6; i++)
        {
            yield return Neighbor(i);
        }
    }

    /// <summary>
    /// Cell key used by the grid dictionaries: distinct for every q and r within +-32767.
    /// </summary>
    public static int GetHashCode(int q, int r)
    {
        return (q << 16) | (r & 0xFFFF);
    }

    public override int GetHashCode()
    {
        return GetHashCode(q, r);
    }

    public bool Equals(BSHexCoord other)
    {
        return q == other.q && r == other.r;
    }

    public override bool Equals(object obj)
    {
        return obj is BSHexCoord && Equals((BSHexCoord)obj);
    }

    public static bool CompareHexCoords(BSHexCoord a, BSHexCoord b)
    {
        return a.Equals(b);
    }

    public static bool CheckIfExistInList(List<BSHexCoord> list, BSHexCoord hc)
    {
        return list.Contains(hc);
    }
}
