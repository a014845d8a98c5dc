using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Full-screen touch layer that turns a vertical swipe into swipeUp or swipeDown, which
/// PlayerController reads and clears. The swipe the tutorial waits for also ends that step.
/// </summary>
public class TouchControls : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool swipeUp;
    public bool swipeDown;
    public float swipeThreshold = 50;
    public Tutorial tutorial;

    private Vector2 startPosition;

    public void OnPointerDown(PointerEventData eventData)
    {
        startPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        float verticalMove = eventData.position.y - startPosition.y;
        if (verticalMove > swipeThreshold)
        {
            swipeUp = true;
            if (tutorial.waitingForJump)
            {
                tutorial.waitingForJump = false;
                tutorial.passed = true;
            }
        }
        else if (verticalMove < -swipeThreshold)
        {
            swipeDown = true;
            if (tutorial.waitingForDuck)
            {
                tutorial.waitingForDuck = false;
                tutorial.passed = true;
            }
        }
    }
}
