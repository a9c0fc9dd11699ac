using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Innovation
{
    /// <summary>
    /// The keyboard, read once a frame on the background screen. While the guide is open it
    /// has the keyboard, so the game sees no key presses.
    /// </summary>
    public class KeyboardDevice : Component
    {
        private KeyboardState current;
        private KeyboardState previous;

        public override void Update()
        {
            previous = current;
            current = Keyboard.GetState();
        }

        public bool IsKeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>
        /// Down now and up at the previous update.
        /// </summary>
        public bool WasKeyPressed(Keys key)
        {
            return !Guide.IsVisible && current.IsKeyDown(key) && previous.IsKeyUp(key);
        }
    }

    /// <summary>
    /// The mouse, registered as a service.
    /// </summary>
    public class MouseDevice : Component
    {
    }

    /// <summary>
    /// One controller, read once a frame on the background screen.
    /// </summary>
    public class GamepadDevice : Component
    {
        private static PlayerIndex lastControllerInput = PlayerIndex.One;

        private const Buttons directions = Buttons.DPadUp | Buttons.DPadDown | Buttons.DPadLeft | Buttons.DPadRight
            | Buttons.LeftThumbstickUp | Buttons.LeftThumbstickDown | Buttons.LeftThumbstickLeft | Buttons.LeftThumbstickRight;

        /// <summary>
        /// Every button that is not a direction.
        /// </summary>
        private static readonly Buttons[] otherButtons = Enum.GetValues<Buttons>().Where(button => (button & directions) == 0).ToArray();

        private readonly PlayerIndex playerIndex;
        private GamePadState current;
        private GamePadState previous;

        public GamepadDevice(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public override void Update()
        {
            previous = current;
            current = GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// True when some pad pressed the button since its previous update; that pad becomes the
        /// last one used.
        /// </summary>
        public static bool checkAllControllersButtonPressed(GamepadDevice[] pads, Buttons button)
        {
            foreach (GamepadDevice pad in pads)
            {
                if (pad.current.IsButtonDown(button) && pad.previous.IsButtonUp(button))
                {
                    lastControllerInput = pad.playerIndex;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when no pad holds a button other than the D-pad and left stick directions.
        /// </summary>
        public static bool checkNoOtherButtonPressed(GamepadDevice[] pads)
        {
            foreach (GamepadDevice pad in pads)
            {
                foreach (Buttons button in otherButtons)
                {
                    if (pad.current.IsButtonDown(button))
                        return false;
                }
            }

            return true;
        }

        public static PlayerIndex getLastControllerInputFrom()
        {
            return lastControllerInput;
        }
    }
}
