/*
 * Wraps an onboarding node with its runtime state and reads its three condition lists (Show,
 * Close, Done), each with its own completion mode. GetConditionList hands out one list per call
 * from a flag set. FindAll scans the lists the current state allows, collects the conditions of
 * one type that still need checking and returns which lists contributed. ListTypes fixes the order
 * Show, Close, Done used here and when saving.
 */
using System.Collections.Generic;

namespace Fashionista.Onboarding.Internal {
    public class NodeContainer {
        public NodeContainer(OnboardingNode node) {
            Node = node;
            State = NodeState.Inactive;
        }

        internal static NodeListType[] ListTypes = new []{ NodeListType.Show, NodeListType.Close, NodeListType.Done };

        public NodeState State;

        public OnboardingNode Node;

        /// <summary>
        /// Takes one flag from listToGet per call, in the order Show, Close, Done, and reports it
        /// in currentList. Example: Show|Done returns the Show list and leaves Done; the next call
        /// returns the Done list and leaves None, after which null is returned.
        /// </summary>
        public NodeCondition[] GetConditionList(ref NodeListCompletion completion, ref NodeListType listToGet, out NodeListType currentList) {
            if (listToGet == NodeListType.None) {
                currentList = listToGet;
                return null;
            }

            NodeListType type;
            if ((listToGet & NodeListType.Show) == NodeListType.Show) {
                type = NodeListType.Show;
            } else if ((listToGet & NodeListType.Close) == NodeListType.Close) {
                type = NodeListType.Close;
            } else {
                type = NodeListType.Done;
            }

            currentList = type;
            listToGet &= ~type;

            return GetListByFlag(type, ref completion).ToArray();
        }

        /// <summary>
        /// Sets completion as a side effect; for None it returns null and leaves completion
        /// unchanged.
        /// </summary>
        List<NodeCondition> GetListByFlag(NodeListType list, ref NodeListCompletion completion) {
            switch (list) {
                case NodeListType.Show:
                    completion = Node.ShowConditionsCompletion;
                    return Node.ShowConditions;
                case NodeListType.Close:
                    completion = Node.CloseConditionsCompletion;
                    return Node.CloseConditions;
                case NodeListType.Done:
                    completion = Node.DoneConditionsCompletion;
                    return Node.DoneConditions;
                default:
                case NodeListType.None:
                    return null;
            }
        }

        public NodeListType FindAll(NodeConditionType type, bool overrideDone, bool resetable, List<NodeCondition> conditionsToCheck) {
            NodeListType result = NodeListType.None;

            // Finished nodes add no conditions.
            if (State == NodeState.Done) {
                return result;
            }
            
            for (int x = 0; x < ListTypes.Length; x++) {
                NodeListCompletion completion = NodeListCompletion.None;
                NodeListType listType = ListTypes[x];
                // Show is skipped while already showing unless resetable; Close needs a node that
                // has been shown (not Inactive or Closed); Done is skipped before showing unless
                // the node allows DoneBeforeShown.
                if (listType == NodeListType.Show && State == NodeState.Showing && !resetable) {
                    continue;
                } else if (listType == NodeListType.Close && (State == NodeState.Inactive || State == NodeState.Closed)) {
                    continue;
                } else if (listType == NodeListType.Done && State == NodeState.Inactive && !Node.DoneBeforeShown) {
                    continue;
                }

                var conditions = GetListByFlag(listType, ref completion).ToArray();

                // A list counts as matched when it added at least one condition.
                int lastCount = conditionsToCheck.Count;

                for (int i = 0; i < conditions.Length; ++i) {
                    var condition = conditions[i];

                    // A condition that is already done is still collected when overrideDone is
                    // set, or when the node is showing and resetable was requested.
                    if (!ConditionCheck(type, overrideDone, State == NodeState.Showing && resetable, conditionsToCheck, completion, condition)) {
                        break;
                    }
                }

                if (lastCount != conditionsToCheck.Count) {
                    result |= listType;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false to stop scanning the rest of the list. In ByOrder mode, a pending
        /// condition of another type blocks everything after it, and the first matching condition
        /// is added and ends the scan. Example with [A done, B pending, C pending]: looking for C
        /// stops at B with nothing added; looking for B adds B and stops. Other modes add every
        /// matching condition and never stop.
        /// </summary>
        private static bool ConditionCheck(NodeConditionType type, bool overrideDone, bool resetable, List<NodeCondition> conditionsToCheck, NodeListCompletion completion, NodeCondition condition) {
            switch (completion) {
                case NodeListCompletion.ByOrder:
                    if (condition.Type != type && !condition.Done) {
                        return false;
                    }

                    if (condition.Type == type) {
                        if (overrideDone || !condition.Done || resetable || !condition.Done) {
                            conditionsToCheck.Add(condition);

                            //can't proceed if its in order
                            return false;
                        }
                    }
                    break;
                case NodeListCompletion.None:
                case NodeListCompletion.All:
                case NodeListCompletion.Any:
                default:
                    if (condition.Type == type) {
                        if (overrideDone || !condition.Done || resetable || !condition.Done) {
                            conditionsToCheck.Add(condition);
                        }
                    }
                    break;
            }

            return true;
        }

    }
}
