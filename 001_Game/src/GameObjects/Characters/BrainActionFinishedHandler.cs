namespace Game.GameObjects.Characters
{
    /// <summary>
    /// Raised by an action when its phase ends; sender is the action, e the body.
    /// </summary>
    delegate void BrainActionFinishedHandler(object sender, object e);
}
