/*
 * Drives a traffic car. Each unpaused frame, while it has not crashed, it yaws by dirNum ×
 * TurnSpeed and moves along local -z at Speed. Hitting a Player- or AI-tagged object sets Crashed,
 * which stops it. Road triggers named AI_TR and AI_TL start a right or left turn, AI_GF sets
 * straight, and AI_RF picks right or straight at random. Triggers are ignored until two seconds of
 * unpaused time have passed. A turn ends when the summed angle passes 89.8 degrees.
 */
using UnityEngine;

public class CarAI_Basic : MonoBehaviour
{
    public Save_score saves;

    public float Speed = 10.0f;
    public float TurnSpeed = 45.0f;
    public bool Crashed;
    public bool Turning;
    public float TurnedAmmount;
    public float dirNum; // 1 turns right, -1 left
    public bool TakeWP; // takes the road triggers only a while after being placed
    public Vector3 tmp;

    float TakeWPT;

    void Start()
    {
        if (saves == null)
        {
            // Without an assigned saves, it borrows the instance held by MainCarScript on the
            // object named Car.
            saves = GameObject.Find("Car").GetComponent<MainCarScript>().saves;
        }
    }

    void Update()
    {
        if (!saves.Pause && !Crashed)
        {
            if (TakeWP == false)
            {
                TakeWPT += Time.deltaTime;
                if (TakeWPT > 2.0f)
                {
                    TakeWPT = 0.0f;
                    TakeWP = true;
                }
            }

            // A turn about +y is to the right whichever way the model faces (traffic models face -z)
            float TurnSpeedDeltaTime = dirNum * TurnSpeed * Time.deltaTime;
            if (TurnedAmmount > 86.0f || TurnedAmmount < -86.0f)
                TurnSpeedDeltaTime = TurnSpeedDeltaTime / 4;
            tmp = transform.rotation.eulerAngles;
            tmp.y = transform.rotation.eulerAngles.y + TurnSpeedDeltaTime;
            transform.eulerAngles = tmp;

            if (Turning == true)
            {
                TurnedAmmount += TurnSpeedDeltaTime;
                if (TurnedAmmount > 89.8f || TurnedAmmount < -89.8f)
                {
                    // The sum is reset here so the next trigger's turn starts from zero.
                    TurnedAmmount = 0;
                    dirNum = 0;
                    Turning = false;
                }
            }

            transform.Translate(Vector3.back * Speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (TakeWP == false)
        {
            return;
        }

        if (other.name == "AI_RF")
        {
            // Random.Range with integers excludes 2, so this is a 50/50 choice between a right
            // turn and going straight.
            if (Random.Range(0, 2) == 1)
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

        if (other.name == "AI_TR")
        {
            Turning = true;
            dirNum = 1.0f;
        }

        if (other.name == "AI_TL")
        {
            Turning = true;
            dirNum = -1.0f;
        }

        if (other.name == "AI_GF")
        {
            Turning = false;
            dirNum = 0.0f;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "AI")
        {
            Crashed = true;
        }
    }
}
