namespace Assets.Scripts.Game.UI.Controller.Auth
{
    /// <summary>
    /// Checks the text of an authorization field.
    /// </summary>
    public delegate ValidationResult ValidationFunc(string text);
}
