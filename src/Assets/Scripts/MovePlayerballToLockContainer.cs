/*
 * Each frame pins the Player-tagged object to where a UI sprite appears, mapping the sprite
 * through the UI camera into viewport space and back through the main camera into world space,
 * with z forced to 0.
 */
using UnityEngine;

public class MovePlayerballToLockContainer : MonoBehaviour
{
    public UISprite uiLockedSprite;
    public Camera uiCamera;
    GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            Vector3 lockedSpritePosition = uiCamera.WorldToViewportPoint(uiLockedSprite.transform.position);
            lockedSpritePosition = Camera.main.ViewportToWorldPoint(lockedSpritePosition);
            lockedSpritePosition.z=0;
            player.transform.position = lockedSpritePosition;
        }
    }
}
