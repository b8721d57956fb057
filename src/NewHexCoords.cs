/*
 * Records what occupies each hex cell of a grid whose coordinates are local to this transform.
 * Bubbles are stored in a list and in bubblesHash, keyed by their cell's hash. Fixed and dynamic
 * special pivots are each kept as a list plus a hash-to-type dictionary, and every add or destroy
 * updates both halves of a pair together. World positions are turned into local space with this
 * transform before BSHexCoord.AtPosition snaps them to a cell. IsEmpty, IsType and the neighbour
 * queries read only the dictionaries, checking the six neighbours of a cell by hash.
 */
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using Settworks.Hexagons;
using UnityEngine;

public class NewHexCoords : BubbleShooterMonoBehaviour
{
    public bool debugView = true;
    /// <summary>
    /// Mirrors specialPivotsDict. The list keeps full coordinates for GetSpecialPivots, while the
    /// dictionary gives per-cell type lookups.
    /// </summary>
    public List<BSHexCoord> specialPivots = new List<BSHexCoord>();
    public Dictionary<int, BSHexCoordType> specialPivotsDict = new Dictionary<int, BSHexCoordType>();
    public List<Bubble> bubbles = new List<Bubble>();
    public List<BSHexCoord> dynamicSpecialPivots = new List<BSHexCoord>();
    public Dictionary<int, BSHexCoordType> dynamicSpecialPivotsDict = new Dictionary<int, BSHexCoordType>();
    /// <summary>
    /// Only the first bubble registered at a cell's hash is stored here. A second bubble at the
    /// same cell joins the list but not this map.
    /// </summary>
    public Dictionary<int, Bubble> bubblesHash = new Dictionary<int, Bubble>();

    public BSHexCoord AddBubble(Bubble b)
    {
        // Converting into this transform's local space means moving, rotating or scaling the grid
        // object changes which cell a world point maps to.
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(b.transform.position);
        BSHexCoord hc = BSHexCoord.AtPosition(localPos);
        b.setHexCoord(hc);
        b.setHexCoordType(b.defaultHexCoordType);
        if (!bubbles.Contains(b))
        {
            bubbles.Add(b);
        }
        int hash = hc.GetHashCode();
        if (!bubblesHash.ContainsKey(hash))
        {
            bubblesHash[hash] = b;
        }
        // A bubble counts as an objective either by its own default type or by anything IsType
        // finds at its cell, looked up through the bubble's own grid reference.
        bool isObjective = b.defaultHexCoordType == BSHexCoordType.OBJECTIVE_PIVOT ||
            b.hexGrid.nhc.IsType(b.newHexCoord.q, b.newHexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT);
        if (isObjective)
        {
            main.HandleObjectivePivotOccupied();
        }
        return hc;
    }

    /// <summary>
    /// Unlike the world-position overload, this one keeps the coordinate's existing type and never
    /// reports objective occupation.
    /// </summary>
    public BSHexCoord AddBubble(Bubble b, BSHexCoord hc)
    {
        b.setHexCoord(hc);
        if (!bubbles.Contains(b))
        {
            bubbles.Add(b);
        }
        int hash = hc.GetHashCode();
        if (!bubblesHash.ContainsKey(hash))
        {
            bubblesHash[hash] = b;
        }
        return hc;
    }

    /// <summary>
    /// Checks the bubble at the cell, then fixed pivots, then dynamic pivots, returning true on the
    /// first source whose type matches. A cell can therefore satisfy several types at once.
    /// </summary>
    public bool IsType(int Q, int R, BSHexCoordType t)
    {
        int hash = BSHexCoord.GetHashCode(Q, R);
        if (bubblesHash.ContainsKey(hash))
        {
            if (bubblesHash[hash].newHexCoord.type == t)
            {
                return true;
            }
        }
        if (specialPivotsDict.ContainsKey(hash) && specialPivotsDict[hash] == t)
        {
            return true;
        }
        if (dynamicSpecialPivotsDict.ContainsKey(hash) && dynamicSpecialPivotsDict[hash] == t)
        {
            return true;
        }
        return false;
    }

