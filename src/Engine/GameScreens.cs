/*
 * Menus, a pause overlay and a heads-up layer stacked on the engine's screen collection. A
 * MenuScreen owns MenuEntry objects, which add themselves to its list when made. Each update
 * advances the screen's fade-in, then reads keyboard and pad presses to move the selection, change
 * an entry's value, close the menu or quit the game. Each draw puts the screen's components down
 * first, then the text, in virtual coordinates scaled by Resolution's matrix.
 */
using System;
using System.Collections.Generic;
using Innovation;
using InnovationEngine.Framework.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace InnovationEngine.Framework.GameScreens
{
    /// <summary>
    /// A screen that, once disabled, stops updating, drawing and blocking at once but keeps its
    /// place in the collection until the engine's pass ends.
    /// </summary>
    public class GameScreen : Screen
    {
        public GameScreen(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Only the flag is set, so the screen stays in the collection for the rest of the pass;
        /// the flag stops its update and draw, and the engine removes it when the pass ends.
        /// </summary>
        public override void Disable()
        {
            Disabled = true;
        }
    }

    /// <summary>
    /// A screen of heads-up information over a level.
    /// </summary>
    public class HUDscreen : GameScreen
    {
        public HUDscreen(string name)
            : base(name)
        {
        }
    }

    /// <summary>
    /// Shows its title over the screens beneath it and stops them updating.
    /// </summary>
    public class PauseScreen : GameScreen
    {
        private readonly string title;

        public PauseScreen(string songLocation, string title)
            : base("pauseScreen")
        {
            this.title = title;
            // While this screen is enabled, the screens below it stay visible but are not updated,
            // because the engine's update pass skips screens under an enabled screen that blocks
            // update.
            BlocksUpdate = true;
        }

        public override void Draw(ComponentPredicate cp)
        {
            // The components are drawn first, so the dimming and the title cover them.
            base.Draw(cp);

            Vector2 titleSize = defaultFont.MeasureString(title);
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Resolution.getTransformationMatrix());
            // blankTexture is stretched over the whole virtual area in black at half opacity,
            // dimming the screens drawn before this one.
            Engine.SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y), Color.Black * 0.5f);
            // Centred on both axes: a virtual 1280x720 area and a 200x40 title give a position of
            // (540, 340).
            Engine.SpriteBatch.DrawString(defaultFont, title, (Engine.VirtualResolution - titleSize) / 2, Color.White);
            Engine.SpriteBatch.End();
        }
    }

    /// <summary>
    /// A screen of entries chosen with W/S and Enter (or the pad). Choosing an entry of a press
    /// kind closes the menu; MultiOptions and YesNo entries change with A/D; Exit quits.
    /// </summary>
    public class MenuScreen : GameScreen
    {
        /// <summary>
        /// Field initializers run before the Screen constructor, so the devices and the entry list
        /// already exist when that constructor calls LoadContent and Initialize. The services are
        /// looked up only here, so they must be registered before any menu is made.
        /// </summary>
        protected KeyboardDevice keyboard = Engine.Services.GetService<KeyboardDevice>();
        protected GamepadDevice[] gamePad = Engine.Services.GetService<GamepadDevice[]>();

        /// <summary>
        /// An index into menuEntries; the wrapping in handleInput keeps it between 0 and Count - 1.
        /// </summary>
        public int selectedEntry;

        /// <summary>
        /// The entries in creation order.
        /// </summary>
        internal List<MenuEntry> menuEntries = new List<MenuEntry>();

        private readonly string menuTitle;
        private readonly bool slideTextIn;

        public MenuScreen(string name, string menuTitle, bool slideTextIn)
            : base(name)
        {
            this.menuTitle = menuTitle;
            this.slideTextIn = slideTextIn;
            // The engine sets InputDisabled on the screens under an open menu, so only the menu
            // reacts to presses.
            BlocksInput = true;
            // TransitionPosition falls from 1 to 0 over half a second; at 60 frames a second each
            // frame moves it by about 0.033.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        public override void Update()
        {
            base.Update();
            // Direction -1 fades the menu in; updateTransition clamps the position at 0 and the
            // return value is not used.
            updateTransition(Engine.GameTime, TransitionOnTime, -1);
            handleInput();
        }

        /// <summary>
        /// A press of the key, the D-pad button or the stick direction counts, and the pad that
        /// pressed becomes the last one used.
        /// </summary>
        private bool pressed(Keys key, Buttons button, Buttons stick)
        {
            return keyboard.WasKeyPressed(key) || GamepadDevice.checkAllControllersButtonPressed(gamePad, button)
                || GamepadDevice.checkAllControllersButtonPressed(gamePad, stick);
        }

        public virtual void handleInput()
        {
            // An empty menu returns here before menuEntries is indexed, and a menu disabled
            // earlier in the frame ignores further presses.
            if (!IsInputAllowed || Disabled || menuEntries.Count == 0)
                return;

            // The entry is read before the selection moves, so W or S plays the sound of the entry
            // that was selected before the move.
            MenuEntry entry = menuEntries[selectedEntry];

            if (pressed(Keys.W, Buttons.DPadUp, Buttons.LeftThumbstickUp))
            {
                // Adding Count before subtracting keeps the left side non-negative, because %
                // keeps the sign of its operand: with 3 entries, index 0 wraps to (0 + 3 - 1) % 3
                // = 2.
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
                entry.changeSound.Play();
                // A move ends the frame's input handling, so a move and a value change never
                // happen in the same frame.
                return;
            }
            if (pressed(Keys.S, Buttons.DPadDown, Buttons.LeftThumbstickDown))
            {
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
                entry.changeSound.Play();
                return;
            }
            // A disabled entry can be highlighted but not changed or chosen.
            if (!entry.enabled)
                return;

            bool left = pressed(Keys.A, Buttons.DPadLeft, Buttons.LeftThumbstickLeft);
            // If both sides are pressed in the same frame, left wins and right is never checked.
            bool right = !left && pressed(Keys.D, Buttons.DPadRight, Buttons.LeftThumbstickRight);
            bool choose = keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A);

            switch (entry.toggleType)
            {
                case MenuEntry.ToggleTypes.MultiOptions:
                case MenuEntry.ToggleTypes.YesNo:
                    // The value is clamped, not wrapped: with numValues 2, value 1 plus right
                    // stays 1, so nothing changes and no sound plays.
                    int value = MathHelper.Clamp(entry.value + (right ? 1 : 0) - (left ? 1 : 0), 0, entry.numValues - 1);
                    if (value != entry.value)
                    {
                        entry.value = value;
                        entry.changeSound.Play();
                    }
                    break;
                case MenuEntry.ToggleTypes.Exit:
                    if (choose)
                    {
                        entry.clickSound.Play();
                        // Ends the whole game through the Game instance that the engine keeps.
                        Engine.gameReference.Exit();
                    }
                    break;
                // Every other toggle type, Press and None included, closes the menu when chosen:
                // the flag stops its updates and draws, and the engine drops it at the end of the
                // pass.
                default:
                    if (choose)
                    {
                        entry.clickSound.Play();
                        Disable();
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the components, then the title and the entries, fading (and sliding) in with
        /// the screen's transition.
        /// </summary>
        public override void Draw(ComponentPredicate cp)
        {
            base.Draw(cp);

            // TransitionAlpha rises from 0 to 255 as TransitionPosition falls from 1 to 0, so
            // alpha goes from 0 at the start of the fade to 1 when the menu is fully on.
            float alpha = TransitionAlpha / 255f;
            // This offset is passed as the DrawString origin, which shifts the text left by that
            // many virtual pixels: at position 0.5 it is 0.25 * 256 = 64, shrinking to 0 as the
            // fade ends.
            Vector2 slide = slideTextIn ? new Vector2(TransitionPosition * TransitionPosition * 256, 0) : Vector2.Zero;

            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Resolution.getTransformationMatrix());
            // An empty title draws nothing; any other title is centred across the screen at y =
            // 120.
            if (menuTitle != "")
            {
                Vector2 titleSize = defaultFont.MeasureString(menuTitle);
                Engine.SpriteBatch.DrawString(defaultFont, menuTitle, new Vector2((Engine.VirtualResolution.X - titleSize.X) / 2, 120), Color.White * alpha);
            }
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry entry = menuEntries[i];
                // A disabled entry is grey whatever the selection; otherwise the selected entry is
                // yellow and the rest are white, all scaled by alpha.
                Color color = !entry.enabled ? Color.Gray : i == selectedEntry ? Color.Yellow : Color.White;
                entry.drawHelper(entry.valueText(), color * alpha, slide, 1f);
            }
            Engine.SpriteBatch.End();
        }
    }

    /// <summary>
    /// One line of a menu.
    /// </summary>
    public class MenuEntry
    {
        public enum ToggleTypes
        {
            None, NONE, NoToggle, Press, BouncingToggle, MultiOptions, YesNo, Exit
        }

        public string text;
        public ToggleTypes toggleType;
        public Vector2 position;
        public int value;
        public int numValues;
        public bool enabled = true;
        public SpriteFont font;
        public SoundEffect changeSound;
        public SoundEffect clickSound;

        /// <summary>
        /// Uses two values, which is enough for a YesNo entry.
        /// </summary>
        public MenuEntry(string text, ToggleTypes toggleType, Vector2 position, SoundEffect changeSound, SoundEffect clickSound, MenuScreen parent)
            : this(text, toggleType, position, 2, changeSound, clickSound, parent)
        {
        }

        /// <summary>
        /// Joins the end of the parent's entries; numValues bounds a MultiOptions value.
        /// </summary>
        public MenuEntry(string text, ToggleTypes toggleType, Vector2 position, int numValues, SoundEffect changeSound, SoundEffect clickSound, MenuScreen parent)
        {
            this.text = text;
            this.toggleType = toggleType;
            this.position = position;
            this.numValues = numValues;
            this.changeSound = changeSound;
            this.clickSound = clickSound;
            // The parent's font is copied here, so defaultFont must be set before entries are
            // made; setting it later does not reach entries that already exist.
            font = parent.defaultFont;
            parent.menuEntries.Add(this);
        }

        /// <summary>
        /// A MultiOptions value counted from 1, a YesNo value as Yes or No, otherwise nothing.
        /// </summary>
        internal string valueText()
        {
            // The value is shown counted from 1, so value 0 reads " < 1 >".
            if (toggleType == ToggleTypes.MultiOptions)
                return " < " + (value + 1) + " >";
            if (toggleType == ToggleTypes.YesNo)
                return value == 1 ? " < Yes >" : " < No >";
            return "";
        }

        /// <summary>
        /// Called inside the menu's Begin/End pair; origin carries the slide offset.
        /// </summary>
        public virtual void drawHelper(string valueText, Color color, Vector2 origin, float scale)
        {
            Engine.SpriteBatch.DrawString(font, text + valueText, position, color, 0f, origin, scale, SpriteEffects.None, 0f);
        }
    }
}
