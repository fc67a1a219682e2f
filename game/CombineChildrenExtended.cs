using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Combine all children meshes into one. Simply attach this script to a parent object which has some child meshes.
// All children will be combined into a new mesh which is attached to the parent. The children are deactivated after combining.
//
// Notes:
//  - The script combines meshes that use the same material into one combined mesh.
//  - You can optionally generate triangle strips instead of normal triangle lists.
//  - Optionally, choose "destroyAfterOptimized" if you want to destroy the child game objects and renderers (e.g. to save some memory after combining the meshes)
//  - Note that only enabled children are considered and only those with a mesh attached.

[AddComponentMenu("Mesh/Obvobex/Combine Children Extanded")]
public class CombineChildrenExtended : MonoBehaviour
{
	public int frameToWait = 0;
	void Start() {
		// Combines on start only when combineOnStart is set: at once when no frame wait is asked,
		// else through the coroutine.
		if(combineOnStart && frameToWait == 0)
			Combine();
		else if(combineOnStart)
			StartCoroutine(CombineLate());
	}
	IEnumerator CombineLate() {
		for(int i = 0; i < frameToWait; i++) {
			// Each yield waits one frame, so frameToWait 3 combines three frames after Start.
			yield return 0;
		}
		Combine();
	}
	
	/// <summary>
	/// Calls combine on all child objects that are combinedChildrenExtended. Then turns off combine onStart
	/// </summary>
	[ContextMenu("Combine Now on Childs")]
	public void CallCombineOnAllChilds()
	{
		CombineChildrenExtended[] components = gameObject.GetComponentsInChildren<CombineChildrenExtended>();
		for(int i = 0, m = components.Length; i < m; i++)
		{
			// GetComponentsInChildren also returns this object's own component, which is not
			// combined here.
			if(components[i] != this)
			{
				components[i].Combine();
			}
		}
		combineOnStart = enabled = false; 
	}

