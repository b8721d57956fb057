using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Holds the level's shooters and turns the player's touches into shots: press and drag aim the
    /// current shooter, release fires it. A shot lasts from the bullet leaving the shooter until the
    /// shot ends or its bullet dies, whichever comes first; then the shooter is reloaded.
    /// Input is listened to only while this component is enabled (BShooterLevel enables it once
    /// every grid has arrived), and not while the level editor is editing: touches edit the level then.
    /// </summary>
    public class NewShootersManager : BubbleShooterMonoBehaviour
    {
        /// <summary>
        /// Degrees per second of aiming rotation, in hundreds (NewShooter.LookAt).
        /// </summary>
        public float rotationSpeed = 5;
        public List<NewShooter> shooters = new List<NewShooter>();
        public NewShooter currentShooter;
        public bool shootInProgress;
        public bool shootersActivated;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The lowest priority: any UI layer or pop-up that raises the level takes the touch.
            inputManager.Subscribe("ShootersMDown", InputMouseType.MouseDown, InputPriority.VERY_LOW, handleMouseAim, CancelAim);
            inputManager.Subscribe("ShootersMMove", InputMouseType.MouseMove, InputPriority.VERY_LOW, handleMouseAim, CancelAim);
            inputManager.Subscribe("ShootersMUp", InputMouseType.MouseUp, InputPriority.VERY_LOW, handleMouseUp, CancelAim);
            inputManager.Subscribe("ShootersMClick", InputMouseType.MouseClick, InputPriority.VERY_LOW, handleMouseClick, CancelAim);
        }

        protected override void OnDisable()
        {
            inputManager.UnSubscribe("ShootersMDown");
            inputManager.UnSubscribe("ShootersMMove");
            inputManager.UnSubscribe("ShootersMUp");
            inputManager.UnSubscribe("ShootersMClick");
            base.OnDisable();
        }

        public void AddShooter(NewShooter shooter)
        {
            shooters.Add(shooter);
        }

        /// <summary>
        /// The first shooter of the level is the one the player controls.
        /// </summary>
        public void Init()
        {
            currentShooter = shooters[0];
            foreach (NewShooter shooter in shooters)
            {
                shooter.Init();
            }
            ActivateShooters();
        }

        public void ActivateShooters()
        {
            shootersActivated = true;
            foreach (NewShooter shooter in shooters)
            {
                shooter.DoIn();
            }
        }

        public void DeactivateShooters()
        {
            // An aim in progress is dropped so its dots do not stay on screen.
            CancelAim();
            shootersActivated = false;
            foreach (NewShooter shooter in shooters)
            {
                shooter.DoOut();
            }
        }

        protected void handleMouseAim(InputData data, Vector2 position)
        {
            if (!shootersActivated || main.isEditing)
            {
                return;
            }
            Vector3 wp = ToWorld(position);
            currentShooter.SetTouchHemisfere(wp);
            currentShooter.LookAt(wp);
            currentShooter.DrawLinesData();
        }

        protected void handleMouseUp(InputData data, Vector2 position)
        {
            if (!shootersActivated || main.isEditing)
            {
                return;
            }
            ForceCurrentShooterShoot(ToWorld(position));
        }

        /// <summary>
        /// A quick tap that never left the cancel band (no hemisphere set) swaps the loaded bullets,
        /// as the tutorial's next-bullet step does; the release that follows shoots nothing.
        /// </summary>
        protected void handleMouseClick(InputData data, Vector2 position)
        {
            if (shootersActivated && !main.isEditing && !shootInProgress && currentShooter.hemisfere == BSShooterTouchHemisfere.NOT_SET)
            {
                currentShooter.RotateBulletsRight();
            }
        }

        /// <summary>
        /// Fires the current shooter at a world point, as a release there would; the shooter refuses
        /// when the point is inside its cancel band or it cannot shoot yet.
        /// </summary>
        public void ForceCurrentShooterShoot(Vector3 wp)
        {
            currentShooter.Shoot(wp);
            CancelAim();
        }

        /// <summary>
        /// Also the focus-lost callback, which may come before any shooter exists.
        /// </summary>
        protected void CancelAim()
        {
            if (currentShooter == null)
            {
                return;
            }
            currentShooter.CleanTouchHemisfere();
            currentShooter.HideLaserSight();
            // With aiming off this only clears the dots.
            currentShooter.DrawLinesData();
        }

        /// <summary>
        /// Screen pixels to the gameplay plane (z = 0).
        /// </summary>
        protected Vector3 ToWorld(Vector2 screenPosition)
        {
            Vector2 wp = main.camera.ScreenToWorldPoint(screenPosition);
            return wp;
        }

        /// <summary>
        /// Counts the shot and takes its cost from the shooter's supply, before the bullet leaves.
        /// </summary>
        public void BeforeShoot(NewShooter shooter)
        {
            main.HandleBulletShot(shooter, shooter.selectedBubble);
            shooter.bulletsProvider.Consume(shooter.selectedBubble);
        }

        /// <summary>
        /// The bullet has left the shooter: a shot is in flight.
        /// </summary>
        public void OnNewBulletSelected(BubbleBullet bullet)
        {
            shootInProgress = true;
        }

        public void BeforeBulletDie(BubbleBullet bullet)
        {
            EndShot();
        }

        public void OnShootEnded()
        {
            EndShot();
        }

        /// <summary>
        /// A shot can end through its bullet dying and through HandleShootEnded, in either order;
        /// the shooter is reloaded once.
        /// </summary>
        protected void EndShot()
        {
            if (!shootInProgress)
            {
                return;
            }
            shootInProgress = false;
            currentShooter.Reload();
        }

        /// <summary>
        /// The level does not destroy the shooters it made under this object, so they go here;
        /// input stays off until the next level's grids arrive.
        /// </summary>
        public override void PrepareForDestroyCurrentGame()
        {
            foreach (NewShooter shooter in shooters)
            {
                Destroy(shooter.gameObject);
            }
            shooters.Clear();
            currentShooter = null;
            shootInProgress = false;
            shootersActivated = false;
            enabled = false;
            base.PrepareForDestroyCurrentGame();
        }
    }
}
