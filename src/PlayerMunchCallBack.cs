/*
 * Declares the handler type that receives a PlayerMunchEventArgs and returns nothing.
 */
namespace TestOverheadGame
{
    public delegate void PlayerMunchCallBack(PlayerMunchEventArgs e);
}
