using UnityEngine;

/// <summary>
/// The player's behaviour. UIParentChild hides its object while a window is open, so a click in a
/// window reaches no player script.
/// </summary>
public class PlayerBehavior : MonoBehaviour
{
}
