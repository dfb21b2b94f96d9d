/*
 * Serializable onboarding progress: the ids of completed nodes plus, for unfinished nodes, their
 * state and the conditions not yet done. NodeData takes a snapshot of a NodeContainer, and
 * NodeConditionData records which list and type each pending condition belongs to. All three
 * classes write and read themselves through the backend JSON serializer using fixed keys.
 */
using System.Collections.Generic;
using Backend.Serialization;

namespace Fashionista.Onboarding.Internal {
    public class OnboardingData : IJsonSerializable {
        
        /// <summary>
        /// Finished nodes keep only their id.
        /// </summary>
        public List<string> completedNodes = new List<string>();
        public List<NodeData> uncompletedNodes = new List<NodeData>();

        public void Serialize(IJsonSerializer serializer) {
            serializer.WriteValue(JsonFields.ONBOARDING_COMPLETED_NODES, completedNodes);
            serializer.WriteObject(JsonFields.ONBOARDING_UNCOMPLETED_NODES, uncompletedNodes);
        }

        public void Deserialize(SerializedObject jsonObject) {
            jsonObject.TrySetStringArray(JsonFields.ONBOARDING_COMPLETED_NODES, ref completedNodes, false);
            jsonObject.TrySetArray(JsonFields.ONBOARDING_UNCOMPLETED_NODES, ref uncompletedNodes, false);
        }

    }

    public class NodeData : IJsonSerializable {
        public string Id;
        public int State;
        public List<NodeConditionData> Conditions;

        /// <summary>
        /// Parameterless constructor for deserialization, which fills the fields afterwards.
        /// </summary>
        public NodeData() { }

        /// <summary>
        /// Walks the lists in ListTypes order and skips done conditions, so only pending ones are
        /// saved; state is stored as its int value. Example: Show holding one done condition and
        /// Done holding one pending condition of type T saves a single entry (Done, T).
        /// </summary>
        public NodeData(NodeContainer container) {
            Id = container.Node.Id;
            State = (int)container.State;
            Conditions = new List<NodeConditionData>();

            for (int i = 0; i < NodeContainer.ListTypes.Length; ++i) {
                var nodeType = NodeContainer.ListTypes[i];
                List<NodeCondition> list = null;

                switch (nodeType) {
                    case NodeListType.Show:
                        list = container.Node.ShowConditions;
                        break;
                    case NodeListType.Close:
                        list = container.Node.CloseConditions;
                        break;
                    case NodeListType.Done:
                        list = container.Node.DoneConditions;
                        break;
                }

                if (list != null && list.Count > 0) {
                    for (int x = 0; x < list.Count; ++x) {
                        var condition = list[x];
                        if (condition.Done) {
                            continue;
                        }

                        Conditions.Add(new NodeConditionData(nodeType, condition.Type));
                    }
                }
            }

        }

        /// <summary>
        /// These keys must match Deserialize exactly.
        /// </summary>
        public void Serialize(IJsonSerializer serializer) {
            serializer.WriteValue("id", Id);
            serializer.WriteValue("s", State);
            serializer.WriteObject("cns", Conditions);
        }

        public void Deserialize(SerializedObject jsonObject) {
            jsonObject.TrySetValue("id", ref Id);
            jsonObject.TrySetValue("s", ref State);
            jsonObject.TrySetArray("cns", ref Conditions, false);
        }
    }

    public class NodeConditionData : IJsonSerializable {
        public NodeListType ListType;
        public NodeConditionType Type;

        public NodeConditionData() { }

        public NodeConditionData(NodeListType listType, NodeConditionType conditionType) {
            ListType = listType;
            Type = conditionType;
        }

        /// <summary>
        /// Enums are written as ints and cast back in Deserialize, so changing enum values changes
        /// how saved data is read.
        /// </summary>
        public void Serialize(IJsonSerializer serializer) {
            serializer.WriteValue("lt", (int)ListType);
            serializer.WriteValue("t", (int)Type);
        }

        public void Deserialize(SerializedObject jsonObject) {
            // Values are read into int locals that start at 0 and are then cast to the enum types.
            int intListType = 0;
            jsonObject.TrySetValue("lt", ref intListType);
            ListType = (NodeListType)intListType;

            int intType = 0;
            jsonObject.TrySetValue("t", ref intType);
            Type = (NodeConditionType)intType;
        }
    }
}
