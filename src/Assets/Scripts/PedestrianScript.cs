/*
 * Walks a pedestrian forward at Speed while it is neither Paused nor Crashed, and turns it when it
 * enters named waypoint triggers. OnTriggerEnter sets Turning, dirNum and TurnBackwards. Update
 * applies the yaw each frame, sums it in TurnedAmmount and ends the turn near 90°, or near 180°
 * for a turn back. Triggers are obeyed only after a 10-second timer has set CanGetWP.
 */
using UnityEngine;
using System;

public class PedestrianScript : MonoBehaviour
{

    public Save_score saves;

    public float Speed = 5.0f;
    public float MaxSpeed = 10.0f;
    public float TurnSpeed = 45.0f;
    public bool Paused = true;
    public bool Crashed;
    int CrashTimer;

    [HideInInspector]
    public bool Turning;
    [HideInInspector]
    public float TurnedAmmount;
    [HideInInspector]
    public float dirNum;
    [HideInInspector]
    public Vector3 tmp;
    [HideInInspector]
    public bool TurnBackwards;

    [HideInInspector]
    public bool CanGetWP;
    float CanGetWPT;

    public GameObject Box;

    void Start()
    {
        GetComponent<Animation>().wrapMode = WrapMode.Loop;
    }

    void Update()
    {
        if (!Paused)
        {
            if (!Crashed)
            {
                if (CanGetWP == false)
                {
                    // Waypoint triggers are ignored until CanGetWP is true. The timer sets it
                    // after more than 10 seconds and starts over from zero.
                    CanGetWPT += Time.deltaTime;
                    if (CanGetWPT > 10.0f)
                    {
                        CanGetWPT = 0.0f;
                        CanGetWP = true;
                    }
                }


                // A negative speed combined with Vector3.back below gives forward motion at Speed
                // units per second.
                float TranslateSpeed = 1 * -Speed * Time.deltaTime;
                float TurnSpeedDeltaTime = dirNum * TurnSpeed * Time.deltaTime * 1;
                tmp = transform.rotation.eulerAngles;
                if (!TurnBackwards)
                {
                    // Near the end of a turn, the yaw rate is quartered. Example: with TurnSpeed
                    // 45, the first 86° take about 1.91 s, and the last 3.8° at 11.25°/s take
                    // about 0.34 s, about 2.25 s in all.
                    if (TurnedAmmount > 86.0f || TurnedAmmount < -86.0f)
                        TurnSpeedDeltaTime = TurnSpeedDeltaTime / 4;
                }
                else
                {
                    if (TurnedAmmount > 176.0f || TurnedAmmount < -176.0f)
                        TurnSpeedDeltaTime = TurnSpeedDeltaTime / 4;
                }
                tmp.y = transform.rotation.eulerAngles.y + TurnSpeedDeltaTime;
                transform.eulerAngles = tmp;

                // The turn ends once the summed yaw passes 89.8°, or 179.8° when turning back.
                // This zeroes dirNum, so the rotation above stops from the next frame.
                if (Turning == true)
                {
                    TurnedAmmount += TurnSpeedDeltaTime;
                    if (!TurnBackwards)
                    {
                        if (TurnedAmmount > 89.8f || TurnedAmmount < -89.8f)
                        {
                            TurnedAmmount = 0;
                            dirNum = 0;
                            Turning = false;
                        }
                    }
                    else
                    {
                        if (TurnedAmmount > 179.8f || TurnedAmmount < -179.8f)
                        {
                            TurnedAmmount = 0;
                            dirNum = 0;
                            Turning = false;
                            TurnBackwards = false;
                        }
                    }
                }

                // During a turn back, the pedestrian rotates in place and walks again only after
                // TurnBackwards is cleared.
                if (TurnBackwards == false)
                {
                    transform.Translate(Vector3.back * TranslateSpeed);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other) {

        if (other.name == "PD_RF") {
            if (CanGetWP == true) {
                // Range(0, 2) on ints gives 0 or 1, so this waypoint starts a positive-yaw turn
                // half the time and otherwise goes straight.
                int GetRand = UnityEngine.Random.Range(0, 2);
                if (GetRand == 1)
                {
                    Turning = true;
                    dirNum = 1.0f;
                }
                else
                {
                    Turning = false;
                    dirNum = 0.0f;
                }
            }
        }

        if (other.name == "PD_TR") {
            if (CanGetWP == true) {
                Turning = true;
                dirNum = 1.0f;
            }
        }

        if (other.name == "PD_TL") {
            if (CanGetWP == true) {
                Turning = true;
                dirNum = -1.0f;
            }
        }

        if (other.name == "PD_GF") {
            if (CanGetWP == true) {
                Turning = false;
                dirNum = 0.0f;
            }
        }

        if (other.name == "PD_TB") {
            if (CanGetWP == true) {
                Turning = true;
                dirNum = 1.0f;
                TurnBackwards = true;
            }
        }

    }

}
