/*
 * Shows one pooled floating label. SetAndStartItem marks it busy, reparents it, colours and sizes
 * the text, turns it toward the game camera and starts 0.8 second tweens that raise the geometry
 * 0.2 units and fade the text. When the rise finishes, ResetItem hides and clears the label,
 * returns it to the manager's items container and marks it available. InitInList must run first,
 * since both methods read the stored manager.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class InGameContextualItemPrefabManager : MonoBehaviour
{
	[SerializeField] GameObject GeometryContainer;
	[SerializeField] TextMeshPro itemText;

	[SerializeField] Color DefaultTextColor;
	[SerializeField] Color PUP2xTextColor;
	[SerializeField] Color PUP3xTextColor;

	InGameContextualInfoManager mInGameContextualInfoManager;
	Tween ItemTween;
	Tween AlphaTween;
	public bool isAvailable = true;

	public void InitInList(InGameContextualInfoManager manager)
	{
		mInGameContextualInfoManager = manager;
		ResetItem();
	}

	public void SetAndStartItem(InGameContextualItemType type, string text, Vector3 position, Transform parent = null, int textsizeIndex = 0)
	{
		isAvailable = false;
		// Other types keep the parent and text colour left by the previous use.
		switch (type)
		{
			case InGameContextualItemType.GemsValue:
			gameObject.transform.parent = mInGameContextualInfoManager.LevelContainer;
			itemText.color = DefaultTextColor;
			break;
			case InGameContextualItemType.PwrUP:
			case InGameContextualItemType.PwrUp_2x:
			gameObject.transform.parent = mInGameContextualInfoManager.LevelContainer;
			itemText.color = PUP2xTextColor;
			break;
			case InGameContextualItemType.PwrUp_3x:
			gameObject.transform.parent = mInGameContextualInfoManager.LevelContainer;
			itemText.color = PUP3xTextColor;
			break;
			case InGameContextualItemType.PwrUp_CollectAllVolume:
			gameObject.transform.parent = mInGameContextualInfoManager.LevelContainer;
			itemText.color = PUP2xTextColor;
			break;
			default:
			break;
		}
		gameObject.transform.position = position;
		gameObject.transform.LookAt(GameCameraManager.current.gameObject.GetComponent<Camera>().transform);
		gameObject.transform.localScale = new Vector3(-1, 1, 1);
		itemText.text = text;

		// Indexes 0, 1 and 2 give sizes 1.1, 1.6 and 2.1; any other index keeps the previous size
		// and style.
		if (textsizeIndex == 0)
		{
			itemText.fontSize = 1.1f;
			itemText.fontStyle = FontStyles.Normal;
		}
		else if (textsizeIndex == 1)
		{
			itemText.fontSize = 1.6f;
			itemText.fontStyle = FontStyles.Bold;
		}
		else if (textsizeIndex == 2)
		{
			itemText.fontSize = 2.1f;
			itemText.fontStyle = FontStyles.Bold;
		}

		GeometryContainer.SetActive(true);
		ItemTween = GeometryContainer.transform.DOLocalMove(new Vector3(0, 0.2f, 0), 0.8f).SetEase(Ease.OutCubic).OnComplete(ResetItem);
		// Only alpha changes, because the target copies the colour chosen above, so the label
		// fades to transparent while it rises.
		AlphaTween = itemText.DOColor(new Color(itemText.color.r, itemText.color.g, itemText.color.b, 0), 0.8f).SetEase(Ease.InCubic);
	}

	void ResetItem()
	{
		isAvailable = true;
		ItemTween.Kill();
		AlphaTween.Kill();
		// Moving the geometry back to zero lets the next rise start from the item's origin.
		GeometryContainer.transform.localPosition = new Vector3(0, 0f, 0);
		GeometryContainer.SetActive(false);
		itemText.text = string.Empty;
		gameObject.transform.parent = mInGameContextualInfoManager.ItemsContainer;
	}
}
