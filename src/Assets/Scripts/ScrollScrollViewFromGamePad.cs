/*
 * Scrolls the attached UIScrollView from the Vertical input axis, scaled to half an axis unit per
 * second, with scrolling held off for the first second after Start.
 */
using UnityEngine;

public class ScrollScrollViewFromGamePad : MonoBehaviour
{

    UIScrollView uiScrollView;
    private float timeStarted;

    void Awake()
    {
        uiScrollView = GetComponent<UIScrollView>();
    }

    // Use this for initialization
    void Start()
    {
        timeStarted = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        float delta = Input.GetAxis("Vertical");

        delta = delta * Time.deltaTime * 0.5f;

        if (Time.time - timeStarted > 1)
            uiScrollView.Scroll(delta);
    }
}
