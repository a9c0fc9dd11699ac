namespace Innovation
{
    /// <summary>
    /// A part of a screen that updates and draws with it.
    /// </summary>
    public class Component
    {
        private Screen parent;

        public bool Visible = true;
        public int DrawOrder;

        /// <summary>
        /// Joins the background screen.
        /// </summary>
        public Component()
            : this(Engine.ScreenCollection[0])
        {
        }

        public Component(Screen parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Setting it moves the component from its old screen to the end of the new one.
        /// </summary>
        public Screen Parent
        {
            get { return parent; }
            set
            {
                if (parent != null)
                    parent.components.Remove(this);
                parent = value;
                if (parent != null)
                    parent.components.Add(this);
            }
        }

        public virtual void Load()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Draw()
        {
        }

        /// <summary>
        /// Takes the component out of its screen; whoever holds it may still update and draw it.
        /// </summary>
        public void DisableComponent()
        {
            parent.components.Remove(this);
        }
    }
}
