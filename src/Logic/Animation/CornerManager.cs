/*
 * Shows a power number in a corner badge on an item. setCorner adds n to the item's
 * ItemManager.m_Power, writes the total, sizes the text and parents the badge under the item's
 * Item child; changePower later rewrites the number and destroys the badge at 1 or less.
 */
using UnityEngine;

public class CornerManager : MonoBehaviour {
	private Transform m_transform;
	// Use this for initialization
	void Start () {
		m_transform = transform;
		// The text mesh takes the sprite's sorting order so the number draws on the same layer as
		// the badge.
		m_transform.Find("CornerText").GetComponent<MeshRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
	}
	
	public void setCorner(GameObject m_item,int n)
	{
		int m_power = n + m_item.GetComponent<ItemManager>().m_Power;
		m_item.GetComponent<ItemManager>().m_Power = m_power;
		// Assigned here as well because setCorner can run before Start has cached the transform.
		m_transform = transform;
		Transform m_TextMash = m_transform.Find("CornerText");
		m_TextMash.GetComponent<TextMesh>().text = m_power.ToString();
		Vector3  m_vertor3 = new Vector3(40f,-56f,-0.5f); 
		// Single-digit values use character size 7, and values of 10 or more use 5 so the wider
		// number still fits.
		if(m_power<10)
		{
			m_TextMash.GetComponent<TextMesh>().characterSize = 7;
		}else
		{
			m_TextMash.GetComponent<TextMesh>().characterSize = 5;
		}

		m_transform.parent = m_item.transform.Find("Item");
		m_transform.localPosition = m_vertor3;
	}

	public void changePower(int newPower)
	{
		Transform m_TextMash = m_transform.Find("CornerText");
		m_TextMash.GetComponent<TextMesh>().text = newPower.ToString();
		if (newPower<=1)
		{
			Destroy(gameObject);
		}else if(newPower < 10)
		{
			m_TextMash.GetComponent<TextMesh>().characterSize = 7;
		}else
		{
        	m_TextMash.GetComponent<TextMesh>().characterSize = 5;
		}
	}
}
