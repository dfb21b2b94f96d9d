/*
 * An Npc is a User whose userData holds NpcData. Its two properties read the doll preset name and
 * story-character flag straight from that data, and its constructors pass straight through to
 * User.
 */
using Backend.Users;
using Fashionista.Collections;
using Fashionista.Assets;
using Backend.Serialization;
using Backend.Requests;

namespace Fashionista.Users
{
    public class Npc : User, IJsonSerializable
    {

        public Npc()
            : base()
        {

        }

        public Npc(NpcData npcData)
            : base(npcData)
        {

        }

        public Npc(NpcData npcData, UserLookSlot[] existingLookSlots)
            : base(npcData, existingLookSlots)
        {

        }

        public string DollPreset
        {
            get { return (userData as NpcData).dollPreset; }
        }

        public bool IsStoryCharacter
        {
            get { return (userData as NpcData).storyCharacter; }
        }
    }
}
