/*
 * Decides which linked bubbles may join a match and whether a finished match counts. Awake copies
 * the inspector lists of AND (required) and OR (optional) pair conditions into dictionaries keyed
 * by bubble id. IsRequiredMatch and IsOptionalMatch look pairs up in those dictionaries, and
 * TestLinks uses them to filter candidate neighbours. ValidMatch instead reads the lists directly
 * and walks consecutive pairs of the match. Awake has to run before the lookup methods, or the
 * dictionaries are empty and no pair matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/**
 * Bubble match condition class
 */
namespace ElmeNex.BubbleShooter {
    /// <summary>
    /// One pair rule: bubbles with bubbleId may pair with any id in bubbleIds.
    /// </summary>
    [Serializable]
    public class BubbleMatchCondition {
        public int bubbleId;
        public List<int> bubbleIds;
    }

    public class BSMatchConditionBase : BubbleShooterMonoBehaviour {
        [Header("Conditions")]
        public List<BubbleMatchCondition> conditionsAND = new List<BubbleMatchCondition>();
        public List<BubbleMatchCondition> conditionsOR = new List<BubbleMatchCondition>();

        [Header("Configuration")]
        public int ammountToMatch = 3;

        /// <summary>
        /// Filled once in Awake and keyed by each condition's bubbleId.
        /// </summary>
        protected Dictionary<int, List<int>> conditionsANDById = new Dictionary<int, List<int>>();
        protected Dictionary<int, List<int>> conditionsORbyId = new Dictionary<int, List<int>>();

        protected override void Awake() {
            base.Awake();

            foreach (var cond in conditionsAND) {
                // Dictionary.Add throws on a repeated key, so a bubbleId may appear only once in
                // conditionsAND and only once in conditionsOR.
                conditionsANDById.Add(cond.bubbleId, cond.bubbleIds);
            }

            foreach (var cond in conditionsOR) {
                conditionsORbyId.Add(cond.bubbleId, cond.bubbleIds);
            }
        }

        public virtual List<Bubble> TestLinks(List<Bubble> mainList, int bubbleId, List<Bubble> links) {
            int i = 0;
            // Iterates backwards so RemoveAt does not skip the element that shifts into the freed
            // index.
            for (i = links.Count - 1; i >= 0; i--) {
                // A link is dropped if it is already in mainList or if its id fits neither a
                // required nor an optional pair with bubbleId; links is edited in place and the
                // same instance is returned.
                if (mainList.Contains(links[i]) || (!IsRequiredMatch(links[i].bubbleId, bubbleId) && !IsOptionalMatch(links[i].bubbleId, bubbleId))) {
                    links.RemoveAt(i);
                    continue;
                }
            }
            return links;
        }

        public bool IsRequiredMatch(int bubbleIdA, int bubbleIdB) {
            // Only the first key found is consulted: when bubbleIdA has an entry, bubbleIdB's
            // entry is ignored. With 1 mapped to [2] and 3 mapped to [1], IsRequiredMatch(1, 3)
            // returns false because 1's list lacks 3.
            if (conditionsANDById.ContainsKey(bubbleIdA)) {
                return conditionsANDById[bubbleIdA].Contains(bubbleIdB);
            } else if (conditionsANDById.ContainsKey(bubbleIdB)) {
                return conditionsANDById[bubbleIdB].Contains(bubbleIdA);
            }
            return false;
        }

        public bool IsOptionalMatch(int bubbleIdA, int bubbleIdB) {
            if (conditionsORbyId.ContainsKey(bubbleIdA)) {
                return conditionsORbyId[bubbleIdA].Contains(bubbleIdB);
            } else if (conditionsORbyId.ContainsKey(bubbleIdB)) {
                return conditionsORbyId[bubbleIdB].Contains(bubbleIdA);
            }
            return false;
        }

        /// <summary>
        /// Compares only neighbours match[j] and match[j + 1], so the order of the list decides
        /// which pairs are tested.
        /// </summary>
        public bool ValidMatch(List<Bubble> match) {
            if (match.Count < ammountToMatch) return false;
            int i = 0, j = 0;
            bool valid = false;
            BubbleMatchCondition cond = null;
            List<BubbleMatchCondition> completeConditions = null;
            // When required match conditions exist, the match is valid once every one of them is met by a pair in the match
            if (conditionsAND.Count > 0) {
                // Working copy from which each required condition is removed once some adjacent
                // pair meets it.
                completeConditions = new List<BubbleMatchCondition>(conditionsAND);
                for (j = 0; j < match.Count - 1; j++) {
                    for (i = conditionsAND.Count - 1; i >= 0; i--) {
                        cond = conditionsAND[i];
                        if ((cond.bubbleId == match[j].bubbleId && cond.bubbleIds.Contains(match[j + 1].bubbleId)) || ((cond.bubbleId == match[j + 1].bubbleId && cond.bubbleIds.Contains(match[j].bubbleId)))) {
                            if (completeConditions.Contains(cond)) {
                                completeConditions.Remove(cond);
                            }
                            continue;
                        }
                    }
                }
                // With two AND conditions, both must be met by some adjacent pair; if either is
                // unmet, the method does not return false but falls through to the optional check.
                if (completeConditions.Count == 0) {
                    valid = true;
                } else {
                    valid = false;
                }
                if (valid) return true;
            }

            // Otherwise we look for pairs in the match that fit one of the optional conditions
            valid = false;
            // Each adjacent pair removes at most one OR condition, then breaks to the next pair.
            completeConditions = new List<BubbleMatchCondition>(conditionsOR);
            for (j = 0; j < match.Count - 1; j++) {
                for (i = completeConditions.Count - 1; i >= 0; i--) {
                    cond = completeConditions[i];
                    // Make sure that id is in the condition for a and in bubbleIds for b and complementary.
                    if ((cond.bubbleId == match[j].bubbleId && cond.bubbleIds.Contains(match[j + 1].bubbleId)) || (cond.bubbleId == match[j + 1].bubbleId && cond.bubbleIds.Contains(match[j].bubbleId))) {
                        completeConditions.Remove(cond);
                        break;
                    }
                }
                // If the conditions list has got less conditions than the original list, we got one match
                if (completeConditions.Count < conditionsOR.Count) {
                    valid = true;
                } else {
                    valid = false;
                }
            }
            return valid;
        }
    }
}
