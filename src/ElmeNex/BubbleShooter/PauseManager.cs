/*
 * Pauses the game by setting Time.timeScale to 0.0001 whenever a pop-up opens on a PopUpsManager
 * in the scene, unless its group is listed as not pausable. The saved time scale comes back once
 * no manager still shows a pausable pop-up. Start collects the managers and subscribes to their
 * events; OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    public class PauseManager : MonoBehaviour
    {
        public PopUpsManager[] ManagersList;
        public float lastTimeScale = 1;
        public List<PopUpGroupAsset> NotPausablePopUps = new List<PopUpGroupAsset>();
        protected List<string> NotPausablePopUpsIds = new List<string>();

        void Start()
        {
            lastTimeScale = Time.timeScale;
            ManagersList = FindObjectsOfType<PopUpsManager>();

            foreach (PopUpGroupAsset asset in NotPausablePopUps)
            {
                if(!NotPausablePopUpsIds.Contains(asset.name) )
                {
                    NotPausablePopUpsIds.Add(asset.name);
                }
            }

            // The assets serve only to collect names, so the list is emptied in Start; entries
            // added to it later have no effect.
            NotPausablePopUps.Clear();
            NotPausablePopUps.TrimExcess();

            foreach (PopUpsManager manager in ManagersList)
            {
                manager.OnAllClosed += HandleOnAllClosed;
                manager.OnOpenedOk += OnOpenPopUp;
            }
        }

        void OnDestroy()
        {
            foreach (PopUpsManager manager in ManagersList)
            {
                if(manager != null)
                {
                    manager.OnAllClosed -= HandleOnAllClosed;
                    manager.OnOpenedOk -= OnOpenPopUp;
                }
            }
        }

        void OnOpenPopUp(string id)
        {
            if(NotPausablePopUpsIds.IndexOf(id) < 0)
            {
                // Neither the pause value nor zero is ever saved, so nested pop-ups keep the scale
                // from before the first pause: at scale 1.5, opening two pop-ups leaves
                // lastTimeScale at 1.5.
                if(Time.timeScale != 0.0001f && Time.timeScale != 0)
                {
                    lastTimeScale = Time.timeScale;
                }

                Time.timeScale = 0.0001f;
            }
            else
            {
                // A non-pausable pop-up forces normal speed 1 rather than restoring lastTimeScale.
                Time.timeScale = 1;
            }
        }

        void HandleOnAllClosed ()
        {
            // Another manager still showing a pausable pop-up keeps the game paused.
            foreach (PopUpsManager manager in ManagersList)
            {
                if (manager != null && manager.state != PopUpsManagerState.CLOSING && manager.currentGroup != null && NotPausablePopUpsIds.IndexOf(manager.currentGroup.name) < 0)
                    return;
            }
            Time.timeScale = lastTimeScale;
        }
    }
}
