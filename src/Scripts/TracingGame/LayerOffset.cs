using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake also runs in the editor, so the counter advances there too.
/// </summary>
[ExecuteInEditMode]
public class LayerOffset : MonoBehaviour 
{
    /// <summary>
    /// Static, so counts are shared by every instance and kept for as long as the domain lives.
    /// </summary>
    private static Dictionary<string, int> currentOffset = new Dictionary<string, int>();
    private SpriteRenderer[] spriteRenderers;

	public string layerOffsetTag; //also set in parametters in inspector
	public int jumpPerInstance = 4;

	void Awake () 
	{
		spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		
		//check if tag already registered, if no register it, assign 0 to current offset
		if(!currentOffset.ContainsKey(layerOffsetTag))
		{
			Debug.Log("Adding new tag:" + layerOffsetTag);
			currentOffset[layerOffsetTag] = 0;
		}
		
		//set oder layer to each sprite
		foreach(SpriteRenderer sr in spriteRenderers)
		{
			// Example: with jumpPerInstance 4, the third instance with the same tag adds 8 to each
			// sorting order.
			sr.sortingOrder += jumpPerInstance * currentOffset[layerOffsetTag];
		}
		
		//advance current offset for next call
		currentOffset[layerOffsetTag]++;
	}
}
