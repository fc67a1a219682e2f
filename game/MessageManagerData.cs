using System;

/// <summary>
/// What the message manager keeps in a save: subscriptions are made again by the scene, so
/// nothing yet.
/// </summary>
[Serializable]
public class MessageManagerData
{
}
