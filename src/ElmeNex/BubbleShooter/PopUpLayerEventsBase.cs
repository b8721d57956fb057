/*
 * Base for popup layers that implements every Unity EventSystems handler interface. Each public
 * On* callback forwards to a protected virtual *Handler method only while the layer's own
 * interactive flag is set, so subclasses override the handlers instead of the interfaces. It also
 * holds the CanvasGroup, Canvas and PopUpsManager references used by PopUpLayer. UpdateLayer
 * writes the combined interactive state from isInteractive into the CanvasGroup.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace ElmeNex.BubbleShooter
{
    public class PopUpLayerEventsBase : BubbleShooterMonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IUpdateSelectedHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, ICancelHandler, IDeselectHandler, IDropHandler, IInitializePotentialDragHandler, IMoveHandler, IPointerClickHandler, IScrollHandler, ISelectHandler, ISubmitHandler
    {

        /// <summary>
        /// Can be set in the inspector. Otherwise UpdateLayer and PopUpLayer fetch it from the same
        /// GameObject when they first need it.
        /// </summary>
        [SerializeField]
        protected CanvasGroup group;
        protected Canvas canvas;
        public PopUpsManager manager;
        /// <summary>
        /// The layer's own switch. It alone gates the event handlers below, and isInteractive
        /// combines it with the manager's state.
        /// </summary>
        public bool interactive = true;

        /// <summary>
        /// This reads manager, so manager must be assigned. For example, interactive true with
        /// manager.allLayersInactive true gives false.
        /// </summary>
        public bool isInteractive
        {
            get
            {
                return !manager.allLayersInactive && interactive;
            }
        }

        /// <summary>
        /// The event callbacks check interactive, not isInteractive, so a layer still passes events
        /// to its handlers while the manager reports all layers inactive.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (interactive)
            {
                BeginDragHandler(eventData);
            }
        }

        /// <summary>
        /// This is an empty override point. Subclasses put drag-start logic here rather than in
        /// OnBeginDrag, which is not virtual.
        /// </summary>
        protected virtual void BeginDragHandler(PointerEventData eventData)
        {

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (interactive)
            {
                EndDragHandler(eventData);
            }
        }

        protected virtual void EndDragHandler(PointerEventData eventData)
        {

        }

        public void OnDrag(PointerEventData eventData)
        {
            if (interactive)
            {
                DragHandler(eventData);
            }
        }

        protected virtual void DragHandler(PointerEventData eventData)
        {

        }

        public void OnCancel(BaseEventData eventData)
        {
            if (interactive)
            {
                CancelHandler(eventData);
            }
        }

        protected virtual void CancelHandler(BaseEventData eventData)
        {

        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (interactive)
            {
                DeselectHandler(eventData);
            }
        }

        protected virtual void DeselectHandler(BaseEventData eventData)
        {

        }

        public void OnDrop(PointerEventData eventData)
        {
            if (interactive)
            {
                DropHandler(eventData);
            }
        }

        protected virtual void DropHandler(PointerEventData eventData)
        {

        }

        /// <summary>
        /// With interactive false, InitializePotentialDragHandler is skipped. Unity's drag
        /// threshold setup for this object then does not run through the subclass.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (interactive)
            {
                InitializePotentialDragHandler(eventData);
            }
        }

        protected virtual void InitializePotentialDragHandler(PointerEventData eventData)
        {

        }

        public void OnMove(AxisEventData eventData)
        {
            if (interactive)
            {
                MoveHandler(eventData);
            }
        }

        protected virtual void MoveHandler(AxisEventData eventData)
        {

        }

        /// <summary>
        /// Clicks reach PointerClickHandler only while interactive is true. Button-like subclasses
        /// override that handler.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactive)
            {
                PointerClickHandler(eventData);
            }
        }

        protected virtual void PointerClickHandler(PointerEventData eventData)
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (interactive)
            {
                PointerDownHandler(eventData);
            }
        }

        protected virtual void PointerDownHandler(PointerEventData eventData)
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (interactive)
            {
                PointerEnterHandler(eventData);
            }
        }

        protected virtual void PointerEnterHandler(PointerEventData eventData)
        {

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (interactive)
            {
                PointerExitHandler(eventData);
            }
        }

        protected virtual void PointerExitHandler(PointerEventData eventData)
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (interactive)
            {
                PointerUpHandler(eventData);
            }
        }

        protected virtual void PointerUpHandler(PointerEventData eventData)
        {

        }

        public void OnScroll(PointerEventData eventData)
        {
            if (interactive)
            {
                ScrollHandler(eventData);
            }
        }

        protected virtual void ScrollHandler(PointerEventData eventData)
        {

        }

        public void OnSelect(BaseEventData eventData)
        {
            if (interactive)
            {
                SelectHandler(eventData);
            }
        }

        protected virtual void SelectHandler(BaseEventData eventData)
        {

        }

        /// <summary>
        /// Submit and cancel come from navigation input such as a keyboard or gamepad rather than
        /// the pointer, and use the same interactive gate.
        /// </summary>
        public void OnSubmit(BaseEventData eventData)
        {
            if (interactive)
            {
                SubmitHandler(eventData);
            }
        }

        protected virtual void SubmitHandler(BaseEventData eventData)
        {

        }

        public void OnUpdateSelected(BaseEventData eventData)
        {
            if (interactive)
            {
                UpdateSelectedHandler(eventData);
            }
        }

        protected virtual void UpdateSelectedHandler(BaseEventData eventData)
        {

        }

        /// <summary>
        /// Applies isInteractive, the local flag combined with the manager's state, to the
        /// CanvasGroup. Unlike DeactivateButtons, it does not change blocksRaycasts.
        /// </summary>
        public void UpdateLayer()
        {
            // Unity's bool conversion treats a destroyed component as missing, so a stale
            // reference is looked up again.
            if (!group) group = GetComponent<CanvasGroup>();
            if (group == null)
            {
                Debug.LogError("error en " + gameObject.name);
            }
            group.interactable = isInteractive;
        }
    }
}
