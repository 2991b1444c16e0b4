/*
 * Turns left mouse-button input into one gesture per GetAction call. A short press-and-release is
 * a jump, and a drag past the horizontal or vertical sensitivity while held is a punch in the
 * dominant direction. The drag origin resets on each press and after each punch. mLastButton holds
 * the previous call's button state, so GetAction belongs once per frame after Initialize.
 */
using UnityEngine;

static public class Gesture
{
    static private Vector2 mStartPosition;

    static private float mHorSensitivity;
    static private float mVerSensitivity;

    static private bool mLastButton;
    static private bool mHasPunched;

    static public void Initialize(float horSense, float verSense)
    {
        mStartPosition = GetMousePosition();
        mHorSensitivity = horSense;
        mVerSensitivity = verSense;

        mLastButton = GetButton();
    }

    static public GestureAction GetAction()
    {
        GestureAction action = Analyze(GetDirection());
        // Updated after Analyze so press and release edges compare against the previous call.
        mLastButton = GetButton();
        return action;
    }

    static private GestureAction Analyze(Vector2 direction)
    {
        if (Mathf.Abs(direction.x) < mHorSensitivity && Mathf.Abs(direction.y) < mVerSensitivity)
        {
            if (mLastButton && !GetButton())
            {
                if (mHasPunched)
                {
                    mHasPunched = false;
                    return GestureAction.Nothing;
                }
                return GestureAction.Jump;
            }
            return GestureAction.Nothing;
        }
        if (GetButton())
        {
            // Restarting the origin means each further sensitivity-length of drag yields another
            // punch.
            mStartPosition = GetMousePosition();
        }
        else
        {
            // A release still past the sensitivity ends the swipe, so the next tap is not swallowed.
            mHasPunched = false;
            return GestureAction.Nothing;
        }
        mHasPunched = true;
        // Example with sensitivity 5: a drag of (-8, 3) gives PunchLeft, and equal magnitudes pick
        // the vertical punch.
        return Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ? (direction.x < 0 ? GestureAction.PunchLeft : GestureAction.PunchRight) : (direction.y < 0 ? GestureAction.PunchDown : GestureAction.PunchUp);
    }

    static private Vector2 GetMousePosition()
    {
        return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    static private bool GetButton()
    {
        return Input.GetMouseButton(0);
    }

    static private Vector2 GetDirection()
    {
        if (!mLastButton && GetButton())
        {
            mStartPosition = GetMousePosition();
        }

        return GetMousePosition() - mStartPosition;
    }
}
