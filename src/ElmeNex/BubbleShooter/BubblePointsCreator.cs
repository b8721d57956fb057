/*
 * Ties a pooled points popup to a bubble that will die. Points accumulate while the bubble lives,
 * and when it dies the popup appears at the bubble's position showing the total. When the popup
 * itself dies, it returns to the pool. used marks whether a popup is attached, and Reset takes a
 * new one from the pool only when none is.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    public class BubblePointsCreator
    {
        public IDie iDie;
        public int Points;
        public PointsMgr pointsMgr;
        public System.Action<BubblePointsCreator> OnTerminate;
        public bool used;

        GameObjectPool pool;
        /// <summary>
        /// The constructor takes a popup from the pool straight away.
        /// </summary>
        public BubblePointsCreator(IDie iDie, GameObjectPool pool)
        {
            this.pool = pool;
            this.iDie = iDie;
            InitFromPool();
        }

        /// <summary>
        /// The popup stays inactive until the bubble dies; Restore readies it for reuse.
        /// </summary>
        void InitFromPool()
        {
            GameObject g = pool.GetFromPool();
            g.transform.position = iDie.GetPosition();
            g.SetActive(false);
            pointsMgr = g.GetComponent<PointsMgr>();
            pointsMgr.Restore();

            iDie.OnDie += OnDieBubble;
            used = true;
        }

        public void OnDie(PointsMgr mgr)
        {
            mgr.OnDie -= OnDie;
        }

        /// <summary>
        /// Reattaches a popup after OnDieBubble or Destroy has released the previous one.
        /// </summary>
        public void Reset()
        {
            if (!used)
            {
                InitFromPool();
            }
        }

        /// <summary>
        /// Destroys only the PointsMgr component, not its GameObject.
        /// </summary>
        public void Destroy()
        {
            if (pointsMgr != null) pointsMgr.OnDie -= OnDiePoints;
            if (iDie != null) iDie.OnDie -= OnDieBubble;
            used = false;
            Points = 0;
            MonoBehaviour.Destroy(pointsMgr);
        }

        /// <summary>
        /// Points is written into every TypogenicText before it is zeroed, and OnTerminate runs
        /// last, when the creator is already free for Reset.
        /// </summary>
        public void OnDieBubble(IDie iDie)
        {
            iDie.OnDie -= OnDieBubble;
            if (pointsMgr == null) return;
            pointsMgr.transform.position = iDie.GetPosition();
            pointsMgr.gameObject.SetActive(true);
            TypogenicText[] tts = pointsMgr.GetComponentsInChildren<TypogenicText>();
            foreach (TypogenicText tt in tts) tt.Text = Points.ToString();
            pointsMgr.OnDie += OnDiePoints;
            used = false;
            Points = 0;
            if (OnTerminate != null) OnTerminate(this);
        }

        public void OnDiePoints(PointsMgr pointsMgr)
        {
            pointsMgr.OnDie -= OnDiePoints;
            pool.SetInPool(pointsMgr.gameObject);
        }
        public void AddPoints(int numPoints)
        {
            Points += numPoints;
        }
    }
}
