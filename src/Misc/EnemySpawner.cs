using Innovation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using TestOverheadGame.Entities.EnemyEntities;
using TestOverheadGame.Entities.Enemies;

namespace TestOverheadGame.Misc
{
    /// <summary>
    /// Spawns one enemy every timeBetweenSpawns, choosing between a random mover and a straight
    /// mover, and tracks the enemies until they are flagged for removal.
    /// </summary>
    public class EnemySpawner
    {
        public MyComponentCollection EnemyList
        {
            get { return enemyList; }
            set { enemyList = value; }
        }

        MyComponentCollection enemyList;

        private int levelDiff;
        private int currLevel;
        private int gridLength;
        private TimeSpan timeBetweenSpawns;
        private float transitionPosition;
        Grid grid;

        SoundEffect troggleSFX;
        Screen parent;

        public bool doNotUpdate;

        public EnemySpawner(int levelDiff, int currLevel, Grid grid, Screen parent)
        {
            doNotUpdate = false;
            this.levelDiff = levelDiff;
            this.currLevel = currLevel;
            this.grid = grid;
            this.parent = parent;

            // The spawn gap shrinks by one second for each point of difficulty plus level. For
            // example, levelDiff 2 and currLevel 3 gives 5 seconds, and totals of 9 or more are
            // raised to a 1 second minimum.
            timeBetweenSpawns = TimeSpan.FromSeconds(10 - (levelDiff + currLevel));
            if(timeBetweenSpawns.Seconds <= 0)
            {
                timeBetweenSpawns = TimeSpan.FromSeconds(1);
            }
            enemyList = new MyComponentCollection(new List<Component>(), parent);
            troggleSFX = TOGGlobalGameState.troggleSFX;
            // The timer starts full, so the first enemy appears one full interval after the
            // spawner is created.
            transitionPosition = 1;
        }

        public void update()
        {
            // If updateTransition is still running, then don't spawn more enemies. Else,
            // spawn an enemy and reset the timer.

            // If also it's currently not in a menu and allowed to update
            if(!updateTransition(Engine.GameTime, timeBetweenSpawns) && doNotUpdate == false)
            {
                troggleSFX.Play();
                // Random number will determine if this instance makes a random enemy or a straight moving
                // one.
                double spawnNum = new Random().NextDouble();
                // Enemy random mover
                if (spawnNum < .5)
                {
                    // The speed-related argument is 5 - currLevel, so it reaches zero or goes
                    // negative from level 5 onward.
                    enemyList.add(new EnemyRandomMover(grid, 100, 100,5 - currLevel,
                        "Content/gameArt/enemies/enemy2/enemyRandomAnimation", parent));
                }
                // Enemy straight mover
                else
                {
                    enemyList.add(new EnemyStraightMover(grid, 100, 100,5 - currLevel,
                        "Content/gameArt/enemies/enemy1/enemyStraightAnimation", parent));
                }
                
                // The timer is refilled only after a spawn, so frames with doNotUpdate set leave
                // it at 0 until spawning is allowed again.
                transitionPosition = 1;
            }

            // Remove old enemies that have a flag, from the end so a removal skips none
            for(int i = enemyList.listOfComponents.Count - 1; i >= 0; i--)
            {
                if((enemyList.listOfComponents.ElementAt(i) as Enemy).removeFlag)
                {
                    enemyList.remove(enemyList.listOfComponents.ElementAt(i));
                }
            }
        }

        // Checks to see if the timer is still counting
        private bool updateTransition(GameTime gameTime, TimeSpan time)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition -= transitionDelta;
            if (transitionPosition <= 0)
            {
                // The value is clamped to 0 so that an overshooting frame does not carry a
                // negative remainder into the next interval.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            else
                return true;
        }
    }
}
