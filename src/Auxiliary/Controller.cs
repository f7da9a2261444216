/*
 * Turns keyboard keys, named gamepad buttons and stick axes into four direction events, raising at
 * most one per frame while isStarted is set. Keys and buttons count on release, and a stick counts
 * on the first frame it passes 0.7 in either direction; the set of axes past that threshold is
 * carried from frame to frame for that. StartController and StopController switch polling on and
 * off.
 */
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// The sticks' axes that were past the threshold last frame.
    /// </summary>
    HashSet<string> pushedAxes = new HashSet<string>();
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
        // A stick's push raises its direction once, as a key's release does: an axis that was
        // already past the threshold last frame reads as centred.
        var wasPushed = pushedAxes;
        // Rebuilt on every polled frame; while the controller is stopped it is not updated, so an
        // axis held at StopController still reads as centred on the first frame after
        // StartController.
        pushedAxes = new HashSet<string>(new[] { "Vertical", "LS Vertical", "RS Vertical", "Horizontal", "LS Horizontal", "RS Horizontal" }
            .Where(axis => Input.GetAxis(axis) > .7f || Input.GetAxis(axis) < -.7f));
        float GetAxis(string axis)
        {
            return wasPushed.Contains(axis) ? 0 : Input.GetAxis(axis);
        }

        // The branches are checked in the order up, down, right, left, so inputs for two
        // directions on one frame raise only the first; e.g. Vertical and Horizontal both pushed
        // to 0.9 on the same frame raise only OnUpSelected, and Horizontal reads as centred on the
        // next frame, so right is never raised for that push.
        if (Input.GetKeyUp(KeyCode.UpArrow) ||
            Input.GetKeyUp(KeyCode.W) ||
            Input.GetButtonUp("Y") ||
            (GetAxis("Vertical") > .7f) ||
            (GetAxis("LS Vertical") > .7f) ||
            (GetAxis("RS Vertical") > .7f))
        {
            OnUpSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow) ||
            Input.GetKeyUp(KeyCode.S) ||
            Input.GetButtonUp("A") ||
            (GetAxis("Vertical") < -.7f) ||
            (GetAxis("LS Vertical") < -.7f) ||
            (GetAxis("RS Vertical") < -.7f))
        {
            OnDownSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow) ||
            Input.GetKeyUp(KeyCode.D) ||
            Input.GetButtonUp("B") ||
            (GetAxis("Horizontal") > .7f) ||
            (GetAxis("LS Horizontal") > .7f) ||
            (GetAxis("RS Horizontal") > .7f))
        {
            OnRightSelected.Raise();
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow) ||
            Input.GetKeyUp(KeyCode.A) ||
            Input.GetButtonUp("X") ||
            (GetAxis("Horizontal") < -.7f) ||
            (GetAxis("LS Horizontal") < -.7f) ||
            (GetAxis("RS Horizontal") < -.7f))
        {
            OnLeftSelected.Raise();
        }
    }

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
