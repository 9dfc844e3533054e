/*
 * Applies the Inspector-set sorting layer name and order to this object's Renderer once, at Start.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour {
	private Renderer render;	
	public int sortingLayerOrder;
	public string layerName = "Default";
	
	private void Start() {
		render = GetComponent<Renderer>();
		render.sortingLayerName = layerName;
		render.sortingOrder = sortingLayerOrder;
	}
	
}
