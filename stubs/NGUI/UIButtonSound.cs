using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIButtonSound, written for this project: the button's click sound, which
/// plays nothing here.
/// </summary>
public class UIButtonSound : MonoBehaviour
{
}
