/*
 * A grid-based player character. Each Update reads input unless the player is waiting to respawn,
 * queues at most one move per press, then applies the first queued move and picks a walking frame.
 * Space or A with no queued move munches: it sends the grid position to the level's callback and
 * starts a 75 ms countdown that steps through chomp frames. While a LoseLifeInfoScreen exists, the
 * sad frame shows instead. A second countdown spaces button presses apart. LoadContent must run
 * before the sound methods, because the effects stay null until it does.
 */
using System;
using System.Linq;
using SpriteSheetRuntime;
using InnovationEngine.Components.Objects2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Innovation;

namespace TestOverheadGame
{
    internal class Player : GridChar
    {
        /// <summary>
        /// Called with the player's grid position on each munch; it may be null.
        /// </summary>
        private PlayerMunchCallBack playerMunchLevelCallback;
        /// <summary>
        /// Munch animation timer: set to 1 on a munch and drained to 0 over munchAnimationTime, so
        /// one munch runs about 75 ms.
        /// </summary>
        private float transitionPosition = 0;
        /// <summary>
        /// Either "right" or "left". Only horizontal presses change it, so vertical moves keep the
        /// last facing when picking mirrored frames.
        /// </summary>
        private string lookDir = "right";
        private int playerLives;
        public int PlayerLives
        {
            get
            {
                return playerLives;
            }
            set
            {
                playerLives = value;
            }
        }

        /// <summary>
        /// While true, input is ignored, queued moves are dropped and the player is not drawn.
        /// </summary>
        public bool needsRespawn = false;

        private TimeSpan munchAnimationTime = TimeSpan.FromSeconds( 0.075);

        /// <summary>
        /// The button-push gate. After a press the gate value is set to 1, and each check drains
        /// 0.001 s worth. At 60 fps one check subtracts about 16.67, so the gate reopens on the
        /// very next check.
        /// </summary>
        private TimeSpan timeBetweenButtonPushes = TimeSpan.FromSeconds(0.001);
        /// <summary>
        /// Starting at 1 means the first check drains it to at or below 0, which opens the gate.
        /// </summary>
        private float transitionPositionButtonPush = 1;

        private SoundEffect munchGoodSoundEffect;
        private SoundEffect munchBadSoundEffect;

        /// <summary>
        /// The sprite sheet's frames in order; frameToPlay takes them as ints.
        /// </summary>
        public enum PlayerFrames
        {
            /// <summary>
            /// Left-facing frames are the Reverse variants. Reverse on its own is the left-facing
            /// counterpart of Normal, as handleInput uses it.
            /// </summary>
            Normal, Chomp, Happy, FootUp, Reverse, Sad, Close, PlayerChompHalf,
            ChompReverse, HappyReverse, FootUpReverse, SadReverse, CloseReverse, PlayerChompHalfReverse
        }

        public Player(PlayerMunchCallBack playerMunchLevelCallbackIn, Grid gridIn, int lifeAmount, int startPosX, int startPosY,
            int width, int height, string spriteFilename, Screen parent)
            : base(gridIn, startPosX, startPosY, width, height, spriteFilename, parent)
        {
            // A null argument is kept as null and reaches the null check in raisePlayerMunchCallBack.
            playerMunchLevelCallback = playerMunchLevelCallbackIn;
            // Lives are stored as given, with no range check.
            playerLives = lifeAmount;
        }

        protected override void Load(string filename)
        {
            // The filename argument is not used; the sheet comes from shared global state.
            spriteSheet = Misc.TOGGlobalGameState.playerSpriteSheet;
        }

        public void decreasePlayerLives()
        {
            // There is no lower bound, so the count can go below zero if callers keep
            // decrementing.
            playerLives--;
        }

