using UnityEngine;

namespace MathMVP.Auxiliary
{
public class Controller : MonoBehaviour
{
    public GameEvent OnUpSelected;
    public GameEvent OnDownSelected;
    public GameEvent OnRightSelected;
    public GameEvent OnLeftSelected;
    public bool isStarted;
    // Update is called once per frame
    void Update()
    {
        if (isStarted)
        {
            DetectButtonPress();
        }
    }
    void DetectButtonPress()
    {
        // The branches are exclusive, so at most one direction is raised per frame, checked in the
        // order up, down, right, left.
        if (Input.GetKeyUp(KeyCode.UpArrow) ||
            Input.GetKeyUp(KeyCode.W) ||
            Input.GetButton("Y") ||
            (Input.GetAxis("Vertical") > .7f) ||
            (Input.GetAxis("LS Vertical") > .7f) ||
            (Input.GetAxis("RS Vertical") > .7f))
        {
            OnUpSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow) ||
            Input.GetKeyUp(KeyCode.S) ||
            Input.GetButton("A") ||
            (Input.GetAxis("Vertical") < -.7f) ||
            (Input.GetAxis("LS Vertical") < -.7f) ||
            (Input.GetAxis("RS Vertical") < -.7f))
        {
            OnDownSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow) ||
            Input.GetKeyUp(KeyCode.D) ||
            Input.GetButton("B") ||
            (Input.GetAxis("Horizontal") > .7f) ||
            (Input.GetAxis("LS Horizontal") > .7f) ||
            (Input.GetAxis("RS Horizontal") > .7f))
        {
            OnRightSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow) ||
            Input.GetKeyUp(KeyCode.A) ||
            Input.GetButton("X") ||
            (Input.GetAxis("Horizontal") < -.7f) ||
            (Input.GetAxis("LS Horizontal") < -.7f) ||
            (Input.GetAxis("RS Horizontal") < -.7f))
        {
            OnLeftSelected.Raise();
        }
    }

        /// <summary>
        /// Input is read only between StartController and StopController.
        /// </summary>
        public void StartController()
    {
        isStarted = true;
    }

    public void StopController()
    {
        isStarted = false;
    }
}
}