    public BSHexCoord AddSpecialPivot(Vector3 wpos, BSHexCoordType type)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(wpos);
        BSHexCoord hc = BSHexCoord.AtPosition(localPos);
        // The type is stamped on the coordinate before storing, so the list entry and the
        // dictionary value agree.
        hc.type = type;
        return AddOverridePivot(hc);
    }

    public BSHexCoord AddSpecialPivot(BSHexCoord hc, BSHexCoordType type)
    {
        hc.type = type;
        return AddOverridePivot(hc);
    }

    public BSHexCoord AddDynamicSpecialPivot(BSHexCoord hc, BSHexCoordType type)
    {
        hc.type = type;
        return AddOverrideDynamicPivot(hc);
    }

    public BSHexCoord AddDynamicSpecialPivot(Vector3 wpos, BSHexCoordType type)
    {
        Vector2 localPos = transform.worldToLocalMatrix.MultiplyPoint(wpos);
        BSHexCoord hc = BSHexCoord.AtPosition(localPos);
        hc.type = type;
        return AddOverrideDynamicPivot(hc);
    }

    public Vector3 toWorldCoords(Vector3 localPos)
    {
        return transform.localToWorldMatrix.MultiplyPoint(localPos);
    }

    public Vector3 toLocalCoords(Vector3 wp)
    {
        return transform.worldToLocalMatrix.MultiplyPoint(wp);
    }

    public void DestroyBubble(Bubble b)
    {
        // Uses the bubble's current stored cell. Whatever bubble is mapped at that hash is
        // removed, without checking that it is b.
        int hash = b.newHexCoord.GetHashCode();
        if (bubblesHash.ContainsKey(hash))
        {
            bubblesHash.Remove(hash);
        }
        bubbles.Remove(b);
    }

    /// <summary>
    /// The list entry is found by CompareHexCoords, while the dictionary entry is removed by hash
    /// on its own. A cell present in only one of the two is still cleared from it.
    /// </summary>
    public void DestroySpecialPivot(BSHexCoord hc)
    {
        int index = -1;
        for (int i = 0; i < specialPivots.Count; i++)
        {
            if (BSHexCoord.CompareHexCoords(hc, specialPivots[i]))
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            specialPivots.RemoveAt(index);
        }
        int hash = hc.GetHashCode();
        if (specialPivotsDict.ContainsKey(hash))
        {
            specialPivotsDict.Remove(hash);
        }
    }

    public void DestroyDynamicSpecialPivot(BSHexCoord hc)
    {
        int index = -1;
        for (int i = 0; i < dynamicSpecialPivots.Count; i++)
        {
            if (BSHexCoord.CompareHexCoords(hc, dynamicSpecialPivots[i]))
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            dynamicSpecialPivots.RemoveAt(index);
        }
        int hash = hc.GetHashCode();
        if (dynamicSpecialPivotsDict.ContainsKey(hash))
        {
            dynamicSpecialPivotsDict.Remove(hash);
        }
    }

    /// <summary>
    /// Matches on q and r only, so re-adding a cell replaces its entry and type instead of
    /// duplicating it. For example, a pivot at (2,3) that is BLOCKED, re-added as OBJECTIVE_PIVOT,
    /// ends up as one entry of the new type in both the list and the dictionary.
    /// </summary>
    protected BSHexCoord AddOverridePivot(BSHexCoord hc)
    {
        for (int i = 0; i < specialPivots.Count; i++)
        {
            if (specialPivots[i].r == hc.r && specialPivots[i].q == hc.q)
            {
                specialPivots[i] = hc;
                specialPivotsDict[hc.GetHashCode()] = hc.type;
                return specialPivots[i];
            }
        }
        specialPivots.Add(hc);
        specialPivotsDict[hc.GetHashCode()] = hc.type;
        return hc;
    }

    protected BSHexCoord AddOverrideDynamicPivot(BSHexCoord hc)
    {
        for (int i = 0; i < dynamicSpecialPivots.Count; i++)
        {
            if (dynamicSpecialPivots[i].r == hc.r && dynamicSpecialPivots[i].q == hc.q)
            {
                dynamicSpecialPivots[i] = hc;
                dynamicSpecialPivotsDict[hc.GetHashCode()] = hc.type;
                return dynamicSpecialPivots[i];
            }
        }
        dynamicSpecialPivots.Add(hc);
        dynamicSpecialPivotsDict[hc.GetHashCode()] = hc.type;
        return hc;
    }

    /// <summary>
    /// Among the six neighbours of from, picks the empty one nearest to wPos in local space. A
    /// neighbour must be strictly closer than maxDistance to qualify. If none qualifies, it returns
    /// false and sets the result to from itself, so a maxDistance of 0 always fails.
    /// </summary>
    public bool GetClosestEmpty(BSHexCoord from, Vector3 wPos, float maxDistance, out BSHexCoord bsresult)
    {
        wPos = transform.worldToLocalMatrix.MultiplyPoint(wPos);
        int closest = -1;
        float closestDistance = maxDistance;
        for (int i = 0; i < 6; i++)
        {
            float distance = Vector2.Distance(from.Neighbor(i).Position(), wPos);
            BSHexCoord neighbor = from.Neighbor(i);
            if (distance < closestDistance && IsEmpty(neighbor.q, neighbor.r))
            {
                closestDistance = distance;
                closest = i;
            }
        }
        if (closest != -1)
        {
            bsresult = from.Neighbor(closest);
            return true;
        }
        bsresult = from;
        return false;
    }

    /// <summary>
    /// A cell is non-empty if a bubble is stored there or either pivot map marks it BLOCKED. Pivots
    /// of other types still count as empty.
    /// </summary>
    public bool IsEmpty(int Q, int R)
    {
        int hash = BSHexCoord.GetHashCode(Q, R);
        if (bubblesHash.ContainsKey(hash))
        {
            return false;
        }
        if (specialPivotsDict.ContainsKey(hash) && specialPivotsDict[hash] == BSHexCoordType.BLOCKED)
        {
            return false;
        }
        if (dynamicSpecialPivotsDict.ContainsKey(hash) && dynamicSpecialPivotsDict[hash] == BSHexCoordType.BLOCKED)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Appends to links without clearing it, so a reused list accumulates entries. When checkNormal
    /// is set, only bubbles in the NORMAL state are added.
    /// </summary>
    public void PopulateWithNeighbourgBubbles(List<Bubble> links, BSHexCoord origin, bool checkNormal = true)
    {
        for (int i = 0; i < 6; i++)
        {
            Bubble neighbor = GetBubbleFromHexCoord(origin.Neighbor(i));
            if (neighbor != null)
            {
                if (!checkNormal || neighbor.bubbleState == BubbleState.NORMAL)
                {
                    if (neighbor.GetHashCode() != origin.GetHashCode())
                    {
                        links.Add(neighbor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends the stored cells of neighbouring bubbles. With includeSelf, the cell of origin's own
    /// bubble is added last.
    /// </summary>
    public void PopulateWithNeighbourgBubblesHexCoords(List<BSHexCoord> links, BSHexCoord origin, bool includeSelf = false, bool checkNormal = true)
    {
        Bubble bubble = null;
        for (int i = 0; i < 6; i++)
        {
            bubble = GetBubbleFromHexCoord(origin.Neighbor(i));
            if (bubble != null)
            {
                if (!checkNormal || bubble.bubbleState == BubbleState.NORMAL)
                {
                    // Adds the bubble's stored coordinate, carrying that bubble's type, rather
                    // than the neighbour coordinate computed from origin.
                    links.Add(bubble.newHexCoord);
                }
            }
        }
        if (includeSelf)
        {
            bubble = GetBubbleFromHexCoord(origin);
            if (bubble != null)
            {
                if (!checkNormal || bubble.bubbleState == BubbleState.NORMAL)
                {
                    links.Add(bubble.newHexCoord);
                }
            }
        }
    }

    public Bubble GetBubbleFromHexCoord(BSHexCoord hc)
    {
        int hash = hc.GetHashCode();
        if (bubblesHash.ContainsKey(hash))
        {
            return bubblesHash[hash];
        }
        return null;
    }

    public BSHexCoord GetHexCoordFromWorldPoint(Vector3 wpos)
    {
        // InverseTransformPoint gives the same local point as worldToLocalMatrix.MultiplyPoint
        // used elsewhere, so both paths snap to the same cell.
        Vector2 localPos = transform.InverseTransformPoint(wpos);
        return BSHexCoord.AtPosition(localPos);
    }

    public Vector3 GetWorldPosition(BSHexCoord hc)
    {
        return transform.TransformPoint(hc.Position());
    }

    /// <summary>
    /// Returns a new list each call and covers fixed pivots only. Dynamic pivots are never
    /// included.
    /// </summary>
    public List<BSHexCoord> GetSpecialPivots(BSHexCoordType type)
    {
        List<BSHexCoord> result = new List<BSHexCoord>();
        int count = specialPivots.Count;
        for (int i = 0; i < count; i++)
        {
            BSHexCoord pivot = specialPivots[i];
            if (pivot.type == type)
            {
                result.Add(pivot);
            }
        }
        return result;
    }
}
