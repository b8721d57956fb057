/*
 * Editor panel for one inclusive sub-condition (GameConditionData) of a BSGameConditionBase.
 * initInclusiveCondition must run first: it stores the data and its parent, writes the mode,
 * operator symbol and number into the widgets, and builds bubble toggles only when the mode uses
 * bubbles. The buttons cycle the mode and the operator, toggles add or remove bubble ids, and the
 * number field accepts only integers; every edit writes straight into the shared data object.
 * Deleting takes two presses within deselectButtonDelay, and the up and down buttons keep the list
 * order and the sibling order in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * @brief Menu to edit inclusive conditions of exclusive conditions
 */
namespace ElmeNex.BubbleShooter {
    public class InclusiveConditionEditorView : BubbleShooterMonoBehaviour {

        // When inclusive condition is deleted and view destroyed
        public event Action OnInclusiveConditionDeleted;

        /// <summary>
        /// Holds the bubble toggles; it is hidden whenever the current mode uses no bubbles.
        /// </summary>
        [SerializeField]
        private ScrollRect scroll;

        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Text cModeButtonText;

        [SerializeField]
        private Text cOpButtonText;

        [SerializeField]
        private InputField numberInput;

        /// <summary>
        /// deletePressed arms the two-press delete; scrollFilled is set once any toggle exists so
        /// the toggles are never built twice.
        /// </summary>
        protected bool deletePressed, scrollFilled;

        protected GameConditionData _gameCondData;

        protected BSGameConditionBase _exclusiveCondition;

        protected List<BubbleElement> bubbleButtons = new List<BubbleElement>();

        /// <summary>
        /// Seconds the first delete press stays armed.
        /// </summary>
        protected float deselectButtonDelay = 1.5f;

        public void initInclusiveCondition(GameConditionData condData, BSGameConditionBase condition) {
            _gameCondData = condData;
            _exclusiveCondition = condition;

            // update button text
            cModeButtonText.text = _gameCondData.cMode.ToString().ToLower();
            cOpButtonText.text = getOpSymbol(_gameCondData.cOperator);
            numberInput.text = _gameCondData.number.ToString();

            // For modes without bubbles the toggle list is never built here; it is built later if
            // OnButtonCModePressed switches to a bubble mode.
            if (gameConditionModeUsesBubbles()) {
                // Fill scroll view
                fillScrollBubbles();
            } else {
                scroll.gameObject.SetActive(false);
            }
        }

        protected override void OnDisable() {
            base.OnDisable();
            // Reads _gameCondData, so it relies on initInclusiveCondition having run; bubble ids
            // are cleared so a mode that uses no bubbles keeps no ids left over from an earlier
            // mode.
            if (!gameConditionModeUsesBubbles()) {
                _gameCondData.bubbleIds.Clear();
            }
        }

        // Clicked bubble button
        protected void OnClickBubble(int bId) {
            // Cooldown to avoid double input
            inputManager.InputCoolDown();

            // An id already present is removed and a missing one is added, so this path never
            // stores duplicates.
            if (_gameCondData.bubbleIds.Contains(bId)) {
                _gameCondData.bubbleIds.Remove(bId);
            } else {
                _gameCondData.bubbleIds.Add(bId);
            }
        }

        public void OnButtonCModePressed() {
            // Cooldown to avoid double input
            inputManager.InputCoolDown();

            _gameCondData.cMode = _gameCondData.cMode.NextEnumValue();
            
            // update button text
            cModeButtonText.text = _gameCondData.cMode.ToString().ToLower();

            // The scroll is shown again on returning to a bubble mode and is filled only the first
            // time, so later switches reuse the existing toggles.
            if (gameConditionModeUsesBubbles()) {
                scroll.gameObject.SetActive(true);

                if (!scrollFilled) {
                    // Fill scroll view
                    fillScrollBubbles();
                }
            } else {
                scroll.gameObject.SetActive(false);
            }
        }

        public void OnButtonCOpPressed() {
            // Cooldown to avoid double input
            inputManager.InputCoolDown();

            _gameCondData.cOperator = _gameCondData.cOperator.NextEnumValue();
            
            // update button text
            cOpButtonText.text = getOpSymbol(_gameCondData.cOperator);
        }

