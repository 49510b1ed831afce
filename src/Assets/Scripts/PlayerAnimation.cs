/*
 * Picks the player's sprite from the skin index saved under playerSkinID, which is 0 when none is
 * saved. It swaps to the matching danger sprite while the player is inside a Death-tagged trigger.
 * Both sprite arrays must hold an entry at every saved skin index.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour {
	public Sprite[] regularSprite;
	public Sprite[] regularDanger;
 
	
 
	SpriteRenderer spriteRenderer; 
 
	int spriteIndex;
 
	
	void Start () 
	{
 		spriteIndex = PlayerPrefs.GetInt ("playerSkinID");

 		spriteRenderer = gameObject.transform.root.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = regularSprite[spriteIndex];
	}
 
	
	void Update () 
	{
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Death")
		{
			if (spriteRenderer != null)
				spriteRenderer.sprite = regularDanger[spriteIndex];
		}

	}


	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.tag == "Death")
		{
			if (spriteRenderer != null)
				spriteRenderer.sprite = regularSprite[spriteIndex];
		}

	}


	public void UpdatePlayerSkin (int skinIndex)
	{
		spriteIndex = skinIndex;
		spriteRenderer.sprite = regularSprite[spriteIndex];
	}

}
