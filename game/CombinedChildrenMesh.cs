/*
 * Holds a bit mask on a combined mesh object and tests flags against it, with zero meaning
 * visible.
 */
using UnityEngine;

public class CombinedChildrenMesh : MonoBehaviour {

    // 0 = visible
    public int Mask = 0;
    public bool HideBlock(int flag) {
        // Casting to byte keeps only the low eight bits of the flag.
        return HideBlock((byte)flag);
    }
    public bool HideBlock(byte flag) {
        return (flag & Mask) > 0;
    }
    /// <summary>
    /// Also true whenever Mask is 0.
    /// </summary>
    public bool HideBlockHigh(int flag) {
        return ((flag & Mask) > 0 || Mask == 0);
    }
}
