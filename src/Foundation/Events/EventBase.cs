/*
 * Base for named events whose name is fixed at construction; Is compares that name
 * case-sensitively against the given one.
 */
namespace Foundation.Events {

    public abstract class EventBase {
        private string name;

        public EventBase(string name) {
            this.name = name;
        }

        public string GetName() {
            return name;
        }

        public bool Is(string name) {
            return (this.name == name);
        }
    }
}
