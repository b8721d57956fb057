/*
 * Queues requests to open and close named pop-up groups and plays them one at a time as layered UI
 * animations, while coordinating input priority and exclusivity with the other managers in the
 * scene. Public calls add PopUpActionIntention entries, and Update passes the oldest one to
 * ExecuteIntentions whenever state is IDLE. ExecuteIntentions routes it to doShowPopUpGroup or
 * CloseCurrentPopUpProccess. Opening runs the showingPopUpGroup coroutine, which awaits CloseOld
 * and then OpenNew. Leading layers whose prefabs match between the old and new group are kept
 * instead of rebuilt. State leaves IDLE while a close or open runs and returns to IDLE at the end
 * of CloseOld or OpenNew, which releases the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.AssetObjects;
using com.CYNORIX.GameManagerFramework;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{

        /// <summary>
        /// One queued request: open or close the named group. For an open, the callback runs once
        /// its animation has finished.
        /// </summary>
        [System.Serializable]
        public class PopUpActionIntention
        {
            public PopUpActionType actionType;
            public string assetName;
            /// <summary>
            /// OpenNew runs this after the open animation ends. In this manager, CLOSE requests are
            /// always created with null here.
            /// </summary>
            public Action onIdleCallback;
            public PopUpActionIntention(PopUpActionType actionType, string assetName, Action onIdleCallback)
            {
                this.actionType = actionType;
                this.assetName = assetName;
                this.onIdleCallback = onIdleCallback;
            }
        }


    public class PopUpsManager : BubbleShooterMonoBehaviour
    {

        /// <summary>
        /// Set as BSInputManager's minPriorityLevel each time an open starts. Update puts
        /// PriorityWhenIsKilled back once the queue is empty, no group is open and the pointer is
        /// not over UI.
        /// </summary>
        public InputPriority PriorityWhenIsAlive = InputPriority.HIGH;
        public InputPriority PriorityWhenIsKilled;

        /// <summary>
        /// Filled by testExclusive with every PopUpsManager in the scene, this one included.
        /// </summary>
        protected PopUpsManager[] total;

        public event Action OnCloseCurrentPopUp = null;
        public event Action OnDeactivateButtons = null;
        public event Action OnAllClosed = null;
        public event Action<string> OnOpenedOk = null;
        public event Action OnFinishOpeningPopUpAnimation;
        public event Action OnFinishClosingPopUpAnimation;
        protected bool _allLayersInactive;
        private UnityEngine.EventSystems.EventSystem evt;
        /// <summary>
        /// Set when a close leaves the queue empty. Update then waits for currentGroup to clear and
        /// the pointer to leave UI before lowering input priority.
        /// </summary>
        protected bool pendingRestorePriority = false;
        public PopUpLayer mainLayer;
        protected PopUpsManagerState _state;
        public List<com.CYNORIX.AssetObjects.AssetObject> popUpsAssetObjects = new List<AssetObject>();
        /// <summary>
        /// Maps the lowercase asset name to its asset and is built from popUpsAssetObjects in
        /// OnEnable. Two assets whose names match after lowercasing make Add throw.
        /// </summary>
        public Dictionary<string, com.CYNORIX.AssetObjects.AssetObject> popUpsByNameAssetObject = new Dictionary<string, AssetObject>();
        public List<PopUpLayer> currentGroupPopUps = new List<PopUpLayer>();
        /// <summary>
        /// Serialized copy of state, refreshed every Update.
        /// </summary>
        [UnityEngine.SerializeField]
        PopUpsManagerState currentState;
        public List<PopUpActionIntention> intentions = new List<PopUpActionIntention>();
        public PopUpGroupAsset currentGroup;
        public PopUpGroupAsset nextGroup;
        /// <summary>
        /// Number of leading layers kept between groups. CloseOld removes layers from the end down
        /// to this index, and OpenNew instantiates prefabs from it onward.
        /// </summary>
        public int fromIndex = 0;
        public Transform placeholder;
        /// <summary>
        /// The request most recently taken by ExecuteIntentions. OpenNew reads its callback, so an
        /// open needs it set first.
        /// </summary>
        public PopUpActionIntention currentIntention;

        private int count;

        public bool allLayersInactive
        {
            get
            {
                return _allLayersInactive;
            }

            // Refreshes every layer only when the value actually changes.
            set
            {
                bool change = false;
                if (_allLayersInactive != value)
                    change = true;

                _allLayersInactive = value;

                if (change)
                    UpdateLayers();
            }
        }

        public PopUpsManagerState state
        {
            get { return _state; }
        }


        protected override void OnEnable()
        {

             // May be null; Update then restores priority without checking the pointer.
             evt = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();

            base.OnEnable();
            foreach (AssetObject a in popUpsAssetObjects)
            {
                popUpsByNameAssetObject.Add(a.assetName.ToLower(), a);
            }
        }

        /// <summary>
        /// Takes at most one request per call, and only in IDLE, so queued requests run strictly in
        /// order, each waiting for the previous animation. Action types other than OPEN and CLOSE
        /// are removed from the queue and ignored.
        /// </summary>
        private void ExecuteIntentions(bool fromLoad)
        {
            if (intentions.Count > 0 && state == PopUpsManagerState.IDLE)
            {
                currentIntention = intentions[0];
                intentions.RemoveAt(0);
                intentions.TrimExcess();
                if (currentIntention.actionType == PopUpActionType.CLOSE)
                {
                    CloseCurrentPopUpProccess();
                }
                else
                {
                    if (currentIntention.actionType == PopUpActionType.OPEN)
                    {
                        doShowPopUpGroup(currentIntention.assetName);
                    }
                }
            }
        }

        protected virtual void Update()
        {
            ExecuteIntentions(false);
            currentState = state;

            // Example: after a close with nothing queued, priority drops on the first frame where
            // the group is cleared and the pointer is off UI; a tap held on UI delays it.
            if (pendingRestorePriority && intentions.Count == 0 && currentGroup == null)
            {
                if (evt == null || !evt.IsPointerOverGameObject())
                {
                    pendingRestorePriority = false;
                    BSInputManager.Instance.minPriorityLevel = PriorityWhenIsKilled;
                }
            }
        }


        protected override void OnDestroy()
        {
            if (SingletonGameManager.exists)
                SingletonGameManager.Instance.BeforeUnloadLevelCoroutine.RemoveFunc<BaseScene>(closeIfAny);
            base.OnDestroy();

        }

        /// <summary>
        /// Only queues the request; it starts on a later Update. The two-argument overload instead
        /// tries to run it in the same call.
        /// </summary>
        public virtual void ShowPopUpGroup(string popUpGroup)
        {
            ShowPopUpGroupMilly(popUpGroup, null);
        }
        public virtual void ShowPopUpGroup(string popUpGroup, Action onIdle)
        {
            // Disables current buttons so nothing can be pressed before the queued request runs.
            DeactivateCurrentGroupButtons();
            intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, popUpGroup, onIdle));
            ExecuteIntentions(true);
        }


        public virtual void ShowPopUpGroupMilly(string popUpGroup, Action onIdle)
        {
            DeactivateCurrentGroupButtons();
            intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, popUpGroup, onIdle));
        }

        public void DeactivateCurrentGroupButtons()
        {
            if (currentGroupPopUps != null)
            {
                for (int i = 0; i < currentGroupPopUps.Count; i++)
                {
                    currentGroupPopUps[i].DeactivateButtons();
                }
            }
        }

        public void ShowPopUpGroupAndCloseAllManagers(string popUpGroup)
        {
            ShowPopUpGroupAndCloseAllManagers(popUpGroup, null);
        }

        public void ShowPopUpGroupAndCloseAllManagers(string popUpGroup, Action onIdleCallback)
        {
            // Each manager, this one included, is asked to close now. Managers not in IDLE ignore
            // the call and keep their group.
            PopUpsManager[] all = FindObjectsOfType<PopUpsManager>();
            foreach (var pumgr in all)
            {
                pumgr.CloseCurrentPopUpProccess();
            }

            // Queued after the closes, so it runs once this manager is IDLE again.
            intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, popUpGroup, onIdleCallback));

        }

        public void ShowPopUpMgrIfAllPopUpsAreClosed(string popUpGroup)
        {
            ShowPopUpMgrIfAllPopUpsAreClosed(popUpGroup, null);
        }
        


        public void ShowPopUpMgrIfAllPopUpsMillySetting() {

        }

        public void ShowPopUpMgrIfAllPopUpsAreClosed(string popUpGroup, Action onIdleCallback)
        {
            //if all are currently closed show this group
            PopUpsManager[] all = FindObjectsOfType<PopUpsManager>();
            // If any manager has layers, the request is dropped and onIdleCallback is never
            // called.
            foreach (var pumgr in all)
            {
                if (pumgr.currentGroupPopUps.Count > 0)
                {
                    return;
                }
            }

            intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, popUpGroup, onIdleCallback));


        }


        protected void doShowPopUpGroup(string popUpGroup)
        {
            // OnOpenedOk and the priority raise happen before the name is checked, so an unknown
            // name still raises input priority while no group opens.
            if (OnOpenedOk != null)
                OnOpenedOk(popUpGroup);

            BSInputManager.Instance.minPriorityLevel = PriorityWhenIsAlive;
            if (!popUpsByNameAssetObject.ContainsKey(popUpGroup.ToLower()))
            {
                Debug.LogError(popUpGroup + " not defined.");
                return;
            }

            AssetObject popUpGroupAssetObject = popUpsByNameAssetObject[popUpGroup.ToLower()];
            if (!popUpGroupAssetObject.isLoaded)
            {
                // Loads the group asset on first use.
                popUpGroupAssetObject.Load<PopUpGroupAsset>();
            }

            PopUpGroupAsset nextObject = popUpGroupAssetObject.InstantiateScriptableObject<PopUpGroupAsset>();

            // A group equal to the open one is handled by queuing a close and then a reopen that
            // carries the same callback.
            if (nextObject == currentGroup)
            {
                intentions.Add(new PopUpActionIntention(PopUpActionType.CLOSE, currentGroup.name, null));
                intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, currentGroup.name, currentIntention.onIdleCallback));
                return;
            }

            nextGroup = nextObject;
            // Started by name; state leaves IDLE inside CloseOld or OpenNew once the coroutine
            // runs.
            StartCoroutine("showingPopUpGroup");

        }


        /// <summary>
        /// Applies this manager's exclusivity to all the others. An open exclusive group sets
        /// allLayersInactive on every other manager, and no group or a non-exclusive one clears it.
        /// </summary>
        protected void testExclusive()
        {
            bool all = false;
            if (currentGroup != null)
                all = currentGroup.exclusive;

            total = FindObjectsOfType<PopUpsManager>();
            foreach (var item in total)
            {
                if (item != this)
                    item.allLayersInactive = all;
            }
        }
        


        /// <summary>
        /// Awaits CloseOld when a group is open, then waits one end-of-frame in either case.
        /// OnDestroy removes it from the game manager's before-unload list.
        /// </summary>
        public System.Collections.IEnumerator closeIfAny(BaseScene scene)
        {
            if (currentGroup != null)
            {
                yield return StartCoroutine(CloseOld());
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Queues a close only while a group is open. With no group, nothing is queued and
        /// OnAllClosed does not fire.
        /// </summary>
        public void CloseCurrentPopUp()
        {
            if (currentGroup != null)
            {
                DeactivateCurrentGroupButtons();
                intentions.Add(new PopUpActionIntention(PopUpActionType.CLOSE, currentGroup.name, null));
            }
        }

        protected void CloseCurrentPopUpProccess()
        {
            // When called from ExecuteIntentions the state is IDLE. Direct calls from
            // ShowPopUpGroupAndCloseAllManagers on a busy manager do nothing.
            if (state != PopUpsManagerState.IDLE) {
                return;
            }

            if (currentGroup != null)
            {
                _state = PopUpsManagerState.CLOSING;
                // With fromIndex at 0, CloseOld removes every layer.
                fromIndex = 0;
                StartCoroutine(CloseOld());
            }
             // These run right after CloseOld starts rather than after it finishes, so they can
             // come while the out animation is still playing. They also run when no group was
             // open.
             mainLayer.ActivateButtons();
            if (OnCloseCurrentPopUp != null)
                OnCloseCurrentPopUp();
                    // Only when nothing else is queued: a pending open, such as a reopen,
                    // suppresses the all-closed notifications and keeps input priority raised.
                    if(intentions.Count==0){
            pendingRestorePriority = true;
            OnAllPopUpsClosed();
                        if (OnAllClosed != null)
                            OnAllClosed();
                    }
           

        }

        /// <summary>
        /// Hook for subclasses, called just before OnAllClosed.
        /// </summary>
        virtual protected void OnAllPopUpsClosed()
        {

        }


        /// <summary>
        /// Closes the old group, if any, then opens the next one, waiting for each coroutine in
        /// turn.
        /// </summary>
        protected IEnumerator showingPopUpGroup()
        {
            fromIndex = 0;
            if (currentGroup != null)
            {
                GetParList();
                yield return StartCoroutine("CloseOld");
            }
            yield return StartCoroutine("OpenNew");
        }

        /// <summary>
        /// Counts leading positions whose prefabs match in both groups. Example: old prefabs A,B,C
        /// with three layers and new prefabs A,B,D match at 0 and 1 and differ at 2, so fromIndex
        /// is 2 and layers 0 and 1 stay. It reads element 0 of both prefab lists, so each group
        /// needs at least one entry.
        /// </summary>
        protected void GetParList()
        {
            PopUpLayer oP = currentGroup.prefab[0].popupPrefab;
            PopUpLayer nP = nextGroup.prefab[0].popupPrefab;

            int i = 0;
            for (; oP != null && nP != null && i < Mathf.Min(nextGroup.prefab.Count, currentGroup.prefab.Count); i++)
            {
                if (i < nextGroup.prefab.Count)
                    nP = nextGroup.prefab[i].popupPrefab;

                if (i < currentGroupPopUps.Count)
                    oP = currentGroup.prefab[i].popupPrefab;

                if (nP != oP)
                    break;
            }

            fromIndex = i;
        }

        
        protected virtual IEnumerator CloseOld()
        {
            _state = PopUpsManagerState.CLOSING;



            int i;
            // Every layer, kept ones included, gets its buttons disabled and OnClose. Only layers
            // from fromIndex up get DoOut, OnClosed and destruction.
            for (i = 0; i < currentGroupPopUps.Count; i++)
            {
                currentGroupPopUps[i].DeactivateButtons();
                currentGroupPopUps[i].OnClose(currentGroup);
            }

            i = currentGroupPopUps.Count - 1;
            // Waits for the longest out animation. Example: with fromIndex 1 and layers 1 and 2 at
            // 0.3 and 0.5 seconds, the wait is 0.5 seconds.
            float duration = 0f;

            while (i >= fromIndex)
            {
                PopUpLayer current = currentGroupPopUps[i];
                current.DoOut();
                if (current.doOutSeconds > duration)
                    duration = current.doOutSeconds;

                i--;
            }

            // Uses unscaled time, so a time scale of 0 does not stall the close.
            float init = Time.unscaledTime;
            float end = init + duration;
            while (Time.unscaledTime < end)
                yield return new WaitForEndOfFrame();

            i = currentGroupPopUps.Count - 1;
            while (i >= fromIndex)
            {
                PopUpLayer current = currentGroupPopUps[i];
                currentGroupPopUps[i].OnClosed(currentGroup);
                Destroy(current.gameObject);
                // Removing from the end keeps the remaining indexes valid and leaves the kept
                // layers at the front.
                currentGroupPopUps.RemoveAt(i);
                i--;
            }

            // Cleared before testExclusive so other managers lose any exclusivity this group
            // imposed.
            currentGroup = null;
            testExclusive();
            if (OnFinishClosingPopUpAnimation != null)
                OnFinishClosingPopUpAnimation();

            _state = PopUpsManagerState.IDLE;
        }

        /// <summary>
        /// Instantiates the new group's layers from fromIndex and shows them all together after one
        /// frame. It then sets which layers below accept input, enables the top layer's buttons at
        /// 40% of the longest in-animation, and finishes once that animation is over.
        /// </summary>
        protected IEnumerator OpenNew()
        {
            _state = PopUpsManagerState.OPENING;
            // The first call uses the outgoing group, which is null after CloseOld; the second
            // applies the new group's exclusivity.
            testExclusive();
            currentGroup = nextGroup;
            testExclusive();
            nextGroup = null;
            int i = fromIndex;
            float duration = 0f;
            // Kept layers are told about the new group, but are not re-instantiated or animated.
            for(int ti = 0; ti < i; ti ++){
                currentGroupPopUps[ti].OnOpen(currentGroup);
            }
            while (i < currentGroup.prefab.Count)
            {
                PopUpLayer n = null;
                // Logs the group name first; the Instantiate call that follows then fails on the
                // null prefab.
                if(null == currentGroup.prefab[i].popupPrefab){
                    Debug.LogError("ArgumentException: The prefab you want to instantiate is null trying to Instantiate PopUpGroup " + currentGroup.name);
                }
                n = Instantiate(currentGroup.prefab[i].popupPrefab, Vector3.zero, Quaternion.identity);
                n.Reset();
                n.gameObject.SetActive(true);
                n.manager = this;

                // Subclasses may pick a parent by prefab name; null falls back to placeholder.
                Transform overrided = onOverrideLayerParent(currentGroup.prefab[i].popupPrefab.name);



                if (overrided != null)
                    n.transform.SetParent(overrided, false);
                else
                    n.transform.SetParent(placeholder, false);

                ((n.transform) as RectTransform).anchoredPosition = Vector3.zero;
                n.DeactivateButtons();
                n.OnOpen(currentGroup);
                n.DoIn();
                // Hidden until the end-of-frame wait below, then every layer is shown at once.
                n.SetVisible(false);

                currentGroupPopUps.Add(n);

                if (n.doInSeconds > duration)
                    duration = n.doInSeconds;

                i++;

            }
            yield return new WaitForEndOfFrame();
            int l = currentGroupPopUps.Count;
            for (i = 0; i < l; i++)
            {
                currentGroupPopUps[i].SetVisible(true);
            }
            // The below setting of prefab 0 governs mainLayer, and that of prefab i governs layer
            // i-1. Example: with three layers, prefab 2 set to DISABLED turns off layer 1's
            // buttons.
            if (currentGroup.prefab.Count > 0)
            {
                // Raised only when the main layer does not keep scene raycasts active.
                if (!mainLayer.sceneRaycastActive && OnDeactivateButtons != null)
                    OnDeactivateButtons();
                switch (currentGroup.prefab[0].below)
                {
                    case PopUpBlock.DISABLED:
                        mainLayer.DeactivateButtons();
                        break;
                    case PopUpBlock.ENABLED:
                        mainLayer.ActivateButtons();
                        break;
                }

                for (i = 1; i < currentGroup.prefab.Count; i++)
                {
                    switch (currentGroup.prefab[i].below)
                    {
                        case PopUpBlock.DISABLED:
                            currentGroupPopUps[i - 1].DeactivateButtons();
                            break;
                        case PopUpBlock.ENABLED:
                            currentGroupPopUps[i - 1].ActivateButtons();
                            break;
                    }
                }
            }
            float init = Time.unscaledTime;
            float end = init + duration;
            // Example: with a longest in-animation of 1.0 second, the top buttons enable at 0.4
            // seconds and the open completes at 1.0 seconds.
            float activateButtonsTime = init + duration * 0.4f;
            while (Time.unscaledTime < activateButtonsTime)
                yield return new WaitForEndOfFrame();


            // Needs at least one layer; an empty group makes this index -1.
            currentGroupPopUps[currentGroupPopUps.Count - 1].ActivateButtons();

            while (Time.unscaledTime < end)
                yield return new WaitForEndOfFrame();

            if (OnFinishOpeningPopUpAnimation != null)
                OnFinishOpeningPopUpAnimation();

            // The callback runs before the layers' OnOpened.
            if (currentIntention.onIdleCallback != null)
            {
                currentIntention.onIdleCallback();
            }


            if (currentGroupPopUps.Count > 0)
            {
                for (i = 0; i < currentGroupPopUps.Count; i++)
                {
                    currentGroupPopUps[i].OnOpened(currentGroup);
                }
            }
            // Back in IDLE, the next queued request can run on the following Update.
            _state = PopUpsManagerState.IDLE;
        }

        virtual protected Transform onOverrideLayerParent(string prefabId)
        {
            return null;
        }

        /// <summary>
        /// Called when allLayersInactive changes: refreshes each current layer, then the main
        /// layer.
        /// </summary>
        protected void UpdateLayers()
        {
            foreach (PopUpLayer popup in currentGroupPopUps)
            {
                popup.UpdateLayer();
            }


            mainLayer.UpdateLayer();
        }
    }
}
