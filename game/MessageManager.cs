using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each message to every subscriber of its type. A subscriber whose object has been
/// destroyed is dropped.
/// </summary>
public class MessageManager : MonoBehaviour
{
	static MessageManager _root;

	public static MessageManager Root
	{
		get
		{
			if(_root == null)
				_root = FindObjectOfType(typeof(MessageManager)) as MessageManager;
			return _root;
		}
	}

	[HideInInspector]
	public MessageManagerData data = new MessageManagerData();

	readonly Dictionary<ActionMessageType, List<MessageReceivedEventHandler>> subscribers = new Dictionary<ActionMessageType, List<MessageReceivedEventHandler>>();

	public void Subscribe(ActionMessageType type, MessageReceivedEventHandler handler)
	{
		List<MessageReceivedEventHandler> list;
		if(!subscribers.TryGetValue(type, out list))
		{
			list = new List<MessageReceivedEventHandler>();
			subscribers.Add(type, list);
		}
		list.Add(handler);
	}

	public void Consume(ActionMessage message)
	{
		List<MessageReceivedEventHandler> list;
		if(!subscribers.TryGetValue(message.type, out list))
			return;
		// A copy, because a handler may subscribe or consume in turn.
		foreach(MessageReceivedEventHandler handler in list.ToArray())
		{
			Object target = handler.Target as Object;
			if(handler.Target is Object && target == null)
			{
				list.Remove(handler);
				continue;
			}
			handler(this, message);
		}
	}
}
