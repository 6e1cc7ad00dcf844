/*
 * Pools floating text items under ItemsContainer. After a 0.2 second delay, the container's old
 * children are destroyed and ten items are created. PlaceContextualItem passes each request to the
 * first free item, and creates another when all are busy. Items free themselves when they reset.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class InGameContextualInfoManager : MonoBehaviour
{
	public static InGameContextualInfoManager current;

	[SerializeField] GameObject CtxItemPrefab1;
	public Transform LevelContainer;
	public Transform ItemsContainer;
	List<InGameContextualItemPrefabManager> ItemsList;
	int startSize = 10;
	bool canGrow = true;

	void Awake()
	{
		current = this;
	}

	void Start()
	{
		InitMe();
	}

	void InitMe()
	{
		// PlaceContextualItem depends on ItemsList, which exists only once this delayed call has
		// run.
		Invoke("DelayedInit", 0.2f);
	}

	void DelayedInit()
	{
		DeleteElements();
		ItemsList = new List<InGameContextualItemPrefabManager>();
		for (int i = 0; i < startSize; i++)
			AddItemToList();
	}

	void DeleteElements()
	{
		foreach (Transform child in ItemsContainer)
			Destroy(child.gameObject);
	}

	InGameContextualItemPrefabManager AddItemToList()
	{
		GameObject item = Instantiate(CtxItemPrefab1, ItemsContainer);
		InGameContextualItemPrefabManager temp = item.GetComponent<InGameContextualItemPrefabManager>();
		temp.InitInList(this);
		ItemsList.Add(temp);
		return temp;
	}

	public void PlaceContextualItem(InGameContextualItemType type, string text, Vector3 position, Transform parent = null, int textsizeIndex = 0)
	{
		InGameContextualItemPrefabManager temp = GetAvailableItem();
		temp.SetAndStartItem(type, text, position, parent, textsizeIndex);
	}

	/// <summary>
	/// New items are kept in the list, so a burst of requests grows the pool past ten.
	/// </summary>
	InGameContextualItemPrefabManager GetAvailableItem()
	{
		foreach (InGameContextualItemPrefabManager item in ItemsList)
		{
			if (item.isAvailable)
				return item;
		}
		return AddItemToList();
	}
}
