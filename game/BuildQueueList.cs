using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Build order of a level's blocks: a root sibling chain of blocks with no queued parent, each
/// holding a child chain of the blocks it supports. Nodes maps every queued coord to its node.
/// </summary>
public class BuildQueueList {

	public BuildQueueNode		root;
	private BuildQueueNode		currentNode;

	private readonly Dictionary<BlockCoord, BuildQueueNode> nodes;

	public LevelData			ld;

	public BuildQueueList() {
		nodes = new Dictionary<BlockCoord, BuildQueueNode>();
		root = BuildQueueNode.Nil;
		currentNode = BuildQueueNode.Nil;
	} // BuildQueueList

	public Dictionary<BlockCoord, BuildQueueNode> Nodes {
		get { return nodes; }
	} // get Nodes

	public BuildQueueNode CreateNode(BlockCoord newCoord) {
		return CreateNode(newCoord, MenuAction.None, 0);
	} // CreateNode

	public BuildQueueNode CreateNode(BlockCoord newCoord, MenuAction mAction, int blockID) {
		return new BuildQueueNode(newCoord, mAction, blockID, this);
	} // CreateNode

	public void Insert(BlockCoord newCoord) {
		Insert(newCoord, MenuAction.None, 0);
	} // Insert

	public void Insert(BlockCoord newCoord, MenuAction mAction, int blockID) {
		Insert(CreateNode(newCoord, mAction, blockID));
	} // Insert

	/// <summary>
	/// Adding a coord that is already present replaces the map entry only; the old node stays
	/// linked in the tree.
	/// </summary>
	public void Insert(BuildQueueNode toAdd) {
		// have to manually insert into the hashtable
		// since it can't recurse up the children or parents of a node

		// add or replace into the nodes list
		if (Contains(toAdd.key)) {
			nodes[toAdd.key] = toAdd;
		} else {
			nodes.Add(toAdd.key, toAdd);
		}

		BuildQueueNode parent = FindParent(toAdd.key);

		// Floor 0 blocks, blocks with existing support and blocks with no queued neighbour all
		// join the root chain.
		if (parent == BuildQueueNode.Nil) { // new node added to bottom layer
			// insert into root child structure
			if (root == BuildQueueNode.Nil) {
				root = toAdd;
			} else {
				root.SiblingAdd(toAdd);
			}
		} else { // new node added to higher layer
			parent.Insert(toAdd);
		}
	} // Insert

	// return if the list contains the given coordinate
	public bool Contains(BlockCoord coord) {
		return nodes.ContainsKey(coord);
	} // Contains

	// retrieve the node at the given coord
	// throw exception if not contained
	public BuildQueueNode Get(BlockCoord coord) {
		return nodes[coord];
	} // Get

	/// <summary>
	/// The deleted node's children lose their parent and are reinserted one by one, so each finds a
	/// new parent or falls back to the root chain.
	/// </summary>
	public void Delete(BlockCoord delCoord) {
		BuildQueueNode node = Get(delCoord);
		if (node == currentNode) {
			// Stepping back to prev keeps Pop continuing from the node that followed the deleted
			// one.
			currentNode = node.prev;
		}
		BuildQueueNode nodeList = node.Delete();
		nodes.Remove(delCoord);
		for (BuildQueueNode next; nodeList != BuildQueueNode.Nil; nodeList = next) {
			// Next must be read before Insert relinks the node.
			next = nodeList.next;

			// clean the node
			nodeList.prev = BuildQueueNode.Nil;
			nodeList.next = BuildQueueNode.Nil;
			nodeList.parent = BuildQueueNode.Nil;

			Insert(nodeList);
		}
	} // Delete

	/// <summary>
	/// Checks down first, then the four side neighbours, returning the first queued one.
	/// </summary>
	public BuildQueueNode FindParent(BlockCoord newCoord) {
		if (newCoord.Floor == 0)
			return BuildQueueNode.Nil;

		if (ld.FindExistingSupport(newCoord) != BlockCoord.undefined)
			return BuildQueueNode.Nil;

		BlockCoord[] directions = { BlockCoord.down, BlockCoord.right, BlockCoord.left, BlockCoord.forward, BlockCoord.back};

		BlockCoord testCoord;
		for (int i = 0; i < directions.Length; i++) {
			testCoord = newCoord + directions[i];

			// skip a neighbour whose parent is newCoord itself
			if (Contains(testCoord) && Get(testCoord).parent.key != newCoord) {
				return Get(testCoord);
			}
		}
		return BuildQueueNode.Nil;
	} // FindParent

	// view next coordinate to poll
	public BlockCoord Peek() {
		// Before the first Pop this returns the root; on an empty list it is the Nil key.
		if (currentNode == BuildQueueNode.Nil) {
			return root.key;
		}
		return currentNode.next.key;
	} // Peek


	// get the next coordinate
	public BuildQueueNode Pop() {
		BuildQueueNode toRet;
		if (currentNode == BuildQueueNode.Nil) {
			currentNode = root;
			toRet = currentNode;
		} else if (currentNode.next != BuildQueueNode.Nil) {
			currentNode = currentNode.next;
			toRet = currentNode;
		} else {
			toRet = BuildQueueNode.Nil; // running off the end of the list
		}
		return toRet;
	} // Pop
} // class BuildQueueList
