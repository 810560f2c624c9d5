/*
 * Data record for one circle, read from the circle config JSON.
 */
using UnityEngine;

public class CircleConfig  {

    public int circleId;
    public int posX;
    public int posY;
    public float circleAngle;
    public bool isMoveUp;
    public float circleDiameter;
}
