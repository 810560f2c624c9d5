/*
 * Makes the camera follow only the horizontal movement of a target, keeping the offset it had when
 * SetTag was called; vertical and depth stay fixed.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance;
    Transform thisTrans;
    Transform target;
    Vector3 tagStartPos;
    Vector3 thisStartPos;
    Vector3 thisInitPos;

    private void Awake()
    {
        instance = this;
        Init();
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void Init()
    {
        // The home position is recaptured only while no target is set; after SetTag, the next Init
        // returns the camera to the saved position.
        if (target == null)
        {
            thisTrans = transform;
            thisInitPos = thisTrans.position;
        }
        thisTrans.position = thisInitPos;
        target = null;
    }

    public void SetTag(Transform tag)
    {
        target = tag;
        tagStartPos = tag.position;
        thisStartPos = thisTrans.position;
    }

    private void FixedUpdate()
    {
        if (target == null)
        {
            return;
        }
        // Goal = start position plus the target's x shift, e.g. the target moved +2 in x gives a
        // goal 2 units right. Each fixed step closes about deltaTime×3 of the remaining gap.
        thisTrans.position = Vector3.Lerp(thisTrans.position, this.thisStartPos + new Vector3((target.position - tagStartPos).x, 0, 0), Time.deltaTime*3f);
        
    }
}
