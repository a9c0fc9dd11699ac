/*
 * Groups components under one component that loads, updates and draws them in list order. Each
 * added component is passed to DisableComponent before it is stored. Updates to the whole group
 * stop while a screen named "pauseScreen" is in the engine's screen collection, but drawing
 * continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Innovation;
using Microsoft.Xna.Framework;
using TestOverheadGame.Misc;

namespace TestOverheadGame.Misc
{
    public class MyComponentCollection : Component
    {
        public List<Component> listOfComponents;

        public MyComponentCollection(List<Component> listOfComponents, Innovation.Screen parent)
        {
            // The caller's list object itself is stored, so changes made through either reference
            // are seen by both.
            this.listOfComponents = listOfComponents;

        }


        public void add(Component component)
        {
            component.DisableComponent();
            listOfComponents.Add(component);
        }
        public void remove(Component component)
        {
            listOfComponents.Remove(component);
        }

        public void removeAll()
        {
            listOfComponents.Clear();
        }
        public override void Load()
        {
            base.Load();
            for (int i = 0; i < listOfComponents.Count; ++i)
            {
                listOfComponents[i].Load();
            }
        }
        public override void Update()
        {
            base.Update();
            if (!Engine.ScreenCollection.Contains("pauseScreen") && listOfComponents != null)
            {
                for (int i = 0; i < listOfComponents.Count; ++i)
                {
                    listOfComponents[i].Update();
                }

            }

        }
        public override void Draw()
        {
            base.Draw();
            if (listOfComponents != null)
            {
                for (int i = 0; i < listOfComponents.Count; ++i)
                {


                    listOfComponents[i].Draw();


                }
            }
        }
    }
}