        // Only accepts int
        public void OnNumberChanged(string newNumber) {
            int parsedNumber;
            // Input that does not parse, such as "", "-" or "12a", leaves number unchanged; "-5"
            // stores -5.
            if (int.TryParse(newNumber, out parsedNumber)) {
                _gameCondData.number = parsedNumber;
            }
        }

        public void OnButtondeletePressed() {
            Debug.Log("OnButtondeletePressed");
            // A second press while still armed removes the data from the parent list, raises the
            // event and destroys this panel; a first press only arms it.
            if (deletePressed) {
                _exclusiveCondition.inclusiveConditions.Remove(_gameCondData);
                if (OnInclusiveConditionDeleted != null) {
                    OnInclusiveConditionDeleted();
                }
                Destroy(gameObject);
            } else {
                deletePressed = true;
                // Started by name, so the string has to match the coroutine method's name.
                StartCoroutine("DeactivateDeletePressed");
            }
        }

        public void OnButtonUpPressed() {
            _exclusiveCondition.inclusiveConditions.MoveUp(_gameCondData);
            
            // Moves the panel by one sibling slot so the on-screen order mirrors the list move.
            transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
        }

        public void OnButtonDownPressed() {
            _exclusiveCondition.inclusiveConditions.MoveDown(_gameCondData);
            
            // Same as OnButtonUpPressed, one slot later.
            transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
        }

        /**
         * @brief Delete button must be pressed twice for the action to take place
         */
        protected IEnumerator DeactivateDeletePressed() {
            // After the delay the arm is cleared, so a second press arriving later starts the
            // cycle again.
            yield return new WaitForSeconds(deselectButtonDelay);
            deletePressed = false;
        }

        /**
         * @brief Fill scroll view with bubble toggle buttons
         */
        protected void fillScrollBubbles() {
            BubbleData bData;
            BubbleElementToggle bElement;

            // Instantiate a new toggle element for each type of bubble that can be in the map
            for (int i = 0; i < bShooterData.data.Count; i++) {
                bData = bShooterData.data[i];
                // Only bubble types that can be in the map and have a toggle prefab get a button.
                if (bData.canBeInMap && bData.bubbleMenuToggleElement != null) {
                    scrollFilled = true;

                    // instantiate
                    bElement = Instantiate(bData.bubbleMenuToggleElement);
                    bElement.bData = bData;
                    bElement.transform.SetParent(scroll.content);
                    // Fix to -> Has become smaller when using it on LevelEditorV2
                    bElement.transform.localScale = Vector3.one;
                    bubbleButtons.Add(bElement);

                    // Preselects toggles whose ids are already in the data, so the view reflects
                    // the saved state.
                    if (_gameCondData.bubbleIds.Contains(bElement.bubbleId)) {
                        // set selected
                        bElement.Select();
                    }

                    // When bubble button clicked
                    bElement.OnClickCallback += OnClickBubble;
                }
            }
        }

        private string getOpSymbol(BubbleGameConditionOperator op) {
            switch (op) {
                case BubbleGameConditionOperator.EQUAL_OR_LESSTHAN:
                    return "<=";
                case BubbleGameConditionOperator.EQUAL_OR_MORETHAN:
                    return ">=";
                case BubbleGameConditionOperator.DIFFERENT:
                    return "!=";
                case BubbleGameConditionOperator.LESSTHAN:
                    return "<";
                case BubbleGameConditionOperator.EQUALS:
                    return "=";
                // Any operator not listed above shows as ">".
                default:
                    return ">";
            }
        }

        /// <summary>
        /// True for the five listed modes; any other mode uses no bubbles and hides the scroll.
        /// </summary>
        private bool gameConditionModeUsesBubbles() {
            bool usesBubbles = false;

            switch (_gameCondData.cMode) {
                case BubbleGameConditionMode.BUBBLES_IN_SCENE:
                    usesBubbles = true;
                    break;
                case BubbleGameConditionMode.BULLETS:
                    usesBubbles = true;
                    break;
                case BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES:
                    usesBubbles = true;
                    break;
                case BubbleGameConditionMode.MATCHED_BUBBLES:
                    usesBubbles = true;
                    break;
                case BubbleGameConditionMode.ORPHAN_BUBBLES:
                    usesBubbles = true;
                    break;
            }

            return usesBubbles;
        }
    }
}
