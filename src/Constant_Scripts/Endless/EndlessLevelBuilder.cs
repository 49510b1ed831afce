/*
 * Builds the endless course in advance. It places 70 random pieces 35 units apart, a flag in every
 * other piece, and an end piece after the last. All pieces start inactive. A check every half
 * second activates only the pieces near the player.
 */
using UnityEngine;

public class EndlessLevelBuilder : MonoBehaviour
{
	public GameObject[] levelPieces;
	public GameObject flag;
	public GameObject endPiece;
	GameObject[] instantiatedPieces;
	Transform playerTransform;
	public float debugDistance;
	int lastIndex = -1;
	/// <summary>
	/// Pieces sit at x = 35 * i + 35, so they cover x = 35 to 2450, and the end piece lands at
	/// 2485.
	/// </summary>
	int levelPiecesCount = 70;

	// Use this for initialization
	void Start ()
	{
		if (GameGlobals.gameMode != GameGlobals.GameModes.endless) {
			Destroy (this);
			return;
		}

		playerTransform = GameObject.FindGameObjectWithTag ("Player").transform;

		//Instantiating all pieces and deactivate them
		instantiatedPieces = new GameObject[levelPiecesCount];
		// Starting true makes flags appear at odd i only. That gives 35 flags, each placed 17
		// units into its piece.
		bool tmpIsFlagInstantiated = true;

		for (int i = 0; i < levelPiecesCount; i++) {
			int tmpGeneratedIndex = GenerateRandomIndex ();
			// Re-rolls so that the same prefab never appears twice in a row. It skips this when
			// there is only one prefab, which would loop forever. lastIndex starts at -1, so the
			// first piece is never re-rolled. levelPieces must hold at least one prefab.
			while (levelPieces.Length > 1 && lastIndex == tmpGeneratedIndex) {
				tmpGeneratedIndex = GenerateRandomIndex ();
			}
			instantiatedPieces [i] = Instantiate (levelPieces [tmpGeneratedIndex], new Vector3 (i * 35 + 35, 0, 0), Quaternion.identity);
			instantiatedPieces [i].name = instantiatedPieces [i].name + "_" + i;
			instantiatedPieces [i].SetActive (false);

			lastIndex = tmpGeneratedIndex;

			if (!tmpIsFlagInstantiated) {
				
				Instantiate (flag, new Vector3 (i * 35 + 35 + 17, -4.131f, 0), Quaternion.identity);
				tmpIsFlagInstantiated = true;

			} else {
				tmpIsFlagInstantiated = false;
			}
		}

		//Add end piece
		Instantiate (endPiece, new Vector3 (levelPiecesCount * 35 + 35, 0, 0), Quaternion.identity);

		InvokeRepeating ("EnablePiecesCloseToThePlayer", 0.5f, 0.5f);

	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	int GenerateRandomIndex ()
	{
		return Random.Range (0, levelPieces.Length);
	}

	void EnablePiecesCloseToThePlayer ()
	{

		if (playerTransform != null) {
			
			float tmpPlayerPositionX = playerTransform.position.x;

			debugDistance = Mathf.Abs(tmpPlayerPositionX - instantiatedPieces [0].transform.position.x);

			for (int i = 0; i < instantiatedPieces.Length; i++) {

				// Only pieces within 35 units of the player stay active. For a player at x=100,
				// the pieces at 70 and 105 are on, and those at 35 and 140 are off.
				if (Mathf.Abs (tmpPlayerPositionX - instantiatedPieces [i].transform.position.x) < 35) {
					instantiatedPieces [i].SetActive (true);
				} else {
					instantiatedPieces [i].SetActive (false);
				}
			}
		}
	}
}
