/*
 * Popup layer component that plays optional enter, exit and idle animation clips and switches its
 * CanvasGroup's interaction on and off. Reset loads the three serialized clips into the Animation,
 * DoIn and DoOut play the enter and exit clips, and doInSeconds and doOutSeconds report their
 * lengths. Overridable open and close hooks receive the PopUpGroupAsset, and OnOpened starts the
 * idle clip. Navigation methods pass group names and messages on to the PopUpsManager held in the
 * base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using com.CYNORIX.GameManagerFramework;


namespace ElmeNex.BubbleShooter
{
    [DisallowMultipleComponent]
    public class PopUpLayer : PopUpLayerEventsBase
    {
        [SerializeField]
        AnimationClip doInClip;
        [SerializeField]
        AnimationClip doOutClip;
        [SerializeField]
        AnimationClip idleClip;
        public Animation anim;
        public bool pauseOnOpened = false;
        public bool layerActive = true;
        public bool sceneRaycastActive = true;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It reloads the
        /// Animation with whichever of the three clips are assigned, each under its own clip name,
        /// and caches the Canvas.
        /// </summary>
        public void Reset()
        {
            if (anim == null)
            {
                anim = GetComponent<Animation>();
            }
            if (anim != null)
            {
                anim.Clear();
                if (doInClip != null)
                {
                    anim.AddClip(doInClip, doInClip.name);
                }
                if (doOutClip != null)
                {
                    anim.AddClip(doOutClip, doOutClip.name);
                }
                if (idleClip != null)
                {
                    anim.AddClip(idleClip, idleClip.name);
                }
            }
            canvas = GetComponent<Canvas>();
        }


        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void Awake()
        {
            base.Awake();
            if (group != null) group = GetComponent<CanvasGroup>();
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Does nothing when either the Animation or the enter clip is missing.
        /// </summary>
        public void DoIn()
        {
            if (anim != null && doInClip != null)
            {
                anim.PlayUnscaled(doInClip);
            }
        }

        public void DoOut()
        {
            if (anim != null && doOutClip != null)
            {
                anim.PlayUnscaled(doOutClip);
            }
        }

        /// <summary>
        /// Returns 0 when no enter clip is assigned, which matches DoIn playing nothing in that
        /// case.
        /// </summary>
        public float doInSeconds
        {
            get
            {
                if (doInClip != null) return doInClip.length;
                return 0;
            }
        }

        public float doOutSeconds
        {
            get
            {
                if (doOutClip != null) return doOutClip.length;
                return 0;
            }
        }

        public void ShowPopUpGroup(string groupname)
        {
            if (manager != null) manager.ShowPopUpGroup(groupname);
        }

        /// <summary>
        /// interactive is cleared before UpdateLayer runs, so isInteractive is already false when
        /// UpdateLayer applies it. Raycast blocking is also turned off so pointer events pass
        /// through the layer.
        /// </summary>
        public void DeactivateButtons()
        {
            interactive = false;
            if (group == null) group = this.GetComponent<CanvasGroup>();
            group.interactable = false;
            group.blocksRaycasts = false;
            UpdateLayer();
            OnDeactivateButtons();
        }

        protected virtual void OnDeactivateButtons()
        {

        }

        public void SetVisible(bool visible)
        {

        }

        /// <summary>
        /// UpdateLayer runs first and the explicit assignments after it overwrite its result. The
        /// group ends up interactable and blocking raycasts even when the manager reports
        /// allLayersInactive.
        /// </summary>
        public void ActivateButtons()
        {
            interactive = true;
            UpdateLayer();
            group.interactable = true;
            group.blocksRaycasts = true;
            OnActivateButtons();
        }

        protected virtual void OnActivateButtons()
        {

        }

        public virtual void OnOpen(PopUpGroupAsset asset)
        {

        }

        public virtual void OnClose(PopUpGroupAsset asset)
        {

        }

        /// <summary>
        /// The base version only starts the idle clip. Overrides that replace it should call base
        /// to keep the idle animation.
        /// </summary>
        public virtual void OnOpened(PopUpGroupAsset asset)
        {
            if (anim != null && idleClip != null)
            {
                anim.PlayUnscaled(idleClip);
            }
        }

        public virtual void OnClosed(PopUpGroupAsset asset)
        {

        }

        public void GoTo(string state)
        {
            this.manager.ShowPopUpGroup(state);
        }

        public virtual void BtnClose()
        {
            manager.CloseCurrentPopUp();
        }

        /// <summary>
        /// Unity's SendMessage calls the method named sms on components of the manager's
        /// GameObject.
        /// </summary>
        public void SendToManagerSMS(string sms)
        {
            if (manager != null) manager.SendMessage(sms);
        }
    }
}
