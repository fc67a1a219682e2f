using System;

using UnityEngine;

/// <summary>
/// Tree node linked by sibling prev/next plus parent and first child; equality, hashing and
/// ordering use only the key.
/// </summary>
public class BuildQueueNode : System.IComparable {
	public BlockCoord			key;
	public MenuAction			menuType;
	public int					blockID;

	public BuildQueueNode		next;
	public BuildQueueNode		parent; // oldest parent
	public BuildQueueNode		prev;
	public BuildQueueNode		child; // youngest child

	BuildQueueList				parentRoot; // the list that is the only root

	/// <summary>
	/// Shared sentinel whose links all point to itself, so walking past an end stays on Nil instead
	/// of hitting null.
	/// </summary>
	static BuildQueueNode _nil; // well know sentinel pointer

	// protected version used only for the sentinel Nil
	protected BuildQueueNode() {
		key = new BlockCoord(-1, -1, -1);
		next = this;
		prev = this;
		child = this;
		parent = this;
		parentRoot = null;
		menuType = MenuAction.None;
		blockID = 0;
	}

	public BuildQueueNode(BlockCoord coord, BuildQueueList pList) : this(coord, MenuAction.None, 0, pList) {
	}

	public BuildQueueNode(BlockCoord coord, MenuAction mAction, int bID, BuildQueueList pList) {
		key = coord;
		next = Nil;
		prev = Nil;
		child = Nil;
		parent = Nil;
		parentRoot = pList;
		menuType = mAction;
		blockID = bID;
	}

	public static BuildQueueNode Nil {
		get {
			if (_nil == null)
				_nil = new BuildQueueNode();

			return _nil;
		}
	} // get Nil

	// just used internally on our child structure
	// adds toAdd to the sibling chain
	public void Insert(BuildQueueNode toAdd) {
		BuildQueueNode lastChild = child;
		// no children, so just add us as an immediate child
		if (lastChild == Nil) {
			child = toAdd;
			toAdd.parent = this;
		} else {
			// walk to the end of the sibling chain
			for (; lastChild.next != Nil; lastChild = lastChild.next)
				;

			lastChild.next = toAdd;
			toAdd.prev = lastChild;

			// make sure it knows who it's new best friend is
			toAdd.parent = this;
		}
		
	} // Insert

	// used to add a sibling to us
	public void SiblingAdd(BuildQueueNode toAdd) {
		BuildQueueNode lastSibling = this;
		// walk to the end of the sibling chain
		for (; lastSibling.next != Nil; lastSibling = lastSibling.next)
			;

		lastSibling.next = toAdd;
		toAdd.prev = lastSibling;
	}

	/// <summary>
	/// Unlinks this node from its siblings, parent and root and returns its first child; the
	/// children keep their sibling links, so the result is their whole chain.
	/// </summary>
	public BuildQueueNode Delete() {
		BuildQueueNode tLeft = prev;
		BuildQueueNode tRight = next;
		BuildQueueNode oldParent = parent;
		BuildQueueNode tNode = child;
		BuildQueueNode newNode = child;

		parent = Nil;
		next = Nil;
		prev = Nil;
		child = Nil;

		// fix the parent/child link
		if (oldParent != Nil && oldParent.child == this) {
			oldParent.child = tRight;
		}

			
		// fix our left link
		if (tLeft != Nil) {
			tLeft.next = tRight;
		}

		// fix our right link
		if (tRight != Nil) {
			tRight.prev = tLeft;
		}

		// might need to reset the root if we just killed it
		if (parentRoot.root == this) {
			parentRoot.root = tRight;
		}

		// clean up the children nodes
		while (tNode != Nil) {
			tNode.parent = Nil; // ok to have a dangling left or right pointer since we are already deleted
			tNode = tNode.next;
		}
		return newNode;
	} // Delete

	public override int GetHashCode() {
		return key.GetHashCode();
	}

	public override bool Equals(object obj) {
		return key.Equals(((BuildQueueNode)obj).key);
	}

	public int CompareTo(object obj) {
		return key.CompareTo(((BuildQueueNode)obj).key);
	}

	public override string ToString() {
		return key.ToString();
	}

} // class BuildQueueNode
