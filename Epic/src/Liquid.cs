/*
 * Swings the object like a damped pendulum about Z, driven by its own sideways movement. Each
 * frame the angle is pulled back towards zero and pushed by horizontal speed. The result is
 * clamped to plus or minus 60 degrees and the velocity is damped by 2 percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Liquid : MonoBehaviour
{
    float zRotMax = 60f;
    float damping = 0.98f;

    private float prevX;
    private float zRot;
    private float highPoint;
    private float xVel;
    private float potential;

    //Pendulum angles in Radian
    float _angle;     //current angle

    //Fixed value
    float _dt=  1f;
    int _length = 50;       //摆杆长度


    void Awake()
    {
        // Starts from the current position, so the first frame sees no movement.
        prevX = transform.position.x;
    }

    float _angleAccel;  //angular acceleration
    float _angleVelocity;   //angular velocity

    void Update()
    {
        float dif = (transform.position.x - prevX);

        _angleAccel = ((-19.62f / _length) * Mathf.Sin(_angle));
        // dif / deltaTime is horizontal speed, and moving right lowers the angle. For example, 0.1
        // units in a 0.02 second frame is speed 5, which takes 0.025 off the acceleration.
        _angleAccel -= 0.005f * dif / Time.deltaTime;

        _angleVelocity += _angleAccel * Time.deltaTime;
        _angle += _angleVelocity;


        Vector3 fixedAngle = transform.eulerAngles;

        // Converts radians to degrees.
        zRot = 57.29578f * _angle;

        if (zRot > zRotMax)
        {
            zRot = zRotMax;
            // Velocity is zeroed at the limit so the swing stops there.
            _angleVelocity = 0f;
        }
        else if(zRot < -zRotMax)
        {
            zRot = -zRotMax;
            _angleVelocity = 0f;
        }

        fixedAngle.z = zRot;
        transform.eulerAngles = fixedAngle;


        _angleVelocity *= damping;

        prevX = transform.position.x;
    }
}
