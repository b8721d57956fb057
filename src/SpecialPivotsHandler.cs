/*
 * Tracks the board's objective pivot cells and shows a marker on each one that holds no bubble. At
 * Start it reads the pivots from the NewHexCoords component and creates one hidden marker per
 * pivot if a prefab is set. It then checks which pivots are already free, without playing effects.
 * After each resolved shooting turn it checks again, spawning an effect on each newly freed pivot
 * and toggling markers only when the free set changed. When the game finishes, every pivot counts
 * as free and all markers show.
 */
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using Settworks.Hexagons;
using System.Collections.Generic;
using UnityEngine;

public class SpecialPivotsHandler : BubbleShooterMonoBehaviour
{
    public GameObject objectivePivotPrefab;

    /// <summary>
    /// Markers keyed by pivot; stays null when no objective prefab is set, which
    /// UpdateObjectivePivots and PrepareForDestroyCurrentGame check for.
    /// </summary>
    protected Dictionary<BSHexCoord, GameObject> pivotGOs;
    protected List<BSHexCoord> objectivePivots;
    /// <summary>
    /// Pivots found empty by the last check; each new check is compared with it to find changes.
    /// </summary>
    protected List<BSHexCoord> freeObjectivePivots;
    protected NewHexCoords hexCoords;

    public GameObject OnPivotFreePrefab;
    /// <summary>
    /// Set by the game-finished handler; the next turn check then moves the state to FINISH and
    /// clears the flag.
    /// </summary>
    private bool finished;
    private STATE state;

    public enum STATE
    {
        START,
        IN_GAME,
        FINISH
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        
        main.OnFocusDatasDepleted.AddListener(HandleOnShootTurnSolved);
        main.OnBubbleGameFinished.AddListener(HandleOnBubbleGameFinished);
        hexCoords = GetComponent<NewHexCoords>();
        objectivePivots = hexCoords.GetSpecialPivots(BSHexCoordType.OBJECTIVE_PIVOT);
        freeObjectivePivots = new List<BSHexCoord>();

        if (objectivePivotPrefab != null)
        {
            CreateObjectivePivots();
        }

        state = STATE.START;
        // The START state shows markers on pivots that are empty from the beginning but spawns no
        // free effects for them.
        CheckForFreeObjectivePivots(STATE.START);

        state = STATE.IN_GAME;
        
    }

    private void HandleOnBubbleGameFinished()
    {
        finished = true;
        // Points the free list at the full pivot list, so every marker is switched on.
        freeObjectivePivots = objectivePivots;
        UpdateObjectivePivots(STATE.FINISH);
    }

    void CreateObjectivePivots()
    {
        pivotGOs = new Dictionary<BSHexCoord, GameObject>();

        foreach (BSHexCoord coord in objectivePivots)
        {
            GameObject objPivot = InstantiatePivot();

            objPivot.transform.position = hexCoords.GetWorldPosition(coord);
            objPivot.SetActive(false);
            pivotGOs.Add(coord, objPivot);
        }
    }

    protected GameObject InstantiatePivot()
    {
        GameObject pivotGO = Instantiate(objectivePivotPrefab);
        pivotGO.transform.parent = this.transform;
        return pivotGO;
    }

    private void HandleOnShootTurnSolved(bool shoots)
    {
        // Uses the state from before this call, so FINISH only applies to later checks.
        CheckForFreeObjectivePivots(state);
        if (finished)
        {
            state = STATE.FINISH;
            finished = false;
        }
    }

    protected override void OnDestroy()
    {
        if (main != null)
        {
            main.OnFocusDatasDepleted.RemoveListener(HandleOnShootTurnSolved);
            main.OnBubbleGameFinished.RemoveListener(HandleOnBubbleGameFinished);
        }
        base.OnDestroy();
    }

    void ClearPivots()
    {
        foreach(var coord in objectivePivots)
        {
            Destroy(pivotGOs[coord]);
        }
        pivotGOs.Clear();
    }

    public void PrepareForDestroyCurrentGame()
    {
        if(pivotGOs != null)
        {
            ClearPivots();
        }
    }

    /// <summary>
    /// Example with pivots A, B and C, where A was free last time. Now A holds a bubble and B is
    /// empty, so the new free set is {B}. An effect spawns at B unless the state is START, both
    /// cells mark a change, and the markers become B on, A and C off.
    /// </summary>
    public void CheckForFreeObjectivePivots(STATE currentState)
    {
        List<BSHexCoord> currentFreePivots = new List<BSHexCoord>();
        bool hasChanged = false;
        foreach(var objectivePivot in objectivePivots)
        {
            if (hexCoords.GetBubbleFromHexCoord(objectivePivot) == null)
            {
                currentFreePivots.Add(objectivePivot);

                if (!freeObjectivePivots.Contains(objectivePivot))
                {
                    hasChanged = true;
                    if (currentState != STATE.START)
                    {
                        // The spawned effect is placed in the world but not parented or removed by
                        // this class.
                        GameObject freeEffect = Instantiate(OnPivotFreePrefab);
                        freeEffect.transform.position = hexCoords.GetWorldPosition(objectivePivot);
                    }
                }
            }
            else if (freeObjectivePivots.Contains(objectivePivot))
            {
                hasChanged = true;
            }
        }
        freeObjectivePivots = currentFreePivots;
        if (hasChanged)
        {
            UpdateObjectivePivots(currentState);
        }

    }

    protected void UpdateObjectivePivots(STATE currentState)
    {
        // Without an objective pivot prefab there are no markers to show or hide.
        if (pivotGOs == null)
        {
            return;
        }
        foreach (var objectivePivot in objectivePivots)
        {
            if (freeObjectivePivots.Contains(objectivePivot))
            {
                if (pivotGOs.ContainsKey(objectivePivot))
                {
                    pivotGOs[objectivePivot].SetActive(true);
                }
            }
            else
            {
                if (pivotGOs.ContainsKey(objectivePivot))
                {
                    pivotGOs[objectivePivot].SetActive(false);
                }
            }
        }
    }

    void HandleOnArrivedToPosition(ParabolToPosition obj)
    {
    }
}
