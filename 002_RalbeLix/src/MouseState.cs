using RalbeLix.Controls;
namespace RalbeLix
{  /// <summary>
   /// Describes the state of the mouse over the button.
   /// </summary>
    public enum MouseState
    {
        /// <summary>
        /// The mouse is entering the button.
        /// </summary>
        Enter,

        /// <summary>
        /// The mouse is leaving the button.
        /// </summary>
        Leave,

        /// <summary>
        /// The mouse is down over the button.
        /// </summary>
        Down,

        /// <summary>
        /// The mouse is up over the button.
        /// </summary>
        Up
    }
}
