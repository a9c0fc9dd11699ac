/*
 * Shows a HUD face frame from a shared sprite sheet that normally sits on the Normal frame.
 * playCheerFrame or playFrownFrame switches it to Happy or Sad and arms a 1.5 second countdown.
 * Update drains that countdown each tick through updateTimer, which puts the Normal frame back
 * when it runs out. Draw renders whatever frame is current, stretched into the sprite's rectangle
 * under the resolution transform.
 */
using InnovationEngine.Components.Objects2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using InnovationEngine.Framework.Utilities;
using Innovation;

namespace TestOverheadGame.Entities
{
    public class HUDAnimatedSprite : AnimatedSprite
    {
        /// <summary>
        /// How long a Happy or Sad frame stays up before updateTimer restores Normal.
        /// </summary>
        private TimeSpan TransitionOnTime = TimeSpan.FromSeconds(1.5);
        /// <summary>
        /// Countdown value that runs from 1 down to 0; each play method resets it to 1.
        /// </summary>
        private float transitionPosition = 1;
        private bool timeToAnimateLives;
        /// <summary>
        /// Index into Player.PlayerFrames; its default of 0 is Normal.
        /// </summary>
        private int frameToPlay;
   

        public HUDAnimatedSprite(int x, int y, int width, int height, string filename, Innovation.Screen parent) : base( x,  y,  width,  height,  filename,  parent)
        {
        }

        protected override void Load(string filename)
        {
            // The filename argument is not used; the sheet comes from the shared global game
            // state.
            spriteSheet = Misc.TOGGlobalGameState.animatedHUDSprite;
        }

        public override void Draw()
        {
          
            // A batch with the resolution transform lets posX, posY, width and height be given in
            // virtual-resolution units.
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone,
           null, Resolution.getTransformationMatrix());
            
               
               
                Engine.SpriteBatch.Draw(spriteSheet.Texture,
                    new Rectangle((int)posX,(int)posY,width,height), spriteSheet.SourceRectangle(frameToPlay), Color.White);
                
            

            Engine.SpriteBatch.End();
        }

        public override void Update()
        {
            if (timeToAnimateLives)
            {
                // The countdown only runs after one of the play methods has set the flag.
                updateTimer(Engine.GameTime, TransitionOnTime);
            }
        }

        public void playCheerFrame()
        {
            timeToAnimateLives = true;
            // Picks the frame and restarts the countdown at full length, so a second call during a
            // running countdown extends it.
            frameToPlay = (int)Player.PlayerFrames.Happy;
            transitionPosition = 1;
        }

        public void playFrownFrame()
        {
            timeToAnimateLives = true;
            frameToPlay = (int)Player.PlayerFrames.Sad;
            transitionPosition = 1;
        }

        private bool updateTimer(GameTime gameTime, TimeSpan time)
        {
      
            float transitionDelta;

            // A zero duration makes the delta 1, so one tick finishes the countdown.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition -= transitionDelta;

            if (transitionPosition <= 0)
            {
                // When the countdown expires, the position is reset to 1 and the frame goes back
                // to Normal, ready for the next play call.
                transitionPosition = MathHelper.Clamp(transitionPosition,
                                                    0f, 1f);
                transitionPosition = 1;//basically backToFrame 0
                frameToPlay = (int)Player.PlayerFrames.Normal;
                return false;

            }
            return true;
        }

    }
}
