/*
 * A cached-transform component that holds an order number and a scene info entry, both hidden in
 * the Inspector.
 */
using UnityEngine;

public class SceneInfoHandler : CachedTransformObject
{
	[HideInInspector]
	public int order;
	[HideInInspector]
	public SceneInfoData.SceneInfo sceneInfo;
}
