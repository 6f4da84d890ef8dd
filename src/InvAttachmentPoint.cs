using UnityEngine;

/// <summary>
/// Attachment point attached to a skeleton bone, allowing the creation of an item on demand.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot = InvBaseItem.Slot.None;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again keeps the existing child. Passing null only removes the
		// current one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform myTrans = transform;
				mChild = Instantiate(mPrefab, myTrans.position, myTrans.rotation) as GameObject;
				Transform t = mChild.transform;
				t.parent = myTrans;
				// Resetting local values after parenting puts the item exactly on the bone with
				// its own scale.
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
