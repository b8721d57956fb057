/*
 * Central input dispatcher for the bubble shooter: components subscribe under a unique name to a
 * key or a mouse event type with a priority, and each frame Update turns Unity mouse, touch and
 * keyboard state into MouseDown, MouseClick, MouseMove, MouseUp and keyboard events.
 * DispatchInPutDatas sends each event to matching subscribers at or above minPriorityLevel,
 * highest priority first, and a callback can stop the rest by calling ConsumeInput. Changing
 * minPriorityLevel pushes the old level on a stack that SetPreviousPriorityLevel pops, and tells
 * subscribers below the new level that they lost focus. A cooldown, started by InputCoolDown or
 * when the pointer leaves ScreenLimits, blocks new presses, clicks and keys while moves and
 * releases still flow. Touch positions are smoothed by averaging recent samples.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ElmeNex.BubbleShooter.Internal;



namespace ElmeNex.BubbleShooter
{   
    [Serializable]
    public class InputData
    {
        /// <summary>
        /// Unique among subscribers; Subscribe throws on a repeat and UnSubscribe removes by it.
        /// </summary>
        public string name;
        /// <summary>
        /// Keyboard entries are matched on key, mouse entries on mouseInputType.
        /// </summary>
        public InputType inputType;
        public InputMouseType mouseInputType;
        public KeyCode key;
        public InputPriority priority;
        /// <summary>
        /// Receives this entry and the cursor position; the Vector3 cursor is narrowed to x and y
        /// when passed.
        /// </summary>
        public Action<InputData, Vector2> callback;
        /// <summary>
        /// Optional; run when a priority change leaves this entry below the new level, and for
        /// every entry when the pointer leaves ScreenLimits.
        /// </summary>
        public Action OnFocusLost;
    }

    public class BSInputManager : BubbleShooterSingleton<BSInputManager>
    {
        #region variables
        /// <summary>
        /// Raised with the new level whenever the minPriorityLevel setter changes it, but not when
        /// SetPreviousPriorityLevel restores one.
        /// </summary>
        public Action<InputPriority> OnChangePriority;
        /// <summary>
        /// Touch count from the previous frame; a differing non-zero count counts as a new press,
        /// and averaging restarts when it was 0.
        /// </summary>
        protected int LastTouchDown = 0;
        [SerializeField]
        protected List<InputData> inputDataSubscribed;
        /// <summary>
        /// True from a press until release or until the pointer leaves ScreenLimits; while set,
        /// MouseMove is dispatched every frame.
        /// </summary>
        protected bool mouseDown;
        protected float timeMouseDown;
        /// <summary>
        /// Set by ConsumeInput or by leaving ScreenLimits to stop the remaining callbacks of the
        /// current or next dispatch that has receivers; cleared when such a dispatch ends.
        /// </summary>
        protected bool cancelInputDatas;
        /// <summary>
        /// Stack of earlier minimum levels, pushed by the setter and popped by
        /// SetPreviousPriorityLevel.
        /// </summary>
        protected List<InputPriority> priorityLevelTrace;
        /// <summary>
        /// While true, Update ignores new presses, clicks and keys.
        /// </summary>
        protected bool inputCooldown;
        /// <summary>
        /// Setting this false makes the next level change skip the push onto the stack; the setter
        /// then turns it back to true.
        /// </summary>
        public bool RegisterPriority = true;
        [SerializeField]
        protected InputPriority _minPriorityLevel;
        [SerializeField]
        protected float inputMovementThreshold = 0.0001f;
        protected Vector3 lastInputPos;
        public bool ManageScreenLimits;
        /// <summary>
        /// Normalized screen bounds: x and y are the lower limits and width and height are compared
        /// as the upper limits, so the default keeps a 2% border on each side.
        /// </summary>
        public Rect ScreenLimits = new Rect(0.02f, 0.02f, 0.98f, 0.98f);

        #endregion

        public InputPriority minPriorityLevel
        {
            get
            {
                return _minPriorityLevel;
            }
            set
            {
                // Only a real change records history, notifies listeners and raises focus loss;
                // assigning the current level does nothing, RegisterPriority included.
                if (value != _minPriorityLevel)
                {
                    if (RegisterPriority)
                        priorityLevelTrace.Add(_minPriorityLevel);

                    _minPriorityLevel = value;
                    if (OnChangePriority != null)
                        OnChangePriority(_minPriorityLevel);
                    // Runs after the new level is stored, so it reaches exactly the subscribers
                    // that now fall below it.
                    RaiseOnFocusLost();
                    RegisterPriority = true;
                }
            }
        }
        /// <summary>
        /// Returns true if mouse goes down and up in less than clickThreshold second
        /// </summary>
        protected bool isClick
        {
            get
            {
                // Real time since the last press, compared against bShooterData.timeClick, so
                // clicks are unaffected by Time.timeScale.
                return ((Time.realtimeSinceStartup - timeMouseDown) < bShooterData.timeClick);
            }
        }

        // Awake is called at instatiation
        protected override void Awake()
        {
            base.Awake();

            inputDataSubscribed = new List<InputData>();
            priorityLevelTrace = new List<InputPriority>();
        }


        #region Control Screen Limits
        public void ToggleAverage()
        {
            UseAverage = !UseAverage;
        }
        /// <summary>
        /// Converts the pointer to 0..1 screen fractions while pressed; e.g. x 990 on a 1000-pixel
        /// screen gives 0.99, beyond the 0.98 default, so the press is dropped, every subscriber's
        /// OnFocusLost runs, the next dispatch with receivers is cut short and a cooldown starts.
        /// </summary>
        public void ControlOutOfScreenLimits()
        {
        
            if ((Input.touchCount > 0) || Input.GetMouseButton(0))
            {
                float xPos = Input.mousePosition.x / Screen.width;
                float yPos = Input.mousePosition.y / Screen.height;
                bool outOfScreen = xPos > ScreenLimits.width || xPos < ScreenLimits.x || yPos > ScreenLimits.height || yPos < ScreenLimits.y;
                if (outOfScreen)
                {
                    mouseDown = false;
                    foreach (InputData data in inputDataSubscribed)
                        if(data != null && data.OnFocusLost != null)
                        data.OnFocusLost();
                    cancelInputDatas = true;
                    InputCoolDown();
                }
 
            }
        }
        #endregion


        /// <summary>
        /// Recent touch samples averaged by GetCursorPosition.
        /// </summary>
        private List<Vector3> MousePositions = new List<Vector3>();
        private Vector3 CursorPos = Vector3.zero;
        /// <summary>
        /// Cursor stored after each MouseMove dispatch and handed to callbacks on release frames.
        /// </summary>
        private Vector3 lastMousePos;

        // Update is called once per frame
        public bool UseAverage = true;
        /// <summary>
        /// Trimming happens before adding, so the buffer holds up to AverageCount + 1 samples: six
        /// with the default 5.
        /// </summary>
        public int AverageCount = 5;
        public void Update()
        {

            // Computed first so every dispatch in this frame uses the same position.
            CursorPos = GetCursorPosition();

            bool mouseUp = Input.GetMouseButtonUp(0);
            if (ManageScreenLimits)
            {
                ControlOutOfScreenLimits();
            }
            if (!inputCooldown)
            {

                // Any change to a non-zero touch count counts as a press, so adding a second
                // finger or lifting one of two fires MouseDown again.
                if (Input.GetMouseButtonDown(0) || (LastTouchDown != Input.touchCount && Input.touchCount > 0))
                {
                    mouseDown = true;
                    timeMouseDown = Time.realtimeSinceStartup;
                    DispatchInPutDatas(InputType.Mouse, InputMouseType.MouseDown);
                    lastInputPos = Input.mousePosition;
                }

                if (mouseUp)
                {
                    if (isClick)
                    {
                        DispatchInPutDatas(InputType.Mouse, InputMouseType.MouseClick);
                    }
                }
                else if (Input.anyKeyDown)
                {
                    // The mouse type is ignored here; each keyboard subscriber is matched by
                    // GetKeyDown on its own key.
                    DispatchInPutDatas(InputType.Keyboard, InputMouseType.MouseClick);
                }
            }

            // Not gated by the cooldown, so drags keep updating after a cooldown starts.
            if (mouseDown || Input.touchCount > 0)
            {	
                DispatchInPutDatas (InputType.Mouse, InputMouseType.MouseMove);
				lastMousePos = CursorPos;
            }

            // Release is not gated by the cooldown, so subscribers see the end of a press.
            if (mouseUp)
            {
                mouseDown = false;
                DispatchInPutDatas(InputType.Mouse, InputMouseType.MouseUp);
            }

            // Stored last so next frame's press detection and averaging compare against this
            // frame's count.
            LastTouchDown = Input.touchCount;

        }
   
        /// <summary>
        /// Returns the first touch position, averaged over recent samples when UseAverage is set.
        /// With no touch it returns zero when averaging is off, and otherwise the average of the
        /// stored samples, or zero if none were ever stored.
        /// </summary>
        private Vector3 GetCursorPosition()
        {
            Vector3 CursorPos = Vector3.zero;
            Vector3 RetPos = Vector3.zero;
            
            bool readingValidCursorPos = false;

            if (Input.touchCount >0) {
                if (LastTouchDown == 0 && UseAverage)
                {
                    // A new touch after none discards old samples so the average does not lag
                    // toward the previous touch spot.
                    MousePositions.Clear();
                }

                CursorPos = Input.GetTouch(0).position;
                readingValidCursorPos = true;
            }

            if (!UseAverage)
            {
                return CursorPos;
            }

            if (readingValidCursorPos) {
                if (MousePositions.Count > AverageCount) {
                    MousePositions.RemoveAt (0);
                }
                
                MousePositions.Add (CursorPos);
            }

            // Component-wise mean: samples (100,0,0) and (200,0,0) give (150,0,0).
            Vector3[] positions = MousePositions.ToArray();
            if (positions != null && positions.Length > 0) {
                foreach (Vector3 P in positions) {
                    RetPos += P;
                }

                RetPos.x /= positions.Length;
                RetPos.y /= positions.Length;
                RetPos.z /= positions.Length;
            }
            return RetPos;
        }

        public void Subscribe(string name, KeyCode key, InputPriority priority, Action<InputData, Vector2> callback, System.Action OnFocusLost = null)
        {
            // The mouse type is not used for keyboard entries.
            Subscribe(name, InputMouseType.MouseClick, key, priority, callback, InputType.Keyboard, OnFocusLost);
        }

        public void Subscribe(string name, InputMouseType mouseInput, InputPriority priority, Action<InputData, Vector2> callback, System.Action OnFocusLost = null)
        {
            // The key is not consulted for mouse entries.
            Subscribe(name, mouseInput, KeyCode.A, priority, callback, InputType.Mouse, OnFocusLost);
        }

        /// <summary>
        /// Prepared to create different types of suscribes
        /// </summary>
        private void Subscribe(string name, InputMouseType mouseInput, KeyCode key, InputPriority priority, Action<InputData, Vector2> callback, InputType inputType, System.Action OnFocusLost)
        {

            // Names must be unique across all subscribers of any type; a repeat throws before
            // anything is added.
            foreach (InputData data in inputDataSubscribed)
            {
                if (data.name == name)
                {
                    throw new Exception("Two elements trying to subscribe to BSInputManager with the same name, name: " + name);
                }
            }
            InputData newInputData = new InputData();
            newInputData.name = name;
            newInputData.inputType = inputType;
            newInputData.mouseInputType = mouseInput;
            newInputData.key = key;
            newInputData.priority = priority;
            newInputData.callback = callback;
            newInputData.OnFocusLost = OnFocusLost;

            // Dispatch order comes from priority, not from this insertion order.
            inputDataSubscribed.Add(newInputData);
        }

        public void UnSubscribe(string name)
        {
            // Removes only the first entry with the name; the break leaves the loop right after
            // the removal, since enumerating a modified List throws. An unknown name does nothing.
            foreach (InputData data in inputDataSubscribed)
            {
                if (data.name == name)
                {
                    inputDataSubscribed.Remove(data);
                    break;
                }
            }
        }

        /// <summary>
        /// Called from a callback to keep lower-priority subscribers from receiving the current
        /// event.
        /// </summary>
        public void ConsumeInput()
        {
            cancelInputDatas = true;
        }

        /// <summary>
        /// Writes the most recent saved level straight into the field, so no OnChangePriority, no
        /// focus loss and no push happen; with an empty stack it does nothing.
        /// </summary>
        public void SetPreviousPriorityLevel()
        {
            int previousPriorityIndex = priorityLevelTrace.Count - 1;
            if (previousPriorityIndex >= 0)
            {
                _minPriorityLevel = priorityLevelTrace[previousPriorityIndex];
                priorityLevelTrace.RemoveAt(previousPriorityIndex);
            }
        }

        /// <summary>
        /// Returns true if priority level is higher or equal than 30
        /// </summary>
        public bool IsInputBlockedByUI()
        {
            return _minPriorityLevel >= InputPriority.UI;
        }

        public bool IsInputAllowed
        {
            get
            {
                return !inputCooldown;
            }
        }

        /// <summary>
        /// Stopping by name before restarting makes a new cooldown replace a running one, extending
        /// the block to a full period from now; the string form of StartCoroutine is what allows
        /// the stop by name.
        /// </summary>
        public void InputCoolDown()
        {
            StopCoroutine("inputCoolDown_cor");
            StartCoroutine("inputCoolDown_cor", bShooterData.inputCooldownSeconds);
        }

        #region CoroutineCallback
        /// <summary>
        /// Unscaled time keeps the cooldown independent of Time.timeScale; the do-while waits at
        /// least one frame even when t is zero.
        /// </summary>
        protected IEnumerator inputCoolDown_cor(float t)
        {
            inputCooldown = true;
            float init = Time.unscaledTime;
            do
            {
                yield return new WaitForEndOfFrame();
            }
            while (Time.unscaledTime < init + t);
            inputCooldown = false;
        }
        #endregion

        protected void DispatchInPutDatas(InputType inputType, InputMouseType mouseInputType = InputMouseType.MouseClick)
        {

            // Gathers subscribers of this type whose key went down this frame or whose mouse type
            // matches, at or above the minimum level.
            List<InputData> inputsToNotify = new List<InputData>();
            foreach (InputData data in inputDataSubscribed)
            {
                if (data.inputType == inputType)
                {
                    bool sameKeyboardInput = inputType == InputType.Keyboard && Input.GetKeyDown(data.key);
                    bool sameMouseInput = inputType == InputType.Mouse && data.mouseInputType == mouseInputType;
                    if (sameKeyboardInput || sameMouseInput)
                    {
                        if (data.priority >= _minPriorityLevel)
                        {
                            inputsToNotify.Add(data);
                        }
                    }
                }
            }
            // Returning here leaves cancelInputDatas as it is, so a pending cancel carries to the
            // next dispatch that has receivers.
            if (inputsToNotify.Count == 0)
            {
                return;
            }
            // Highest priority first; List.Sort is not stable, so equal priorities have no fixed
            // order.
            inputsToNotify.Sort((id1, id2) => -id1.priority.CompareTo(id2.priority));

            InputData inputData;
            Vector3 auxLastMousePos;
            int i = 0;
            bool mouseUp = Input.GetMouseButtonUp(0);
            while (!cancelInputDatas && i < inputsToNotify.Count)
            {
                inputData = inputsToNotify[i];
                auxLastMousePos = CursorPos;
                // On a release frame callbacks get lastMousePos, the cursor stored after the
                // latest MouseMove dispatch, rather than this frame's cursor.
                if (mouseUp)
                    auxLastMousePos = lastMousePos;
                inputData.callback(inputData, auxLastMousePos);
                i++;

            }
            // Cleared so a consumed event does not cancel a later one.
            cancelInputDatas = false;
        }

        protected void RaiseOnFocusLost()
        {
            foreach (InputData data in inputDataSubscribed)
            {
                // Only strictly lower priorities lose focus; subscribers at exactly the new level
                // keep it.
                if (data.priority < _minPriorityLevel)
                {
                    if (data.OnFocusLost != null)
                        data.OnFocusLost();
                }
            }
        }
    }
}
