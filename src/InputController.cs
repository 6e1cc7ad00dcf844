/*
 * Tracks button-driven turn input: the right and left pointer-down handlers set a turn flag with
 * direction +1 or -1, and either pointer-up clears the flag, so releasing one side stops turning.
 * Update checks the flag but takes no action, and the drag handler is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour
{
    [SerializeField] GameObject MainCylinder;
    [SerializeField] GameObject TouchPanel;

    bool Turn;
    float turnAcceleration = 1;
    float turnSpeed = 0;
    float CurrentAngle;
    int direction = 0;


    private void Start()
    {
    }


    public void OnDragDelegate(PointerEventData data)
    {
    }

    void Update()
    {
        if (Turn)
        {
        }
    }


    private void GoRight()
    {
        Turn = true;
        direction = 1;
    }

    private void GoLeft()
    {
        Turn = true;
        direction = -1;
    }

    public void RightPointerDown()
    {
        GoRight();
    }

    public void RightPointerUP()
    {
        Turn = false;
    }

    public void LeftPointerDown()
    {
        GoLeft();
    }

    public void LeftPointerUP()
    {
        Turn = false;
    }


    // TOUCH PANEL
    public void mPointerDown()
    {
        Debug.Log("mPointerDown");
    }
}
