/*
 * A level-mode camera follow that tracks only the target's horizontal movement. SetTag resets the
 * camera to its first recorded position and stores both start positions. Each LateUpdate then
 * eases the camera toward its start position plus the target's x offset since then, until Stop
 * clears the target.
 */
using UnityEngine;

public class LeveModeCameraFollow : MonoBehaviour
{
    private Transform thisTrans;
    private Transform target;

    private Vector3 tagStartPos;
    private Vector3 thisStartPos;
    private Vector3 thisInitPos;

    private bool isStop = false;

    public void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            // Recorded only on the first Init, so every later reset returns the camera to this
            // position.
            thisInitPos = thisTrans.position;
        }

        thisTrans.position = thisInitPos;
    }

    public void SetTag(Transform _tag)
    {
        if (thisTrans == null)
            Init();

        target = _tag;
        isStop = false;

        thisTrans.position = thisInitPos;

        tagStartPos = _tag.localPosition;
        thisStartPos = thisTrans.localPosition;
    }

    public void Stop()
    {
        if (thisTrans == null)
            Init();

        isStop = true;
        target = null;
    }

    private void LateUpdate()
    {
        if (target == null || isStop)
            return;

        // With a factor of deltaTime * 3, at 60 fps each frame closes 1/60 * 3 = 5% of the
        // remaining gap.
        thisTrans.localPosition = Vector3.Lerp(thisTrans.localPosition, thisStartPos + new Vector3((target.localPosition - tagStartPos).x, 0, 0), Time.deltaTime * 3);
    }
}
