using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using Settworks.Hexagons;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// StructureProvider is a class that provides mostly bubble-related functionalities.
    /// 
    /// 1.0  Handles the Bubble pLists
    /// 2.0  Handles HexGrid instantiations
    ///
    /// </summary>
    [DisallowMultipleComponent]
    public class StructureProvider : BubbleShooterMonoBehaviour
    {
        /// <summary>
        /// Used for storing Bubbles in temporal lists and then releasing them.
        /// </summary>
        public GenericListPool<Bubble> bubbleListPool = new GenericListPool<Bubble>();
        /// <summary>
        /// Used for storing HexCoord in temporal lists and then releasing them.
        /// </summary>
        public GenericListPool<BSHexCoord> hexCoordListPool = new GenericListPool<BSHexCoord>();
        /// <summary>
        /// Bubble Pool by Bubble Id.
        /// </summary>
        protected Dictionary<int, List<Bubble>> PoolByBubbleId = new Dictionary<int, List<Bubble>>();

        /// <summary>
        /// Fixed buffer of 128 colliders for non-allocating physics queries.
        /// </summary>
        protected Collider2D[] all = new Collider2D[128];
        
        protected override void InitialVariablesAssignment()
        {
            base.InitialVariablesAssignment();
        }

        protected override void Start()
        {
            base.Start();
            CreatePools();
        }

        /// <summary>
        /// Prewarms the pool with bubblePoolAmmoutById instances of each GOOD bubble type, e.g. 3
        /// types at 10 each gives 30 inactive bubbles; other types are created on demand.
        /// </summary>
        protected void CreatePools()
        {
            int i = 0;

            // Bubble data must be cached before GetBubbleDataById is called below.
            this.main.CacheBubblesData();

            for (i = 0; i < bShooterData.data.Count; i++)
            {
                int bubbleId = this.bShooterData.data[i].id;
                BubbleData bData = main.GetBubbleDataById(bubbleId);

                // Good bubbles get pooled
                if (bData.bubbleType == BubbleType.BASE)
                {
                    List<Bubble> created = new List<Bubble>();
                    for (int k = 0; k < bShooterData.bubblePoolAmmoutById; k++)
                    {
                        // Nothing is put back until all are taken, so every call here
                        // instantiates a new bubble.
                        created.Add(this.GetBubbleFromPool(bData.bubblePrefab, bData));
                    }
                    // and then back in, ready for action
                    foreach (Bubble bubble in created)
                    {
                        this.PutBubbleOnPool(bubble);
                    }
                }


            }

        }

        protected HexGrid CreateHexGridGameObject(Transform nparent, int prefabIdx)
        {
            HexGrid hg = GameObject.Instantiate(bShooterData.GetHexGridPrefabByIndex(prefabIdx));
            hg.transform.SetParent(nparent);
            return hg;
        }

        /// <summary>
        /// Create new hexGrid instance
        /// </summary>
        /// <param name="nparent">Parent transform</param>
        /// <param name="hgd">HexGrid data</param>
        /// <returns></returns>
        public HexGrid CreateHexGrid(Transform nparent, HexGridData hgd)
        {
            HexGrid hgInstance = CreateHexGridGameObject(nparent, hgd.prefabIdx);
            hgInstance.transform.position = hgd.pos;
            // Setting targetPosition with position keeps the grid from moving away from its spawn
            // point at start.
            hgInstance.targetPosition = hgd.pos;
            hgInstance.hexGridDisplacementControl.displacementRect = this.main.displacementLimits;
            
            hgInstance.hexGridData = hgd;
            hgInstance.data.pos = hgd.pos;
            hgInstance.data.rotation = hgd.rotation;
            hgInstance.transform.localEulerAngles = new Vector3(0, 0, hgd.rotation);

            // Load runs after pos and rotation are assigned on data.
            hgInstance.data.Load(hgd);
            return hgInstance;
        }

        /// <summary>
        /// Returns a pooled bubble for bd.id when one exists (reactivated and Respawned), otherwise
        /// instantiates bubblePrefab and calls Spawn.
        /// </summary>
        public Bubble GetBubbleFromPool(Bubble bubblePrefab, BubbleData bd)
        {

            if (!PoolByBubbleId.ContainsKey(bd.id)) 
            {
                PoolByBubbleId[bd.id] = new List<Bubble>();
            }

            
            if (PoolByBubbleId[bd.id].Count > 0) 
            {
                
                // Removing index 0 shifts the whole list; pulling from the end would avoid that
                // for large pools.
                Bubble g = PoolByBubbleId[bd.id][0];
                PoolByBubbleId[bd.id].Remove(g);
                g.gameObject.SetActive(true);
                g.Respawn();

                return g;

            }
            
            Bubble b = GameObject.Instantiate(bubblePrefab);
            b.bData = bd;
            b.transform.localRotation = Quaternion.identity;
            b.Spawn();
            return b;

        }

        
        /// <summary>
        /// Pools by bubbleIdReal, while GetBubbleFromPool looks up by bData.id; both must agree for
        /// a returned bubble to be reused.
        /// </summary>
        public void PutBubbleOnPool(Bubble bubble)
        {
            int bubbleid = bubble.bubbleIdReal;

            if (!PoolByBubbleId.ContainsKey(bubbleid)) 
            {
                PoolByBubbleId[bubbleid] = new List<Bubble>();
            }

            // Die runs before deactivation so it still acts on an active object.
            bubble.Die();
            PoolByBubbleId[bubbleid].Add(bubble);
            bubble.gameObject.SetActive(false);
            // Reparent under the provider so pooled bubbles outlive the grid they were attached
            // to.
            bubble.transform.SetParent(this.transform);
        }


    }

}
