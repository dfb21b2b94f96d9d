/*
 * A node in a tree of game clocks that accumulates the delta its parent passes down, scaled by its
 * own factor.
 */
using System.Collections.Generic;

namespace Foundation.Time
{
    public class Timer
    {
        private string name;
        private bool active;
        private float time;
        private float deltaTime;
        private float localScale;
        private Timer parent;
        private List<Timer> children = new List<Timer>();

        
        public Timer(string name, Timer parent, float startTime)
        {
            this.name = name;
            this.parent = parent;
            this.time = startTime;
            this.active = true;
            this.deltaTime = 0;
            this.localScale = 1.0f;
        }

        public string Name { get { return name; } }

        public bool Active { get { return active; } set { active = value; } }
        public float Time { get { return time; } }
        public float DeltaTime { get { return deltaTime; } }
        public float LocalScale { get { return localScale; } set { localScale = value; } }
        public Timer Parent { get { return parent; } }
        public int NumChildren { get { return children.Count; } }

        /// <summary>
        /// Scales dt by LocalScale, or by zero when inactive, and passes the scaled value to every
        /// child before adding it to its own Time. Scales multiply down the tree: with dt 0.02, a
        /// child at 0.5 gets 0.01 and its child at 2 gets 0.02. An inactive node gives its whole
        /// subtree a DeltaTime of 0.
        /// </summary>
        public void Update(float dt)
        {
            dt *= active ? localScale : 0;
            for (int i = 0, l = children.Count; i < l; ++i)
            {
                children[i].Update(dt);
            }

            time += dt;
            deltaTime = dt;
        }

        public void AddChild(Timer child)
        {
            children.Add(child);
        }

        /// <summary>
        /// Removes the first matching reference only.
        /// </summary>
        public void RemoveChild(Timer child)
        {
            children.Remove(child);
        }
    }
}
