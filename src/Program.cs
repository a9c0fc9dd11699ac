namespace TestOverheadGame
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            //make a new game object
            using (OverheadTestGame game = new OverheadTestGame())
            {
                //initiate the game object to run
                game.Run();
            }
        }
    }
}
