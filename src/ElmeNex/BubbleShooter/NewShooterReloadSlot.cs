using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One place in a shooter's chain of loaded bullets. The shooter holds the first slot, whose
    /// bullet is the one fired; each slot points to the next, and Activate decides how many of them
    /// are in use. Bullets are made from the ids the shooter's NewBulletsProvider hands out, move
    /// one slot forward on each reload and can be rotated through the loaded slots.
    /// </summary>
    public class NewShooterReloadSlot : BubbleShooterMonoBehaviour
    {
        public BubbleBullet currentBullet;
        public NewShooterReloadSlot nextReloadSlot;
        /// <summary>
        /// Set by Activate, so a slot can take its bullet from the one before it.
        /// </summary>
        protected NewShooterReloadSlot previousReloadSlot;
        protected bool activated;
        protected NewShooter shooter;

        protected override void Awake()
        {
            base.Awake();
            shooter = GetComponentInParent<NewShooter>();
        }

        protected bool nextActive
        {
            get { return nextReloadSlot != null && nextReloadSlot.activated; }
        }

        protected bool nextLoaded
        {
            get { return nextActive && nextReloadSlot.currentBullet != null; }
        }

        /// <summary>
        /// Puts the first `slots` slots of the chain in use and the rest out of use.
        /// </summary>
        public void Activate(int slots)
        {
            activated = slots > 0;
            if (nextReloadSlot != null)
            {
                nextReloadSlot.previousReloadSlot = this;
                nextReloadSlot.Activate(slots - 1);
            }
        }

        /// <summary>
        /// Loads every empty slot in use, this one first (the first slot is always loaded).
        /// </summary>
        public void Populate()
        {
            if (currentBullet == null)
            {
                currentBullet = CreateBullet();
            }
            if (nextActive)
            {
                nextReloadSlot.Populate();
            }
        }

        /// <summary>
        /// After a shot: every bullet moves one slot forward and the last slot in use gets a new
        /// one, if the provider still has any.
        /// </summary>
        public void Pull()
        {
            currentBullet = null;
            if (nextActive)
            {
                currentBullet = nextReloadSlot.currentBullet;
                nextReloadSlot.Pull();
            }
            if (currentBullet == null)
            {
                currentBullet = CreateBullet();
            }
            else
            {
                ConfigBullet(currentBullet);
            }
        }

        /// <summary>
        /// A colour bullet whose colour has left the board can never match, so it is swapped for a
        /// new one.
        /// </summary>
        public void CheckBulletsForImpossibles()
        {
            if (currentBullet != null && currentBullet.bData.bubbleType == BubbleType.BASE && !main.ExistBubbleDataInLevel(currentBullet.bData))
            {
                Destroy(currentBullet.gameObject);
                currentBullet = CreateBullet();
            }
            if (nextActive)
            {
                nextReloadSlot.CheckBulletsForImpossibles();
            }
        }

        /// <summary>
        /// Drops the loaded bullet for the provider's next id (callers queue that id first).
        /// </summary>
        public void ReplaceCurrentBullet()
        {
            if (currentBullet != null)
            {
                Destroy(currentBullet.gameObject);
            }
            currentBullet = CreateBullet();
        }

        public NewShooterReloadSlot GetLastLoadedReloadSlot()
        {
            return nextLoaded ? nextReloadSlot.GetLastLoadedReloadSlot() : this;
        }

        /// <summary>
        /// Called on the last loaded slot: each slot takes the bullet of the slot before it, back to
        /// the first slot, which keeps its own (the caller gives it the last slot's bullet).
        /// </summary>
        public void RotateBulletsRight()
        {
            if (previousReloadSlot == null)
            {
                return;
            }
            currentBullet = previousReloadSlot.currentBullet;
            ConfigBullet(currentBullet);
            previousReloadSlot.RotateBulletsRight();
        }

        /// <summary>
        /// Called on the first slot: each loaded slot takes the bullet of the next loaded one; the
        /// last keeps its own (the caller gives it the first slot's bullet).
        /// </summary>
        public void RotateBulletsLeft()
        {
            if (!nextLoaded)
            {
                return;
            }
            currentBullet = nextReloadSlot.currentBullet;
            ConfigBullet(currentBullet);
            nextReloadSlot.RotateBulletsLeft();
        }

        /// <summary>
        /// Places a bullet in this slot, keeping its local scale so a slot can show it smaller.
        /// </summary>
        public void ConfigBullet(BubbleBullet b)
        {
            b.nshooter = shooter;
            b.transform.SetParent(transform, false);
            b.setPosition(transform.position);
        }

        public int populatedSlots()
        {
            return (currentBullet != null ? 1 : 0) + (nextActive ? nextReloadSlot.populatedSlots() : 0);
        }

        /// <summary>
        /// Null when the provider has no bullet left.
        /// </summary>
        protected BubbleBullet CreateBullet()
        {
            int id = shooter.bulletsProvider.GetNextBulletID();
            if (id == -1)
            {
                return null;
            }
            BubbleData bd = main.GetBubbleDataById(id);
            BubbleBullet b = Instantiate(bd.bubbleBulletPrefab);
            b.bData = bd;
            ConfigBullet(b);
            b.DoOnSpawn();
            return b;
        }
    }
}
