/*
 * Holds the saved layout of one hex grid as serializable records: bubble entries keyed by cell
 * with an id, special holder cells and walls, plus placement and displacement settings. Load
 * copies these from a HexGridData into fresh lists. SetBubble, DelBubble, SetHolder and DelHolder
 * then edit the lists, while bubbles tracks the entry count. Only version 1 entries carry R and Q.
 */
using System.Collections.Generic;
using UnityEngine;
using ElmeNex.BubbleShooter;
using Settworks.Hexagons;

namespace ElmeNex.BubbleShooter
{
    [System.Serializable]
    public class HexData
    {
        public Vector2 pos;
        public int id;

        public int R;
        public int Q;

        /// <summary>
        /// 0 for entries built from a position. SetBubble(BSHexCoord) and SetHolder(BSHexCoord) set
        /// 1, the only version that HexGrid.LoadData and DelBubble accept.
        /// </summary>
        public int version = 0;

        public HexData(Vector2 p, int id)
        {
            pos = p;
            this.id = id;
        }

        public HexData()
        {
        }
    }

    [System.Serializable]
    public class HexHolderData
    {
        public Vector2 pos;

        public HexHolderType type;

        public int R;
        public int Q;

        public int version = 0;

        public HexHolderData(Vector2 p, HexHolderType type)
        {
            pos = p;
            this.type = type;
        }

        public HexHolderData()
        {
        }
    }

    [System.Serializable]
    public class BSShooterData
    {
        public Vector2 pos;
        public Vector3 rotation;
    }

    public class HexGridDataComponent : MonoBehaviour
    {
        public int prefabIdx;
        

        public Vector2 pos;
        public float rotation;

        public HexGridDisplacementMode displacementMode;
        public bool isOffsetFixedToMain;
        public Vector2Int OffsetFromMainPixel = new Vector2Int();

        /// <summary>
        /// Mirrors bubblePositions.Count. Every bubble edit refreshes it, and Update refreshes it
        /// again each frame.
        /// </summary>
        public int bubbles = 0;

        //Bubbles settings
        public List<WallData> walls = new List<WallData>();
        public List<int> availableBubbles = new List<int>();
        public List<HexData> bubblePositions = new List<HexData>();
        public List<HexHolderData> specialHoldersPositions = new List<HexHolderData>();
        
        /// <summary>
        /// New lists are built, so adding or removing entries here leaves the lists in the source
        /// data unchanged. The HexData and HexHolderData entries themselves are the same objects.
        /// </summary>
        public void Load(HexGridData data)
        {
            prefabIdx = data.prefabIdx;
            walls = new List<WallData>(data.walls);
            availableBubbles = new List<int>(data.availableBubbles);
            bubblePositions = new List<HexData>(data.bubblePositions);
            specialHoldersPositions = new List<HexHolderData>(data.specialHoldersPositions);

            displacementMode = data.displacementMode;
            isOffsetFixedToMain = data.isOffsetFixedToMain;
            OffsetFromMainPixel = data.OffsetFromMainPixel;
        }
        
        /// <summary>
        /// Entries from this overload have version 0 and no R or Q, which LoadData and DelBubble
        /// reject. The Vector3 is narrowed to a Vector2, dropping z.
        /// </summary>
        public void SetBubble(Vector3 pos, int id)
        {
            bubblePositions.Add(new HexData(pos, id));
            bubbles = bubblePositions.Count;
        }
        public void SetBubble(BSHexCoord pos, int id)
        {
            HexData h = new HexData();
            h.R = pos.r;
            h.Q = pos.q;
            h.id = id;
            h.version = 1;
            bubblePositions.Add(h);
            bubbles = bubblePositions.Count;
        }

        /// <summary>
        /// Scans from the end and removes only the first match it finds, so a cell with two entries
        /// needs two calls. Version 0 entries met along the way log an error and pause the editor,
        /// but the scan carries on.
        /// </summary>
        public void DelBubble(BSHexCoord hc)
        {
            for (int i = bubblePositions.Count - 1; i >= 0; --i)
            {
                if(bubblePositions[i].version == 0)
                {
                    Debug.LogError("Unsupported map version");
                    Debug.Break();
                }
                else if (bubblePositions[i].version == 1)
                {
                    if (bubblePositions[i].R == hc.r && bubblePositions[i].Q == hc.q)
                    {
                        bubblePositions.RemoveAt(i);

                        bubbles = bubblePositions.Count;
                        return;
                    }
                }
            }

            bubbles = bubblePositions.Count;
        }

        public void SetHolder(Vector3 pos, HexHolderType type)
        {
            specialHoldersPositions.Add(new HexHolderData(pos, type));
        }
        public void SetHolder(BSHexCoord hc, HexHolderType type)
        {
            HexHolderData hhd = new HexHolderData();
            hhd.version = 1;
            hhd.R = hc.r;
            hhd.Q = hc.q;
            hhd.type = type;
            specialHoldersPositions.Add(hhd);
        }

        /// <summary>
        /// Removes at most one holder: the last one whose pos matches by CompareVector2.
        /// </summary>
        public void DelHolder(Vector3 pos)
        {
            for (int i = specialHoldersPositions.Count - 1; i >= 0; --i)
            {
                if (BubbleShooterTools.CompareVector2(specialHoldersPositions[i].pos, pos, 2))
                {
                    specialHoldersPositions.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Matches on R and Q without checking the version, and removes at most one holder: the
        /// last match.
        /// </summary>
        public void DelHolder(BSHexCoord hc)
        {
            for (int i = specialHoldersPositions.Count - 1; i >= 0; --i)
            {
                if (specialHoldersPositions[i].R == hc.r &&
                    specialHoldersPositions[i].Q == hc.q)
                {
                    specialHoldersPositions.RemoveAt(i);
                    break;
                }
            }
        }

        void Update()
        {
            bubbles = bubblePositions.Count;
        }

        
    }
}
