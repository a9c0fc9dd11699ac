// Stand-in for Microsoft.Xna.Framework.GamerServices (the Xbox sign-in, marketplace and
// on-screen keyboard services, which MonoGame does not have). The store answers unpaid,
// nobody is signed in and nothing can be bought. The keyboard prompt does real work: it
// takes the letters typed into the game window and shows them in the window title.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivilegeException : Exception
    {
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>
    /// The gamers signed in, by controller. Nobody can sign in here, so it stays empty.
    /// </summary>
    public class SignedInGamerCollection : List<SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Find(gamer => gamer.PlayerIndex == index); }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The store's answer: unpaid. Only a test sets it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible { get; internal set; }

        internal static KeyboardInputResult prompt;

        /// <summary>
        /// There is no sign-in service: nobody signs in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// There is no marketplace: nothing is sold.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            prompt = new KeyboardInputResult(title, defaultText, callback, state);
            IsVisible = true;
            return prompt;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((KeyboardInputResult)result).Text.ToString();
        }
    }

    internal class KeyboardInputResult : IAsyncResult
    {
        public readonly string Title;
        public readonly StringBuilder Text;
        public readonly AsyncCallback Callback;
        public bool IsCompleted { get; set; }
        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle { get { return null; } }
        public bool CompletedSynchronously { get { return false; } }

        public KeyboardInputResult(string title, string defaultText, AsyncCallback callback, object state)
        {
            Title = title;
            Text = new StringBuilder(defaultText);
            Callback = callback;
            AsyncState = state;
        }
    }

    /// <summary>
    /// Drives the keyboard prompt: typed letters collect, Backspace deletes, Enter closes it;
    /// the next Update hides the guide and hands the text to the caller's callback.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        string windowTitle;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            // MonoGame leaves Title null until it is set, so set it for Update to compare with.
            windowTitle = Game.Window.Title ?? AppDomain.CurrentDomain.FriendlyName;
            Game.Window.Title = windowTitle;
            Game.Window.TextInput += OnTextInput;
        }

        void OnTextInput(object sender, TextInputEventArgs e)
        {
            KeyboardInputResult prompt = Guide.prompt;
            if (prompt == null || prompt.IsCompleted)
                return;
            if (e.Key == Keys.Enter)
                prompt.IsCompleted = true;
            else if (e.Key == Keys.Back && prompt.Text.Length > 0)
                prompt.Text.Length--;
            else if (!char.IsControl(e.Character))
                prompt.Text.Append(e.Character);
            Game.Window.Title = prompt.Title + ": " + prompt.Text;
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardInputResult prompt = Guide.prompt;
            if (prompt != null && prompt.IsCompleted)
            {
                Guide.prompt = null;
                Guide.IsVisible = false;
                Game.Window.Title = windowTitle;
                prompt.Callback(prompt);
            }
            else if (prompt != null && Game.Window.Title == windowTitle)
            {
                Game.Window.Title = prompt.Title + ": " + prompt.Text;
            }
        }
    }
}