        public override void Update()
        {
            base.Update();

            // handleInput runs first and sets a frame. When a move is queued, the block below then
            // overwrites that frame with a walking frame.
            if (!needsRespawn)
            {
                handleInput();
            }
            else
            {
                // Moves queued before a death are discarded so they are not replayed after
                // respawn.
                moveList.Clear();
            }
            // Only the head of moveList is acted on here. Up and Down keep the current facing,
            // while Left and Right force the matching frame.
            if (moveList.Count > 0)
            {

                if (moveList.ElementAt(0) == MoveDirections.Up)
                {
                    // Negative y moves toward the top of the grid.
                    moveCharY(-1);
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.FootUp;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.FootUpReverse;
                    }
                }
                else if (moveList.ElementAt(0) == MoveDirections.Down)
                {
                    moveCharY(1);
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.FootUp;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.FootUpReverse;
                    }
                }
                else if (moveList.ElementAt(0) == MoveDirections.Left)
                {
                    moveCharX(-1);
                    frameToPlay = (int)PlayerFrames.FootUpReverse;
                }
                else if (moveList.ElementAt(0) == MoveDirections.Right)
                {
                    moveCharX(1);
                    frameToPlay = (int)PlayerFrames.FootUp;
                }
            }

          
        }

        public override void Draw()
        {
            // The player is invisible while waiting to respawn.
            if (!needsRespawn)
            {
                base.Draw();
            }
        }

        /// <summary>
        /// Each call drains the button-push gate, so handleInput can advance it up to four times in
        /// one update.
        /// </summary>
        private bool lastButtonPushTimeCheck()
        {
            return updateTransitionButtonPush(Engine.GameTime, timeBetweenButtonPushes);
        }
        private void handleInput()
        {
            // The flag stops further checks once one action is taken. That allows at most one
            // action per update, in priority order Up, Down, Left, Right, then munch.
            bool inputHandled = false;

            if (lastButtonPushTimeCheck() && GamepadDevice.checkNoOtherButtonPressed(gamePad))
            {
                if (keyboard.WasKeyPressed(Keys.W) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickUp)
                    || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadUp))
                {
                    moveList.Add(MoveDirections.Up);
                    // Re-arms the gate so the next move press has to wait for it to drain again.
                    transitionPositionButtonPush = 1f;
                    inputHandled = true;
                }
            }
            if (!inputHandled && lastButtonPushTimeCheck() && GamepadDevice.checkNoOtherButtonPressed(gamePad))
            {
                if (keyboard.WasKeyPressed(Keys.S) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickDown)
                    || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadDown))
                {
                    moveList.Add(MoveDirections.Down);
                    transitionPositionButtonPush = 1f;
                    inputHandled = true;
                }
            }
            if (!inputHandled && lastButtonPushTimeCheck() && GamepadDevice.checkNoOtherButtonPressed(gamePad))
            {
                if (keyboard.WasKeyPressed(Keys.A) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickLeft)
                    || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadLeft))
                {
                    moveList.Add(MoveDirections.Left);
                    transitionPositionButtonPush = 1f;
                    // Horizontal presses are the only place facing changes.
                    lookDir = "left";
                    inputHandled = true;
                }
            }
            if (!inputHandled && lastButtonPushTimeCheck() && GamepadDevice.checkNoOtherButtonPressed(gamePad))
            {
                if (keyboard.WasKeyPressed(Keys.D) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickRight)
                    || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadRight))
                {
                    moveList.Add(MoveDirections.Right);
                    transitionPositionButtonPush = 1f;
                    lookDir = "right";
                    inputHandled = true;
                }
            }
            if (!inputHandled && (keyboard.WasKeyPressed(Keys.Space) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A)))
            {
                // A munch is refused while a move is still queued.
                if (moveList.Count() == 0)
                {
                    // The level receives the current grid cell and decides the outcome.
                    raisePlayerMunchCallBack(new PlayerMunchEventArgs(positionOnGrid));
                    // Starts the chomp countdown that the banded frame selection below reads.
                    transitionPosition = 1f;
                    inputHandled = true;
                }
            }
            // With no action this update, the idle frame for the current facing is set. The
            // animation code below can still override it.
            if (!inputHandled)
            {
                if (lookDir.Equals("right"))
                {
                    frameToPlay = (int)PlayerFrames.Normal;
                }
                else
                {
                    frameToPlay = (int)PlayerFrames.Reverse;
                }
            }

            //limit how quickly player's looks can transition
            if (updateTransition(Engine.GameTime, munchAnimationTime) && !Engine.ScreenCollection.Contains("LoseLifeInfoScreen"))
            {
                // Bands are tested in order, so 0.8 to 0.9 goes to the first band. Worked example
                // at 60 fps: the delta is 16.67 / 75, about 0.222, and drain starts in the press
                // frame. The values run 0.778 (Chomp), 0.556 (half), 0.333 and 0.111 (Close), then
                // below 0, which returns false and falls to the idle frame.
                if (transitionPosition >= 0.8 && transitionPosition <= 1)
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalf;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalfReverse;
                    }
                }
                else if (transitionPosition >= 0.6 && transitionPosition < 0.9)
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.Chomp;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.ChompReverse;
                    }
                }
                else if (transitionPosition >= 0.4 && transitionPosition < 0.6)
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalf;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalfReverse;
                    }
                }
                else if (transitionPosition >= 0.1 && transitionPosition < 0.6)
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.Close;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.CloseReverse;
                    }
                }
                else
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalf;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.PlayerChompHalfReverse;
                    }
                }

            }
            else
            {
                // Shows the sad frame while the life-lost message is up, and zeroes the countdown
                // so no chomp resumes afterwards.
                if (Engine.ScreenCollection.Contains("LoseLifeInfoScreen"))
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.Sad;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.SadReverse;
                    }
                    transitionPosition = 0;
                }
                else
                {
                    if (lookDir.Equals("right"))
                    {
                        frameToPlay = (int)PlayerFrames.Normal;
                    }
                    else
                    {
                        frameToPlay = (int)PlayerFrames.Reverse;
                    }
                }
            }
        }

        public void playGoodMunchSFX()
        {
            // munchGoodSoundEffect is assigned only in LoadContent.
            munchGoodSoundEffect.Play();
        }

        public void playBadMunchSFX()
        {
            munchBadSoundEffect.Play();
        }

        public void LoadContent()
        {
            // Loads the sprite, then caches the two shared munch sound effects.
            Load();
            munchBadSoundEffect = Misc.TOGGlobalGameState.munchBadSFX;
            munchGoodSoundEffect = Misc.TOGGlobalGameState.munchGoodSFX;
        }

        private void raisePlayerMunchCallBack(PlayerMunchEventArgs e)
        {
            // A null callback is skipped, so a munch can happen with nothing listening.
            if (playerMunchLevelCallback != null)
            {
                playerMunchLevelCallback(e);
            }
        }

        private bool updateTransition(GameTime gameTime, TimeSpan time)
        {
            float transitionDelta;

            // A zero duration gives a delta of 1, which ends any countdown within one tick.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            //transition position is not actually predicated on on, it is just decreasing to emulate
            //a timer of some kind
            transitionPosition -= transitionDelta;

            // Once at or below 0, the value is clamped to 0 and the method returns false. Later
            // calls keep returning false until something sets the value back above 0.
            if (transitionPosition <= 0)
            {
                transitionPosition = MathHelper.Clamp(transitionPosition,
                                                    0f, 1f);
                return false;
            }

            return true;
        }

        private bool updateTransitionButtonPush(GameTime gameTime, TimeSpan time)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            //transition position is not actually predicated on on, it is just decreasing to emulate
            //a timer of some kind
            transitionPositionButtonPush -= transitionDelta;

            // This check has the opposite sense to updateTransition: it returns true once the gate
            // has drained (a press is allowed) and false while it is still counting.
            if (transitionPositionButtonPush <= 0)
            {
                transitionPositionButtonPush = MathHelper.Clamp(transitionPositionButtonPush,
                                                    0f, 1f);
                return true;
            }

            return false;
        }

    }

}
