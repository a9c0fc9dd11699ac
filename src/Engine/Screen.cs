using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Innovation
{
    /// <summary>
    /// A layer of the game: it joins the end of Engine.ScreenCollection when made, and updates
    /// and draws its own components.
    /// </summary>
    public class Screen
    {
        public string name;

        /// <summary>
        /// The components in the order they joined this screen.
        /// </summary>
        protected internal List<Component> components = new List<Component>();

        public Texture2D blankTexture;
        public SpriteFont defaultFont;

        public bool BlocksUpdate { get; set; }
        public bool BlocksDraw { get; set; }
        public bool BlocksInput { get; set; }

        /// <summary>
        /// Set by the engine each pass when an enabled screen above blocks input.
        /// </summary>
        public bool InputDisabled { get; set; }

        public bool IsInputAllowed
        {
            get { return !InputDisabled; }
        }

        /// <summary>
        /// Set once the screen is disabled; it no longer updates, draws or blocks.
        /// </summary>
        public bool Disabled { get; protected set; }

        public TimeSpan TransitionOnTime { get; set; }
        public TimeSpan TransitionOffTime { get; set; }

        /// <summary>
        /// 1 is fully off, 0 fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        /// <summary>
        /// 0 fully off, 255 fully on; an int, so that new Color(255, 255, 255, TransitionAlpha)
        /// picks one constructor.
        /// </summary>
        public int TransitionAlpha
        {
            get { return (int)(255 * (1 - TransitionPosition)); }
        }

        public Screen(string name)
        {
            this.name = name;
            Engine.ScreenCollection.Add(this);
            LoadContent();
            Initialize();
        }

        public virtual void LoadContent()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update()
        {
            foreach (Component component in components.ToList())
            {
                component.Update();
            }
        }

        /// <summary>
        /// Draws the components that the predicate accepts, by ascending DrawOrder; among equal
        /// DrawOrder the one that joined later is drawn first.
        /// </summary>
        public virtual void Draw(ComponentPredicate cp)
        {
            IEnumerable<Component> ordered = components
                .Select((component, index) => new { component, index })
                .OrderBy(entry => entry.component.DrawOrder)
                .ThenByDescending(entry => entry.index)
                .Select(entry => entry.component)
                .ToList();

            foreach (Component component in ordered)
            {
                if (cp(component))
                {
                    component.Draw();
                }
            }
        }

        /// <summary>
        /// Takes the screen out of the collection at once.
        /// </summary>
        public virtual void Disable()
        {
            Disabled = true;
            Engine.ScreenCollection.Remove(this);
        }

        /// <summary>
        /// Moves TransitionPosition by the elapsed share of time in direction; returns false once
        /// it reaches 0 or 1.
        /// </summary>
        public bool updateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }
    }
}
