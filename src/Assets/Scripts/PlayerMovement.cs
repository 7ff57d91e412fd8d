/*
 * Moves the on-foot player with an on-screen joystick through a CharacterController while
 * saves.Pause is false. It steers by turning the camera rig and matching the player's yaw to it,
 * and picks the Idle, Walk or Run animation from the stick position. Trigger zones open the garage
 * or casino, which pause the game and freeze the rigidbody. Start looks up the car, camera rig and
 * joystick by name, so those objects must exist in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour {

    public Save_score saves;

    private Transform thisTransform;
    private CharacterController character;
    private Vector3 velocity;

    [HideInInspector]
    public Joystick moveJoystick;
    public GameObject Character;

    [HideInInspector]
    public MainCarScript MCS;

    GameObject Pivot1, Pivot2, CamRig;

    float MovementSpeed = 4f;

    void Start() {
        MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
        Pivot1 = GameObject.Find("Car Camera Rig1").transform.Find("Pivot").gameObject;
        Pivot2 = GameObject.Find("Car Camera Rig1").transform.Find("Pivot").transform.Find("Pivot").gameObject;
        CamRig = GameObject.Find("Car Camera Rig1");

        moveJoystick = GameObject.Find("Single Joystick").GetComponent<Joystick>();

        thisTransform = GetComponent<Transform>();
        character = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Disabling the component stops all movement and animation updates from Update.
    /// </summary>
    void OnEndGame() {
        enabled = false;
    }

    /// <summary>
    /// Shows the garage UI, switches the camera from SmoothFollowCS to an AutoCam aimed at the
    /// garage spawn point, then pauses the game and freezes the player.
    /// </summary>
    public void EnterGarage() {
        if (MCS != null && MCS.GarageHouseAds != null) {
            MCS.GarageHouseAds.SetActive(true);
        }
        GarageScript GS = GameObject.Find("UI Root").GetComponent<GarageScript>();
        GS.enabled = true;
        GS.GarageScreen.SetActive(true);
        GS.CheckUpgradePrice();
        GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().enabled = true;
        GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().enabled = false;
        GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(GameObject.Find("GarageCarSpawnPositionGameObject").transform);

        saves.Pause = true;
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        GS.ShowMainScreen();

        if (GameObject.Find("HouseAds") != null) {
            GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.name == "parking_spot_GarageEnter") {
            EnterGarage();
        }

        if (other.name == "parking_spot_CasinoEnter") {
            GameObject.Find("Car").GetComponent<MainCarScript>().NGUI_CasinoScreen.SetActive(true);
            GameObject.Find("WheelOfFortune").GetComponent<WheelOfFortune>().CheckForSpin();
            saves.Pause = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            if (GameObject.Find("HouseAds") != null) {
                GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
            }
        }
    }

    void Update()
    {
        if (saves.Pause == false)
        {
            // Stick x is sideways and y is forward, turned into world space by the player's
            // current facing. Normalising keeps only the direction, and a zero stick stays zero.
            Vector3 inputVec = thisTransform.TransformDirection(new Vector3(moveJoystick.JoystickNormals.x, 0, moveJoystick.JoystickNormals.y));
            inputVec.Normalize();

            if (MCS.Picklocking == false)
            {
                if (moveJoystick.JoystickNormals != Vector2.zero)
                {
                    // Stick x also yaws the camera rig by twice its value in degrees each frame,
                    // and the player copies the rig's yaw, so sideways input turns both the view
                    // and the player.
                    CamRig.transform.eulerAngles = new Vector3(CamRig.transform.eulerAngles.x, CamRig.transform.eulerAngles.y + moveJoystick.JoystickNormals.x * 2, CamRig.transform.eulerAngles.z);
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, CamRig.transform.eulerAngles.y, transform.eulerAngles.z);
                }

                Vector2 JoystickNormalsAbs = new Vector2(Mathf.Abs(moveJoystick.JoystickNormals.x), Mathf.Abs(moveJoystick.JoystickNormals.y));

                // Speed scales with the larger axis. Example: stick (0.3, 0.8) while running gives
                // 4 × 0.8 = 3.2 units per second in the stick's direction.
                if (JoystickNormalsAbs.y > JoystickNormalsAbs.x)
                {
                    if (moveJoystick.JoystickNormals.y > 0f)
                    {
                        inputVec *= MovementSpeed * JoystickNormalsAbs.y;
                    }
                    else
                    {
                        inputVec *= MovementSpeed * JoystickNormalsAbs.y;
                    }
                }
                else
                {
                    inputVec *= MovementSpeed * JoystickNormalsAbs.x;
                }

            // Gravity is added as a velocity before the deltaTime scaling, so the fall rate stays
            // constant instead of accelerating.
            inputVec = (inputVec + Physics.gravity); //Adding Gravity
            inputVec *= Time.deltaTime; //For independency of FPS

            character.Move(inputVec);

                if (character.isGrounded)
                {
                    velocity = Vector3.zero;
                }

            // A centred stick shows Idle, both axes within ±0.5 shows Walk at speed 2.5, and
            // anything further out shows Run at speed 4. MovementSpeed changes only when the clip
            // changes, after this frame's Move, so the new speed applies from the next frame.
            if ((moveJoystick.JoystickNormals.x == 0f && moveJoystick.JoystickNormals.y == 0f) || (moveJoystick.JoystickNormals.x < -2f && moveJoystick.JoystickNormals.y > 2f))
            {
                if (!Character.GetComponent<Animation>().IsPlaying("Idle"))
                {
                    Character.GetComponent<Animation>().Play("Idle");
                    Character.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                }
            }
            else if (moveJoystick.JoystickNormals.x < 0.5f && moveJoystick.JoystickNormals.x > -0.5f && moveJoystick.JoystickNormals.y < 0.5f && moveJoystick.JoystickNormals.y > -0.5f)
            {
                if (!Character.GetComponent<Animation>().IsPlaying("Walk"))
                {
                    MovementSpeed = 2.5f;
                    Character.GetComponent<Animation>().Play("Walk");
                    Character.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                }
            }
            else
            {
                if (!Character.GetComponent<Animation>().IsPlaying("Run"))
                {
                    MovementSpeed = 4f;
                    Character.GetComponent<Animation>().Play("Run");
                    Character.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                }
            }
            }
        }
        else if (Character != null)
        {
            if (!Character.GetComponent<Animation>().IsPlaying("Idle"))
            {
                Character.GetComponent<Animation>().Play("Idle");
                Character.GetComponent<Animation>().wrapMode = WrapMode.Loop;
            }
        }
    }
}
