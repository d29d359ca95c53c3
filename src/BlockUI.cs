/*
 * Tells every component in this object's top ancestor's hierarchy, climbing at most 12 levels,
 * when this object starts or stops blocking, passing its depth and sibling index in a BlockInfo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlockUI : MonoBehaviour
{
	Transform ParentTrans;
	bool bStarted;

	int depth = -1;
	int siblingIndex = -1;

	void Start()
	{
		depth = 0;
		ParentTrans = transform;
		depth = 0;
		// Deeper objects stop at depth 12 and broadcast from that ancestor.
		while (depth < 12)
		{
			if (!ParentTrans.parent)
				break;
			ParentTrans = ParentTrans.parent;
			depth++;
		}

		siblingIndex = transform.GetSiblingIndex();
		bStarted = true;

		// OnEnable ran before Start and returned early, so this call sends the first notice.
		OnEnable();
	}

	void OnEnable()
	{
		if (!bStarted)
		{
			return;
		}
		ParentTrans.gameObject.BroadcastMessage("OnReceiveBlockingUpdate", new BlockInfo(true, depth, siblingIndex), SendMessageOptions.DontRequireReceiver);
	}
	void OnDisable()
	{
		if (!ParentTrans)
		{
			return;
		}
		ParentTrans.gameObject.BroadcastMessage("OnReceiveBlockingUpdate", new BlockInfo(false, depth, siblingIndex), SendMessageOptions.DontRequireReceiver);
	}
}