	public bool destroyAfterOptimized =false;
	public bool addMeshCollider = false;
	public bool generateTriangleStrips = true;
	public bool combineOnStart = true;
	public bool castShadow = true;
	public bool receiveShadow = true;
	public bool keepLayer = true;
	[ContextMenu("Combine Now")]
	/// <summary>
	/// Combines now.
	/// </summary>
	public void Combine()
	{
		// Sources are grouped into nine buckets by hide bit, then by material. Bucket 0 holds
		// blocks with no hide bit; bucket k holds blocks hidden by bit k-1.
		Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable[] combineCache = new Hashtable[9];
		Dictionary<Material, DualMaterialRef>[] sharedDualMats = new Dictionary<Material, DualMaterialRef>[9];
		for (int i = 0; i < combineCache.Length; i++)
		{
			combineCache[i] = new Hashtable();
			sharedDualMats[i] = new Dictionary<Material, DualMaterialRef>(10);
		}
		for (int i = 0; i < filters.Length; i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			// Skips meshes made by an earlier Combine, so recombining never folds old output back
			// in.
			if (filter.gameObject.GetComponent<CombinedChildrenMesh>() != null)
				continue;
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtilityIncluded.MeshInstance instance = new MeshCombineUtilityIncluded.MeshInstance();
			instance.mesh = filter.sharedMesh;
			if(curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Relative to this transform, because each combined object sits at identity under
				// it.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				Material[] materials = curRenderer.sharedMaterials;
				DualRender dRen = curRenderer.GetComponent<DualRender>();
				for (int m = 0; m < materials.Length; m++) {
					// Materials beyond the submesh count all reuse the last submesh.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					int mask = 0;
					BlockBehavior bb = BlockBehavior.GetBlockBehaviorAncestor(curRenderer.gameObject);
					byte flag;
					if(bb != null) {
						// Even bits (1, 4, 16, 64) are tested before odd ones, and the first hit
						// wins. That gives mask = bit index + 1, so flag 4 gives 3.
						for(int f = 0; f < 4; f++) {
							flag = (byte)(1 << (2*f));
							if(bb.HideBlock(flag)) {
								mask = 2*f + 1;
								break;
							}
						}
						if(mask == 0) {
							for(int f = 0; f < 4; f++) {
								flag = (byte)(1 << (2*f + 1));
								if(bb.HideBlock(flag)) {
									mask = 2*f + 2;
									break;
								}
							}
						}
					}
					// Hashtable returns null for a missing key, which starts a new list.
					ArrayList combine = (ArrayList)combineCache[mask][materials[m]];
					if (combine != null) {
						combine.Add(instance);
					} else {
						combine = new ArrayList();
						combine.Add(instance);
						combineCache[mask].Add(materials[m], combine);
					}
					// Only the first DualRender seen per bucket and material supplies the normal
					// and alpha materials.
					if(dRen != null && !sharedDualMats[mask].ContainsKey(materials[m])) {
						sharedDualMats[mask].Add(materials[m], new DualMaterialRef(dRen, m));
					}
				}

				// Sources are destroyed or hidden so they are not drawn along with the combined
				// copy.
				if(Application.isPlaying && destroyAfterOptimized && combineOnStart)
					Destroy(curRenderer.gameObject);
				else if(destroyAfterOptimized)
					DestroyImmediate(curRenderer.gameObject);
				else
					curRenderer.enabled = false;
			}
		}

		for(int j = 0; j < combineCache.Length; j++) {
			foreach (DictionaryEntry de in combineCache[j])
			{
				ArrayList elements = (ArrayList)de.Value;
				MeshCombineUtilityIncluded.MeshInstance[] instances = (MeshCombineUtilityIncluded.MeshInstance[])elements.ToArray(typeof(MeshCombineUtilityIncluded.MeshInstance));
			 
		        int diff = 0;
		        MeshFilter meshFilter = null;
		        DualRender dRen = null; DualMaterialRef dMat = null;
		        // Combine advances diff past the instances it packed; the loop adds another
		        // combined object until all are used.
		        while (diff < instances.Length)
		        {
		            GameObject go = new GameObject("Combined mesh");
					if(keepLayer)
		                go.layer = gameObject.layer;
		            go.transform.parent = transform;
		            go.transform.localScale = Vector3.one;
		            go.transform.localRotation = Quaternion.identity;
		            go.transform.localPosition = Vector3.zero;
		            go.AddComponent(typeof(MeshFilter));
		            go.AddComponent(typeof(CombinedChildrenMesh));
		            go.AddComponent("MeshRenderer");
		            go.renderer.material = (Material)de.Key;
		            meshFilter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
					if(Application.isPlaying)
		              meshFilter.mesh = MeshCombineUtilityIncluded.Combine(instances, generateTriangleStrips, ref diff);
					else 
						meshFilter.sharedMesh = MeshCombineUtilityIncluded.Combine(instances, generateTriangleStrips, ref diff);
			        
			        go.renderer.castShadows = castShadow;
			        go.renderer.receiveShadows = receiveShadow;
			        if(addMeshCollider) {
			        	go.AddComponent<MeshCollider>();
			        }
					if(sharedDualMats[j].ContainsKey((Material)de.Key)) {
						go.renderer.gameObject.AddComponent(typeof(DualRender));
						dRen = go.renderer.gameObject.GetComponent<DualRender>();
						dMat = sharedDualMats[j][(Material)de.Key];
						dRen.normalMaterials.Add(dMat.render.normalMaterials[dMat.index]);
						dRen.alphaMaterials.Add(dMat.render.alphaMaterials[dMat.index]);
						// Turns the bucket back into its flag: bucket 3 gives 1 << 2 = 4. Buckets
						// without a DualRender keep Mask 0.
						go.GetComponent<CombinedChildrenMesh>().Mask = (j == 0 ? 0 : 1 << (j - 1));
						dRen.SwitchModes(dMat.render.currentMode);
					}
		        }

			}
		}
	}
	
	public void Recombine()
	{
		// Re-shows sources before the old output is dropped; sources destroyed by
		// destroyAfterOptimized cannot come back.
		this.SetAllRenderers(true);
        CombinedChildrenMesh[] components = gameObject.GetComponentsInChildren<CombinedChildrenMesh>();
		for(int i=0, m = components.Length; i < m; i++)
		{
			if(components[i] != this)
            {
				if(components[i].renderer != null)
					components[i].renderer.enabled = false;
                
				Destroy(components[i].gameObject);
            }
		}
		this.Combine();
	}
}
