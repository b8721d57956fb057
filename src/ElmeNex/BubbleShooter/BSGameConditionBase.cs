/*
 * Serializable data for a game condition: a typed, named condition holding an ordered list of
 * sub-conditions, each pairing a mode and an operator with a number and a list of bubble ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/**
 * Bubble game condition class
 */

namespace ElmeNex.BubbleShooter {
    /**
     * @brief Secondary conditions inside an exclusive condition
     */
    [Serializable]
    public class GameConditionData {

        public BubbleGameConditionMode cMode;

        public BubbleGameConditionOperator cOperator;

        public int number;

        public List<int> bubbleIds = new List<int>();
    }

    [Serializable]
    public class BSGameConditionBase {

        public BubbleGameConditionType conditionType;

        public string name = "condition";

        [SerializeField]
        public List<GameConditionData> inclusiveConditions = new List<GameConditionData>();
    }
}
