using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One occupied objective pivot that pays points when it is emptied: it tells whether its cell
    /// is empty yet and shows the "+points" popup there, giving the popup back to the pool when its
    /// animation ends.
    /// </summary>
    public class PivotPointsCreator
    {
        protected BSHexCoord hexCoord;
        protected NewHexCoords nhc;
        protected GameObjectPool pool;

        public PivotPointsCreator(BSHexCoord hexCoord, NewHexCoords nhc)
        {
            this.hexCoord = hexCoord;
            this.nhc = nhc;
        }

        public bool IsEmpty()
        {
            return nhc.IsEmpty(hexCoord.q, hexCoord.r);
        }

        public void Execute(GameObjectPool pool, int points)
        {
            this.pool = pool;
            GameObject g = pool.GetFromPool();
            g.transform.position = nhc.GetWorldPosition(hexCoord);
            foreach (TypogenicText tt in g.GetComponentsInChildren<TypogenicText>())
            {
                tt.Text = points.ToString();
            }
            g.GetComponent<PointsMgr>().OnDie += OnDiePoints;
        }

        protected void OnDiePoints(PointsMgr pointsMgr)
        {
            pointsMgr.OnDie -= OnDiePoints;
            pool.SetInPool(pointsMgr.gameObject);
        }
    }
}
