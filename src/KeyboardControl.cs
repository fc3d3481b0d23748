/*
 * Runs the player camera every frame. It wraps the x and z position every 280 sectors and turns
 * keyboard input into walking, piloting a boarded ship or free developer flight, moving the
 * object's own transform. Update also animates the one shared bullet, an attacking ship, a
 * building collapsing or being rebuilt, elevator rides and teleport flashes, then refreshes the
 * compass, pitch gauge, altitude, speed and sector readouts. Below ground the player moves inside
 * Room objects: doors go through EnterOtherRoom and walls clamp the position. Above ground,
 * dropping below street height or onto the orbital roof goes through Crash. Inventory fields set
 * by PickDropImportantItem gate doors, selling, speed and landing effects, and several follow-up
 * steps run later through Invoke by method name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class KeyboardControl : MonoBehaviour {

    float smooth = 2.0f;
    /// <summary>
    /// Degrees of roll per unit of yaw rate when banking in flight: a rotation speed of 1 gives a
    /// 22-degree bank, applied only while airborne, off the roof and near level.
    /// </summary>
    float tiltRatio = 22.0f;
    public Camera cam;

    /// <summary>
    /// Phase of the teleport flash: true while the room light brightens, false while it dims back.
    /// EnterOtherRoom resets it to true each time a teleport starts.
    /// </summary>
    bool teleportingIncreaseBrightness = true;

    /// <summary>
    /// Turn rates in degrees per second at a rotation speed of 1. Walking uses a fixed speed of ±1;
    /// flying multiplies by the ship's accumulated rotation speed, which can exceed 1 up to the
    /// ship's maxRotationSpeed.
    /// </summary>
    float walk_degreesPerSecond = 51.42f;
    float fly_degreesPerSecond = 102.86f;

    /// <summary>
    /// Converts between ship speed units (selectedSpeed and the SPD readout) and camera_speed. A
    /// selected speed of 100 drives camera_speed toward 15, and SPD shows camera_speed divided by
    /// this again. Bullets and the attacker are scaled by it too.
    /// </summary>
    float speedRatio = 0.15f;

    /// <summary>
    /// Seconds to cross one sector at camera_speed 1. Forward movement per second is camera_speed ×
    /// scale / time_per_sector, so the walking speed of 1.5 crosses a sector in 146 seconds.
    /// </summary>
    public float time_per_sector = 219.0f;
    public float steps_per_second = 1.0f;

    /// <summary>
    /// Headings within this many degrees of a multiple of 90 snap exactly onto it, but only when no
    /// turn key is held, no yaw is applied and the camera is within 45 degrees of level.
    /// </summary>
    float snapAngle = 2.0f;
    float walking_speed = 1.5f;

    /// <summary>
    /// Speeds in ship units; multiplied by speedRatio they give 135 units per second for the
    /// player's bullet and 75 for both the attacker's bullet and the attacker itself.
    /// </summary>
    float bulletSpeed = 900.0f;
    float bulletUFOSpeed = 500.0f;
    float UFOspeed = 500.0f;
    /// <summary>
    /// True while the attacker homes in on the player. It becomes false once the attacker is within
    /// 0.1 sectors, and it then keeps its last direction and flies straight past.
    /// </summary>
    bool UFOapproaching = true;
    public float volume = 0.5f;

    /// <summary>
    /// Elevator ride values: the cage stops at elevatorDepth, and the image offsets are given
    /// against a 521-pixel screen height and rescaled to the real height on each frame of the ride.
    /// </summary>
    float elevatorSpeed = 0.5f;
    float elevatorImageSpeedRatio = 400.0f;
    float elevatorImageBegin = -1600.0f;
    float elevatorDepth = -20.0f;
    
    /// <summary>
    /// Never assigned in this class, so it keeps its default. When true it lets 'm' cycle movement
    /// modes and 'f' start a fall, opens every door in haveKey and grants the power amp in Start.
    /// </summary>
    bool cheatMode;

    /// <summary>
    /// Gadget flags. PickDropImportantItem sets each one when its item is picked up and clears it
    /// when the item is dropped; Start also clears hasNovaDrive and sets hasPowerAmp from
    /// cheatMode.
    /// </summary>
    bool hasAntiTimeBomb;
    bool hasSights;
    bool hasKitchenSink;
    bool hasWeb;
    bool hasPowerAmp;
    bool hasPhotonEmitter;
    bool hasPassport;
    bool hasMetalDetector;
    bool hasNovaDrive;

    /// <summary>
    /// Public so other scripts can read it; ShowRoomInfo in the communication room starts a
    /// sequence only when it is set.
    /// </summary>
    public bool hasAntenna;
    bool advertDestroyed;
    /// <summary>
    /// Set by AfterRentShip once the rent is paid; it lets the final 'y' prompt go ahead without
    /// the Novadrive.
    /// </summary>
    bool shipRent;

    /// <summary>
    /// Carried item that the current room will buy, chosen by ShowRoomInfo. Dropping exactly this
    /// item sells it for sellValue. Every room change and every ShowRoomInfo call clears it first.
    /// </summary>
    public Item itemToSell;

    public int sellValue;

    /// <summary>
    /// Tradeable cargo. Each field holds the carried Item of that kind, or null when none is
    /// carried, so ShowRoomInfo can offer the exact object and DropItem can compare it by
    /// reference.
    /// </summary>
    Item hasLargeBox;
    Item hasMedicalSupplies;
    Item hasEssentialSupplies;
    Item hasCateringProvisions;
    Item hasUsefulArmament;
    Item hasGold;
    Item hasDatabank;
    Item hasEnergyCrystal;
    Item hasWinchester;
    Item hasNeutronFuel;
    Item hasMechanoid;

    public int mechanoidBuildingsDestroyed;
    public int palyarBuildingsDestroyed;

    /// <summary>
    /// dartStolen makes sure the boarding sequence for an unbought DART runs once; dartBought turns
    /// that boarding into the normal phase change instead.
    /// </summary>
    public bool dartBought;
    public bool dartStolen;
    public bool moveAfterStart;

    /// <summary>
    /// Room whose light the teleport flash changes; teleporting stays true until the flash has
    /// dimmed back, and EnterOtherRoom refuses any door while it is set.
    /// </summary>
    Room teleportRoom;
    bool teleporting;

    /// <summary>
    /// Room left through the last door. A two-way transporter uses it to send the player to
    /// whichever end they did not come from.
    /// </summary>
    Room prevRoom;

    /// <summary>
    /// True while the player is on the orbital structure's roof. It allows boarding, pickup,
    /// dropping and elevators at a nonzero altitude, and elevator code shifts heights by 64997
    /// while it is set.
    /// </summary>
    bool onRoof;

    /// <summary>
    /// Static, so these speeds are shared by every instance of the class; Start resets them to
    /// zero.
    /// </summary>
    public static float camera_speed = 0f;
    public static float camera_side_speed = 0f;
    public static float camera_up_speed = 0f;
    /// <summary>
    /// Pitch rotation applied each frame in degrees, not per second. Flight sets it to
    /// frameOrbitSpeed, which already includes deltaTime; developer flight accumulates it.
    /// </summary>
    public float camera_rotation_speed_X;
    public float camera_rotation_speed_Y;
    public float camera_orbit_speed;

    public bool wiggle;                              // wiggle while walking
    public float wiggle_phase;
    public int walk_up_phase;
    /// <summary>
    /// While either elevator flag is set, Update animates the ride and returns early, skipping
    /// input, the HUD, crash tests and room walls for that frame.
    /// </summary>
    public bool elevatorMovingDown;
    public bool elevatorMovingUp;
    /// <summary>
    /// Readout altitude, round((y − 1) × altitudeScale). Zero means on the ground, and boarding,
    /// pickup, dropping and the elevator key all require it unless onRoof is set.
    /// </summary>
    public int altitude;
    public bool underground;
    public Elevator actualElevator;
    /// <summary>
    /// Makes the city/room swap happen once per elevator ride; the 'e' key clears it when a ride
    /// may start.
    /// </summary>
    bool scenery_up_down_switched;
    public Room actualRoom;
    /// <summary>
    /// Wall-contact latches, one per room wall, so the crash sound plays only on the first frame of
    /// contact. Being static, they are shared by all instances.
    /// </summary>
    static bool crashWall0 = false;
    static bool crashWall1 = false;
    static bool crashWall2 = false;
    static bool crashWall3 = false;
    /// <summary>
    /// Latch so that a door opening is handled once per approach. It clears only when the player
    /// stands in no door opening at all.
    /// </summary>
    bool nearDoor;
    /// <summary>
    /// The one bullet in flight, always CreateStreets.bulletItem when set; while it is non-null
    /// Shoot refuses to fire again.
    /// </summary>
    Item bullet;
    float bulletDuration;
    float bulletTimeLimit;
    Vector3 bulletDirection;
    /// <summary>
    /// Building whose outline is being animated, cleared when the animation ends.
    /// collapsingBuildingPersist, the name and the follow-up number keep describing the last
    /// destroyed building after that.
    /// </summary>
    public Building collapsingBuilding;
    public Building collapsingBuildingPersist;
    public string collapsingBuildingName;
    public int collapsingBuildingMoreInfo;
    bool bulletFromUFO;
    public Item UFO;
    /// <summary>
    /// Number of passes the attacker makes (2 or 3) and the passes completed; it leaves once the
    /// counter is greater than the count.
    /// </summary>
    int UFOflycount;
    int UFOflycounter;
    Vector3 UFOdirection;
    /// <summary>
    /// Range at which a passing attacker turns back, shrinking to 60–95% of itself on each pass;
    /// UFOshootDistance is half of it.
    /// </summary>
    float UFOdistance;
    float UFOshootDistance;
    bool compassBroken;
    /// <summary>
    /// While set, the camera drops and tumbles, and input-driven yaw, pitch and snapping are
    /// suppressed until Crash clears it on reaching the ground.
    /// </summary>
    bool fallingDown;

    /// <summary>
    /// While set, the camera plunges at 50000 units per second; Crash clears it on impact and
    /// resets the scene.
    /// </summary>
    public bool crash_landing;
    public bool starting;

    public AudioSource audioSource;
    public AudioClip clipBell;
    public AudioClip clipElevatorDown;
    public AudioClip clipElevatorUp;
    public AudioClip clipWallCrash;
    public AudioClip clipDoor;
    public AudioClip clipCrash;
    public AudioClip clipShoot;
    public AudioClip clipBuildingCollapsing;
    public AudioClip clipDestroyed;
    public AudioClip clipTeleport;
    public AudioClip clipElevatorOrbitalDown;
    public AudioClip clipElevatorOrbitalUp;

    public static int movement_type = 0;             // 0- walking .. 1-flying .. 2-developer flying

    /// <summary>
    /// Latch for the cheat 'm' key; it is cleared on any frame in which 'm' was not just pressed.
    /// </summary>
    bool mKeyPressed;
    /// <summary>
    /// Target speed in ship units, which may be negative for reverse; camera_speed eases toward
    /// selectedSpeed × speedRatio.
    /// </summary>
    int selectedSpeed;
    /// <summary>
    /// Last throttle command: ±1..±10 for keys 1–9 and 0 (0 counts as 10, negative with Shift), 11
    /// for stop, 12 and 13 for the '=' and '-' nudges, 0 when idle. A change of command rings the
    /// bell.
    /// </summary>
    int speedKeyPressed = 0;
    float speedDifference;
    /// <summary>
    /// Height before this frame's move, used to detect crossing down through the orbital roof.
    /// </summary>
    float lastPositionY;

    /// <summary>
    /// Ship the player is inside. Its own object is hidden while boarded, and its speed, rotation
    /// and takeoff values drive flight.
    /// </summary>
    Item onboardShip;

    float wiggle_up_down;


    public GamePlay gamePlayScript;
    public CreateStreets createStreetsScript;

    public BensonAudioGenerator bensonAudio;

    /// <summary>
    /// HUD gauges. Start captures the RectTransforms and their anchored positions, and Update
    /// offsets them from those bases in proportion to heading and pitch.
    /// </summary>
    RectTransform compassRectTransform;
    RectTransform elevationRectTransform;
    float elevationX;
    float elevationY;
    float elevationZ;
    float compassX;
    float compassY;
    float compassZ;
    Text compassLED;
    Text elevationLED;
    RawImage altWarning;
    RawImage ufoWarning;
    RawImage metalRed;
    RawImage metalBlue;
    RawImage metalGreen;
    RawImage destroyImage;
    /// <summary>
    /// Seconds since the attacker warning last toggled; it blinks every 0.8 seconds.
    /// </summary>
    float ufoWarningCounter;
    Text altitudeLED;
    Text speedLED;
    Text locLEDX;
    Text locLEDY;
    Image blackScreen;
    public RawImage elevatorImage;
    public RawImage sightsImage;    
    
    VideoPlayer MyVideoPlayer;

    GameObject canvas;
    GameObject cylinder;
    GameObject targ;

    bool mechanoidSold;

    GameObject sky;

    int old_messageCounter;

    // Use this for initialization
    void Start () {

        // GameObject.Find only returns active objects, so every named object below must exist and
        // be active at start, or the GetComponent calls that follow throw.
        crash_landing = false;
        starting = false;

        canvas = GameObject.Find("Canvas");
        cylinder = GameObject.Find("Cylinder");

        targ = GameObject.Find("Targ");

        sky = GameObject.Find("Sky");
        // The sky object stays hidden until an interstellar ship is boarded; it is placed one unit
        // above the start position.
        sky.SetActive(false);

        sky.gameObject.transform.position = transform.position + new Vector3(0.0f, 1.0f, 0.0f);

        bensonAudio = FindObjectOfType<BensonAudioGenerator>();

        mechanoidBuildingsDestroyed = 0;
        palyarBuildingsDestroyed = 0;

        cam = GetComponent<Camera>();

        gamePlayScript = FindObjectOfType<GamePlay>();

        createStreetsScript = FindObjectOfType<CreateStreets>();

        // The gauges' starting positions are the bases that Update moves them away from.
        compassRectTransform = GameObject.Find("Compass").GetComponent<RectTransform>();
        compassX = compassRectTransform.anchoredPosition3D.x;
        compassY = compassRectTransform.anchoredPosition3D.y;
        compassZ = compassRectTransform.anchoredPosition3D.z;

        elevationRectTransform = GameObject.Find("Elevation").GetComponent<RectTransform>();
        elevationX = elevationRectTransform.anchoredPosition3D.x;
        elevationY = elevationRectTransform.anchoredPosition3D.y;
        elevationZ = elevationRectTransform.anchoredPosition3D.z;

        compassLED = GameObject.Find("CompassText").GetComponent<Text>();
        elevationLED = GameObject.Find("ElevationText").GetComponent<Text>();

        altWarning = GameObject.Find("AltWarning").GetComponent<RawImage>();
        altWarning.enabled = false;

        ufoWarning = GameObject.Find("UFOWarning").GetComponent<RawImage>();
        ufoWarning.enabled = false;

        metalRed = GameObject.Find("MetalRed").GetComponent<RawImage>();
        metalRed.enabled = false;
        metalGreen = GameObject.Find("MetalGreen").GetComponent<RawImage>();
        metalGreen.enabled = false;
        metalBlue = GameObject.Find("MetalBlue").GetComponent<RawImage>();
        metalBlue.enabled = false;

        altitudeLED = GameObject.Find("AltitudeText").GetComponent<Text>();
        speedLED = GameObject.Find("SpeedText").GetComponent<Text>();
        locLEDX = GameObject.Find("LocTextX").GetComponent<Text>();
        locLEDY = GameObject.Find("LocTextY").GetComponent<Text>();

        blackScreen = GameObject.Find("BlackScreen").GetComponent<Image>();

        UFO = null;
        collapsingBuilding = null;
        collapsingBuildingPersist = null;
        collapsingBuildingName = "";
        collapsingBuildingMoreInfo = 0;
        movement_type = 0;
        dartBought = false;
        dartStolen = false;
        itemToSell = null;
        hasAntenna = false;
        hasNovaDrive = false;
        wiggle = true;
        wiggle_phase = 0.0f;
        walk_up_phase = 0;
        camera_speed = 0.0f;
        camera_side_speed = 0.0f;
        camera_up_speed = 0.0f;
        camera_rotation_speed_X = 0.0f;
        camera_rotation_speed_Y = 0.0f;
        camera_orbit_speed = 0.0f;
        elevatorMovingDown = false;
        elevatorMovingUp = false;
        altitude = 0;
        underground = false;
        actualElevator = null;
        actualRoom = null;

        audioSource = GetComponent<AudioSource>();

        elevatorImage.enabled = false;

        // The power amp is granted at start only in cheat mode.
        hasPowerAmp = cheatMode;
    }

    // Update is called once per frame
    void Update () {

        // Wraps the world every 280 sectors on x and z. For example, a z position of 140.5 sectors
        // becomes −139.5, so the player crosses from one edge to the other without a jump in the
        // view.
        float actual_z_sector_top = transform.position.z / CreateStreets.scale;
        float actual_x_sector_left = transform.position.x / CreateStreets.scale;

        Vector3 pos = transform.position;
        if (actual_z_sector_top > 140.0f)
        {
            pos.z -= 280.0f * CreateStreets.scale;
            transform.position = pos;
        }
        else if (actual_z_sector_top < -140.0f)
        {
            pos.z += 280.0f * CreateStreets.scale;
            transform.position = pos;
        }

        if (actual_x_sector_left > 140.0f)
        {
            pos.x -= 280.0f * CreateStreets.scale;
            transform.position = pos;
        }
        else if (actual_x_sector_left < -140.0f)
        {
            pos.x += 280.0f * CreateStreets.scale;
            transform.position = pos;
        }

        // Per-frame steps for developer flight and for pitch; frameOrbitSpeed gives 45 degrees of
        // pitch per second.
        float frameSpeed = 10.0f * Time.deltaTime;
        float frameSideSpeed = 1.0f * Time.deltaTime;
        float frameUpSpeed = 5.0f * Time.deltaTime;
        float frameOrbitSpeed = 45.0f * Time.deltaTime;

        float rotation_Y = 0.0f;
        float broken_compass_rotation_speed = 20.0f * Time.deltaTime;
        float scene_rotation_speed_Y = 0.0f;

        float automatic_rotation_speed = 0.0f;
        float automatic_rotation_speed_damping = 0.0f;
        // Height at the start of the frame, compared after the move to find how far the camera
        // climbed.
        float ahead_altitude = transform.position.y;
        float pitch;

        if (hasMetalDetector)
        {
            // Below ground or above a height of 250 the detector shows red without searching.
            if (underground || transform.position.y > 250.0f)
            {
                metalRed.enabled = true;
                metalBlue.enabled = false;
                metalGreen.enabled = false;
            }
            else
            {
                // Finds the building nearest to the camera in 3D. With an empty list the distance
                // stays 999999 and the red branch is taken, so bestBuilding is never used while
                // null.
                float bestDistance = 999999.0f;
                Building bestBuilding = null;
                for (int index = 0; index < CreateStreets.buildings.Count; index++)
                {
                    Building building = CreateStreets.buildings[index];
                    float distance = Vector3.Distance(transform.position, building.realCenter);
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        bestBuilding = building;
                    }
                }

                // Red means nothing within 250 units or an unowned building, blue a MECHANOID
                // building, green a PALYAR building.
                if (bestDistance > 250.0f)
                {
                    metalRed.enabled = true;
                    metalBlue.enabled = false;
                    metalGreen.enabled = false;
                }
                else if (bestBuilding.owner.Equals("MECHANOID"))
                {
                    metalRed.enabled = false;
                    metalBlue.enabled = true;
                    metalGreen.enabled = false;
                }
                else if (bestBuilding.owner.Equals("PALYAR"))
                {
                    metalRed.enabled = false;
                    metalBlue.enabled = false;
                    metalGreen.enabled = true;
                }
                else
                {
                    metalRed.enabled = true;
                    metalBlue.enabled = false;
                    metalGreen.enabled = false;
                }
            }
        }
        else
        {
            metalRed.enabled = false;
            metalBlue.enabled = false;
            metalGreen.enabled = false;
        }

        // The teleport flash ramps the room light up at 100 per second to past 50, then back down
        // to 1.5, about a second in all. The room's own colour and intensity 1.5 are then
        // restored.
        if (teleporting)
        {
            if (teleportingIncreaseBrightness)
            {
                teleportRoom.lightComp.color = Color.white;
                teleportRoom.lightComp.intensity += Time.deltaTime * 100.0f;
                if (teleportRoom.lightComp.intensity > 50.0f)
                {
                    teleportingIncreaseBrightness = false;
                }
            }
            else
            {
                teleportRoom.lightComp.intensity -= Time.deltaTime * 100.0f;
                if (teleportRoom.lightComp.intensity <= 1.5f)
                {
                    teleporting = false;
                    teleportRoom.lightComp.color = teleportRoom.backgroundColor;
                    teleportRoom.lightComp.intensity = 1.5f;
                }
            }
        }

        // Chooses how fast held turn keys build yaw speed and the factor applied to it on each
        // frame with no turn key held. Walking leaves both at 0 and sets its yaw directly later.
        switch (movement_type)
        {
            case 0: // walk
                break;
            case 1: // fly
                if (onboardShip != null)
                {
                    scene_rotation_speed_Y = onboardShip.rotationAcceleration * Time.deltaTime;
                    automatic_rotation_speed_damping = onboardShip.rotationSlowdown;
                }
                break;
            default: // dev fly
                scene_rotation_speed_Y = 10.0f * Time.deltaTime;
                automatic_rotation_speed_damping = 0.5f;
                break;
        }

        if (UFO != null)
        {
            // Toggles the warning image every 0.8 seconds while an attacker exists.
            ufoWarningCounter += Time.deltaTime;
            if (ufoWarningCounter > 0.8f)
            {
                ufoWarningCounter = 0;
                ufoWarning.enabled = !ufoWarning.enabled;
            }

            Vector3 ufoPosition;
            // When the attacker has a distant-object record, that record's originalPosition is
            // read and written, so both stay in step.
            if (UFO.distantObject != null)
            {
                ufoPosition = UFO.distantObject.originalPosition;
            }
            else
            {
                ufoPosition = UFO.gameObject.transform.position;
            }
            ufoPosition += UFOdirection * UFOspeed * speedRatio * Time.deltaTime;
            UFO.gameObject.transform.position = ufoPosition;
            if (UFO.distantObject != null)
            {
                UFO.distantObject.originalPosition = ufoPosition;
            }

            float distance = Vector3.Distance(ufoPosition, transform.position);
            if (UFOapproaching)
            {
                // Closer than 0.1 sectors, the attacker stops homing and keeps its current
                // direction, flying past the player.
                if (distance < 0.1f * CreateStreets.scale)
                {
                    UFOapproaching = false;
                }
                else
                {
                    // Re-aims every frame at a point one unit above the camera while approaching.
                    UFOdirection = new Vector3(transform.position.x - ufoPosition.x, transform.position.y + 1f - ufoPosition.y, transform.position.z - ufoPosition.z);
                    UFOdirection.Normalize();
                }
            }
            else
            {
                // On the pass before the last, the ship fires once it is beyond half its turn
                // distance. Shoot refuses while a bullet is already out. Beyond the turn distance
                // the ship turns back, on this pass too.
                if (UFOflycounter == UFOflycount - 1 && distance > UFOshootDistance && distance <= UFOdistance)
                {
                    Shoot(true);
                }
                else
                {
                    // Passing beyond the turn range ends a pass. After the last pass the attacker
                    // is removed; otherwise it turns back. For example, with a range of 100 the
                    // next range falls between 60 and 95.
                    if (distance > UFOdistance)
                    {
                        UFOflycounter++;
                        if (UFOflycounter > UFOflycount)
                        {
                            UFO.gameObject.SetActive(false);
                            createStreetsScript.RemoveDistantObject(UFO.gameObject);
                            UFO = null;
                            ufoWarning.enabled = false;
                        }
                        else
                        {
                            UFOdistance = Random.Range(UFOdistance * 0.6f, UFOdistance * 0.95f);
                            UFOdirection = new Vector3(transform.position.x - ufoPosition.x, transform.position.y + 1f - ufoPosition.y, transform.position.z - ufoPosition.z);
                            UFOdirection.Normalize();
                            UFOapproaching = true;
                            UFOshootDistance = UFOdistance * 0.5f;
                        }
                    }
                }
            }
        }

        // The collapse animation lowers collapsingHeight by 10 per second when the building is
        // going down and raises it by 10 per second when it is being rebuilt.
        if (collapsingBuilding != null)
        {
            if (collapsingBuilding.collapsed)
            {
                collapsingBuilding.collapsingHeight -= Time.deltaTime * 10.0f;
            }
            else
            {
                collapsingBuilding.collapsingHeight += Time.deltaTime * 10.0f;
            }
            for (int index = 0; index < collapsingBuilding.lines.Count; index++)
            {
                BuildingLine buildingLine = collapsingBuilding.lines[index];
                LineRenderer lineRenderer = buildingLine.line;

                Vector3 vert0;
                Vector3 vert1;
                vert0 = lineRenderer.GetPosition(0);
                vert1 = lineRenderer.GetPosition(1);

                // Line vertices keep height in z and ground position in x and y, so each end's z
                // is scaled by the fraction collapsingHeight / maxPos.y of full height.
                vert0.z = buildingLine.firstVertex.z * collapsingBuilding.collapsingHeight / collapsingBuilding.maxPos.y;
                vert1.z = buildingLine.secondVertex.z * collapsingBuilding.collapsingHeight / collapsingBuilding.maxPos.y;

                Vector2 vert2D = new Vector2(buildingLine.firstVertex.x, buildingLine.firstVertex.y);
                Vector2 center2D = new Vector2(collapsingBuilding.center.x, collapsingBuilding.center.z);
                // Sideways jitter grows with the vertex's ground distance from the centre and with
                // how far the building has fallen, and it gets ±0.5 random noise on top. It is
                // applied in proportion to the vertex's height, so the base stays in place.
                float val = Vector2.Distance(center2D, vert2D) / CreateStreets.scale * 0.5f * (1.0f - collapsingBuilding.collapsingHeight / collapsingBuilding.maxPos.y);
                val = Random.Range(val - 0.5f, val + 0.5f);
                vert0.x = buildingLine.firstVertex.x + val * buildingLine.firstVertex.z / collapsingBuilding.maxPos.y;
                vert0.y = buildingLine.firstVertex.y + val * buildingLine.firstVertex.z / collapsingBuilding.maxPos.y;

                lineRenderer.SetPosition(0, vert0);

                vert2D = new Vector2(buildingLine.secondVertex.x, buildingLine.secondVertex.y);
                val = Vector2.Distance(center2D, vert2D) / CreateStreets.scale * 0.5f * (1.0f - collapsingBuilding.collapsingHeight / collapsingBuilding.maxPos.y);
                val = Random.Range(val - 0.5f, val + 0.5f);
                vert1.x = buildingLine.secondVertex.x + val * buildingLine.secondVertex.z / collapsingBuilding.maxPos.y;
                vert1.y = buildingLine.secondVertex.y + val * buildingLine.secondVertex.z / collapsingBuilding.maxPos.y;

                lineRenderer.SetPosition(1, vert1);
            }
            // The animation ends at height 0 for a collapse or at full height for a rebuild, and
            // collapsingProcess is cleared then.
            if (collapsingBuilding.collapsed)
            {
                if (collapsingBuilding.collapsingHeight <= 0.0f)
                {
                    collapsingBuilding.collapsingProcess = false;
                    collapsingBuilding = null;
                }
            }
            else
            {
                if (collapsingBuilding.collapsingHeight >= collapsingBuilding.maxPos.y)
                {
                    collapsingBuilding.collapsingProcess = false;
                    collapsingBuilding = null;
                }
            }
        }

        if (bullet != null)
        {
            // A bullet lives 2.5 seconds when fired by the player and 5 seconds when fired by the
            // attacker, then it is hidden.
            bulletDuration += Time.deltaTime;
            if (bulletDuration > bulletTimeLimit)
            {
                CreateStreets.bulletItem.gameObject.SetActive(false);
                bullet = null;
            }
            else
            {
                if (bulletFromUFO)
                {
                    // An attacker's bullet homes in: unless it hit the player this frame, it
                    // re-aims at the camera every frame.
                    if (!UFOShot())
                    {
                        float x = transform.position.x - bullet.gameObject.transform.position.x;
                        float y = transform.position.y - bullet.gameObject.transform.position.y;
                        float z = transform.position.z - bullet.gameObject.transform.position.z;
                        bulletDirection = new Vector3(x, y, z);
                        bulletDirection.Normalize();
                    }
                }
                else
                {
                    bool UFOshot = false;
                    if (UFO != null)
                    {
                        // The player's bullet destroys the attacking ship within 1 unit and ends
                        // there, with no building test.
                        if (Vector3.Distance(UFO.gameObject.transform.position, bullet.gameObject.transform.position) < 1.0f)
                        {
                            CreateStreets.bulletItem.gameObject.SetActive(false);
                            bullet = null;
                            UFO.gameObject.SetActive(false);
                            createStreetsScript.RemoveDistantObject(UFO.gameObject);
                            UFO = null;
                            ufoWarning.enabled = false;
                            gamePlayScript.BensonMessage("ENEMY SHIP DESTROYED", 3);
                            audioSource.PlayOneShot(clipBuildingCollapsing, volume * 0.7f);
                            UFOshot = true;
                        }
                    }
                    // Building hits are tested only when the bullet did not hit the attacker this
                    // frame.
                    if (!UFOshot)
                    {
                        if (BuildingShot())
                        {
                            CreateStreets.bulletItem.gameObject.SetActive(false);
                            bullet = null;
                        }
                    }
                }
            }

            // The shared bullet object moves on every frame this block runs, including the frame
            // in which it is hidden.
            Vector3 offset;
            if (bulletFromUFO)
            {
                offset = bulletDirection * bulletUFOSpeed * speedRatio;
            }
            else
            {
                offset = bulletDirection * bulletSpeed * speedRatio;
            }
            CreateStreets.bulletItem.gameObject.transform.position +=
                new Vector3(Time.deltaTime * offset.x, Time.deltaTime * offset.y, Time.deltaTime * offset.z);
        }

        if (elevatorMovingDown)
        {
            float screenHeight = Screen.height;
            // Image values are given against a 521-pixel height, so on a 1042-pixel screen
            // imageBegin is −3200 and imageSpeedRatio 800.
            float imageBegin = elevatorImageBegin / 521.0f * screenHeight;
            float imageSpeedRatio = elevatorImageSpeedRatio / 521.0f * screenHeight;
            float playerPosY = transform.position.y;
            if (onRoof)
            {
                // On the roof the ride starts high above the ground, so heights above 60000 are
                // shifted down by 64997 to fall in the same 1 to −20 range as a street-level ride.
                if (playerPosY > 60000.0f)
                {
                    playerPosY -= 64997.0f;
                }
            }
            // Ride speed peaks halfway down. With depth −20 the middle value is 10.5: at y 1 the
            // factor is 12.5 − 11.5 = 1, at −10.5 it is 12.5, and at −20 it is 3.
            float playerDepthMiddle = (Mathf.Abs(elevatorDepth) + 1) / 2;
            float playerPosRatio = playerDepthMiddle + 2.0f - Mathf.Abs(playerPosY + playerDepthMiddle);

            transform.position -= transform.up * elevatorSpeed * playerPosRatio * Time.deltaTime;
            elevatorImage.transform.position = new Vector3(elevatorImage.transform.position.x,
                imageBegin - playerPosY * imageSpeedRatio, elevatorImage.transform.position.z);

            if (!elevatorImage.enabled) elevatorImage.enabled = true;

            // The city is swapped for the room once, when the cage passes a third of the depth
            // (about −6.67).
            if (!scenery_up_down_switched)
            {
                if (playerPosY <= elevatorDepth / 3.0f)
                {
                    scenery_up_down_switched = true;
                    SwitchSceneryToUnderground();
                }
            }

            // On arrival the height is set to exactly elevatorDepth and the player counts as
            // underground.
            if (playerPosY <= elevatorDepth)
            {
                elevatorImage.enabled = false;
                transform.position = new Vector3(transform.position.x, elevatorDepth, transform.position.z);
                underground = true;
                elevatorMovingDown = false;
            }
            return;
        }
        else if (elevatorMovingUp)
        {
            float screenHeight = Screen.height;
            float imageBegin = elevatorImageBegin / 521.0f * screenHeight;
            float imageSpeedRatio = elevatorImageSpeedRatio / 521.0f * screenHeight;

            float playerPosY = transform.position.y;
            if (onRoof)
            {
                if (playerPosY > 60000.0f)
                {
                    playerPosY -= 64997.0f;
                }
            }
            float playerDepthMiddle = (Mathf.Abs(elevatorDepth) + 1) / 2;
            float playerPosRatio = playerDepthMiddle + 2.0f - Mathf.Abs(playerPosY + playerDepthMiddle);
            transform.position += transform.up * elevatorSpeed * playerPosRatio * Time.deltaTime;
            elevatorImage.transform.position = new Vector3(elevatorImage.transform.position.x,
                imageBegin - playerPosY * imageSpeedRatio, elevatorImage.transform.position.z);

            if (!elevatorImage.enabled) elevatorImage.enabled = true;

            if (!scenery_up_down_switched)
            {
                // The room is swapped back for the city once, when the cage rises above a third of
                // the depth.
                if (transform.position.y >= elevatorDepth / 3.0f)
                {
                    scenery_up_down_switched = true;
                    SwitchSceneryToGround();
                }
            }

            // Arrival at the top puts the player at 64998 on the roof or at 1 at street level.
            if (playerPosY >= 1.0f)
            {
                elevatorImage.enabled = false;
                if (onRoof)
                {
                    transform.position = new Vector3(transform.position.x, 64998.0f, transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, 1.0f, transform.position.z);
                }
                underground = false;
                elevatorMovingUp = false;
            }
            return;
        }
        else
        {

            //--------------------

            if (cheatMode)
            {
                // Cheat keys: 'm' cycles walk, fly and developer flight, and 'f' starts a fall.
                if (Input.GetKeyDown("m"))
                {
                    if (!mKeyPressed)
                    {
                        mKeyPressed = true;
                        movement_type++;
                        if (movement_type > 2)
                        {
                            movement_type = 0;
                        }
                        switch (movement_type)
                        {
                            case 0:
                                gamePlayScript.BensonMessage("WALKING MODE", 3);
                                // Returning to walking puts the camera back at standing height,
                                // which differs below ground, and levels it.
                                if (underground)
                                {
                                    transform.position = new Vector3(transform.position.x, -21.0f + CreateStreets.playerUpUnderground, transform.position.z);
                                }
                                else
                                {
                                    transform.position = new Vector3(transform.position.x, CreateStreets.playerUpGround, transform.position.z);
                                }
                                transform.eulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                                onboardShip = null;
                                break;
                            case 1:
                                gamePlayScript.BensonMessage("FLY MODE", 3);
                                // Flying by cheat uses the first item in the list as the ship.
                                onboardShip = CreateStreets.items[0];
                                break;
                            case 2:
                                gamePlayScript.BensonMessage("DEV FLY MODE", 3);
                                onboardShip = null;
                                break;
                        }
                    }
                }
                else
                {
                    mKeyPressed = false;
                }

                if (Input.GetKeyDown("f"))
                {
                    StartFallingDown();
                }
            }

            //--------------------

            if (Input.GetKeyDown("e"))
            {
                // Elevator key. Below ground it rides up only if the current room has an elevator.
                // Above ground it needs altitude 0 or the roof, and the player must stand inside a
                // cage.
                scenery_up_down_switched = false;
                if (underground)
                {
                    actualElevator = actualRoom.elevator;
                    if (actualElevator != null)
                    {
                        elevatorMovingUp = true;
                        volume = 0.5f;
                        if (onRoof)
                        {
                            audioSource.PlayOneShot(clipElevatorOrbitalUp, volume);
                        }
                        else
                        {
                            audioSource.PlayOneShot(clipElevatorUp, volume);
                        }
                    }
                }
                else
                {
                    if (altitude == 0 || onRoof)
                    {
                        actualElevator = isPlayerInCage();
                        if (actualElevator != null)
                        {
                            // Starting a ride down removes any attacker and its warning.
                            if (UFO != null)
                            {
                                UFO.gameObject.SetActive(false);
                                createStreetsScript.RemoveDistantObject(UFO.gameObject);
                                UFO = null;
                                ufoWarning.enabled = false;
                            }
                            actualRoom = actualElevator.room;
                            elevatorMovingDown = true;
                            volume = 0.5f;
                            if (onRoof)
                            {
                                audioSource.PlayOneShot(clipElevatorOrbitalDown, volume);
                            }
                            else
                            {
                                audioSource.PlayOneShot(clipElevatorDown, volume);
                            }
                        }
                    }
                }
            }

            // The cylinder follows the player on x and z, and it is hidden above altitude 3000.
            if (altitude > 3000)
            {
                cylinder.SetActive(false);
            }
            else
            {
                cylinder.SetActive(true);
                cylinder.transform.position = new Vector3(transform.position.x, cylinder.transform.position.y, transform.position.z);
            }

            //--------------------

            if (Input.GetKeyDown("y"))
            {
                // The 'y' answer is tied to specific messageCounter values: buying the DART,
                // renting a ship or the final prompt.
                if (gamePlayScript.messageCounter == 24 || gamePlayScript.messageCounter == 26 ||
                    gamePlayScript.messageCounter == 28 || gamePlayScript.messageCounter == 30)
                {
                    BuyDart();
                }
                else if (gamePlayScript.messageCounter == 173)
                {
                    RentShip();
                }
                else if (gamePlayScript.messageCounter == 183)
                {
                    // The final prompt needs the Novadrive or a rented ship. If the advert
                    // building is currently destroyed, a sequence plays instead of the final
                    // scene.
                    if (!hasNovaDrive && !shipRent)
                    {
                        gamePlayScript.BensonMessage("NOVADRIVE REQUIRED", 3);
                    }
                    else
                    {
                        if (advertDestroyed)
                        {
                            gamePlayScript.BensonSequence(118);
                        }
                        else
                        {
                            FinalSequence();
                        }
                    }
                }
            }

            if (Input.GetKeyDown("t"))
            {
                // Pickup is blocked while messageCounter is between 1 and 34.
                if (gamePlayScript.messageCounter > 34 || gamePlayScript.messageCounter <= 0)
                {
                    PickUpItem();
                }
            }

            if (Input.GetKeyDown("d"))
            {
                DropItem();
            }

            if (Input.GetKeyDown("b"))
            {
                BoardItem();
            }

            if (Input.GetKeyDown("l"))
            {
                UnboardItem();
            }

            if (Input.GetKeyDown("insert"))
            {
                // Shoot refuses while walking and while a bullet is already in flight.
                Shoot(false);
            }

            switch (movement_type)
            {
                case 0: // walk
                    if (Input.GetKey("up"))
                    {
                        // Any walking input while messageCounter is between 31 and 35 starts
                        // sequence 44. Left Shift walks at 100 instead of 1.5.
                        moveAfterStart = true;
                        if (gamePlayScript.messageCounter > 30 && gamePlayScript.messageCounter < 36) gamePlayScript.BensonSequence(44);
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            camera_speed = 100.0f;
                        }
                        else
                        {
                            camera_speed = walking_speed;
                        }
                    }
                    else if (Input.GetKey("down"))
                    {
                        moveAfterStart = true;
                        if (gamePlayScript.messageCounter > 30 && gamePlayScript.messageCounter < 36) gamePlayScript.BensonSequence(44);
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            camera_speed = -100.0f;
                        }
                        else
                        {
                            camera_speed = -walking_speed;
                        }
                    }
                    else
                    {
                        camera_speed = 0.0f;
                    }
                    
                    if (Input.GetKey("right"))
                    {
                        if (gamePlayScript.messageCounter > 30 && gamePlayScript.messageCounter < 36) gamePlayScript.BensonSequence(44);
                        camera_rotation_speed_Y = 1.0f;                        
                    }
                    else if (Input.GetKey("left"))
                    {
                        if (gamePlayScript.messageCounter > 30 && gamePlayScript.messageCounter < 36) gamePlayScript.BensonSequence(44);
                        camera_rotation_speed_Y = -1.0f;
                    }
                    else
                    {
                        camera_rotation_speed_Y = 0.0f;
                    }                    
                    
                    // Walking yaw is set directly: ±51.42 degrees per second while an arrow key is
                    // held, and 0 otherwise.
                    rotation_Y = walk_degreesPerSecond * Time.deltaTime * camera_rotation_speed_Y;
                    break;
                case 1: // fly

                    // Throttle and pitch input work only above ground in a boarded ship. A key
                    // that matches the current command is ignored, so the bell rings only on a
                    // change.
                    if (!underground)
                    {
                        if (onboardShip != null)
                        {
                            if (Input.GetKeyDown("1"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -1)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -1;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 1)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 1;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("2"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -2)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -2;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 2)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 2;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("3"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -3)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -3;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 3)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 3;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("4"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -4)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -4;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 4)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 4;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("5"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -5)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -5;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 5)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 5;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("6"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -6)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -6;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 6)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 6;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("7"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -7)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -7;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 7)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 7;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("8"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -8)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -8;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 8)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 8;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("9"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -9)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -9;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 9)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 9;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("0"))
                            {
                                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                                {
                                    if (speedKeyPressed != -10)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = -10;
                                    }
                                }
                                else
                                {
                                    if (speedKeyPressed != 10)
                                    {
                                        audioSource.PlayOneShot(clipBell, volume);
                                        speedKeyPressed = 10;
                                    }
                                }
                            }
                            else if (Input.GetKeyDown("space") ||
                                    Input.GetKey("page up"))
                            {
                                // Stop is accepted only while some speed command is active; page
                                // up counts while held, not only on the first press.
                                if (speedKeyPressed != 11 && speedKeyPressed != 0)
                                {
                                    audioSource.PlayOneShot(clipBell, volume);
                                    speedKeyPressed = 11;
                                }
                            }
                            else if (Input.GetKeyDown(KeyCode.Equals))
                            {
                                // The nudge keys work only while moving and act on the current
                                // target: 200 becomes 206 with '=' and 197 with '-'. Codes 12 and
                                // 13 keep the nudged target in the step below.
                                if (camera_speed != 0)
                                {
                                    audioSource.PlayOneShot(clipBell, volume);
                                    speedKeyPressed = 12;
                                    selectedSpeed = (int)Mathf.Round(selectedSpeed + selectedSpeed * 0.03f); // +0:03
                                }
                            }
                            else if (Input.GetKeyDown(KeyCode.Minus))
                            {
                                if (camera_speed != 0)
                                {
                                    audioSource.PlayOneShot(clipBell, volume);
                                    speedKeyPressed = 13;
                                    selectedSpeed = (int)Mathf.Round(selectedSpeed - selectedSpeed * 0.015f); // -0:015
                                }
                            }

                            if (speedKeyPressed != 0)
                            {
                                // Keys 1–10 set the target from the ship's ground or air maximum,
                                // doubled for a DART with the power amp, then halved once for each
                                // step below 10. With a maximum of 1024, key 7 gives 1024 / 8 =
                                // 128 and key 1 gives 2.
                                int pressedKey = Mathf.Abs(speedKeyPressed);
                                if (pressedKey > 0 && pressedKey < 11)
                                {
                                    if (altitude == 0)
                                    {
                                        selectedSpeed = onboardShip.maxSpeedGround;
                                    }
                                    else
                                    {
                                        selectedSpeed = onboardShip.maxSpeedAir;
                                    }

                                    if (hasPowerAmp)
                                    {
                                        if (onboardShip.shipType == shipTypeEnum.DART)
                                        {
                                            selectedSpeed *= 2;
                                        }
                                    }


                                    if (pressedKey < 10)
                                    {
                                        selectedSpeed = (int)(selectedSpeed / Mathf.Pow(2, 10 - pressedKey));
                                    }
                                }
                                else if (pressedKey == 11)
                                {
                                    selectedSpeed = 0;
                                }
                                // Shifted keys reverse the target, so Shift+3 with a maximum of
                                // 1024 gives −4.
                                if (speedKeyPressed < 0)
                                {
                                    selectedSpeed = -selectedSpeed;
                                }

                                // camera_speed moves each second by the gap measured in ship
                                // units, so the gap shrinks each frame, and it is clamped so it
                                // cannot overshoot selectedSpeed × speedRatio.
                                speedDifference = selectedSpeed - (camera_speed / speedRatio);
                                if (speedDifference != 0)
                                {
                                    camera_speed += speedDifference * Time.deltaTime;
                                    if (speedDifference > 0)
                                    {
                                        if (camera_speed > selectedSpeed * speedRatio)
                                        {
                                            camera_speed = selectedSpeed * speedRatio;
                                        }
                                    }
                                    else if (speedDifference < 0)
                                    {
                                        if (camera_speed < selectedSpeed * speedRatio)
                                        {
                                            camera_speed = selectedSpeed * speedRatio;
                                        }
                                    }
                                }
                                // Stopping ends once camera_speed falls below 1; a reverse speed
                                // is already below 1, so it is zeroed at once.
                                if (speedKeyPressed == 11)
                                {
                                    if (camera_speed < 1)
                                    {
                                        speedKeyPressed = 0;
                                        camera_speed = 0.0f;
                                    }
                                }
                            }

                            if (Input.GetKey("up"))
                            {
                                // Pitch keys work only in the air and off the roof, at 45 degrees
                                // per second.
                                if (altitude > 0 && !onRoof)
                                {
                                    camera_rotation_speed_X = frameOrbitSpeed;
                                }
                                else
                                {
                                    camera_rotation_speed_X = 0.0f;
                                }
                            }
                            else if (Input.GetKey("down"))
                            {
                                if (altitude > 0 && !onRoof)
                                {
                                    camera_rotation_speed_X = -frameOrbitSpeed;
                                }
                                else if (onboardShip.maxSpeedAir > 0 && camera_speed > onboardShip.shipTakeOff * speedRatio)
                                {
                                    camera_rotation_speed_X = -frameOrbitSpeed;
                                    onRoof = false;
                                }
                                else
                                {
                                    camera_rotation_speed_X = 0.0f;
                                }
                            }
                            else
                            {
                                camera_rotation_speed_X = 0.0f;
                            }
                        }
                    }

                    // Held turn keys add the ship's acceleration each frame up to
                    // ±maxRotationSpeed. Released, the speed is multiplied by rotationSlowdown
                    // each frame and zeroed below 0.01, so a factor of 0.9 gives 1, 0.9, 0.81 and
                    // so on.
                    if (Input.GetKey("right"))
                    {
                        camera_rotation_speed_Y += scene_rotation_speed_Y;
                        if (camera_rotation_speed_Y > onboardShip.maxRotationSpeed)
                        {
                            camera_rotation_speed_Y = onboardShip.maxRotationSpeed;
                        }
                    }
                    else
                    {
                        if (Input.GetKey("left"))
                        {
                            camera_rotation_speed_Y -= scene_rotation_speed_Y;
                            if (camera_rotation_speed_Y < -onboardShip.maxRotationSpeed)
                            {
                                camera_rotation_speed_Y = -onboardShip.maxRotationSpeed;
                            }
                        }
                        else
                        {
                            if (camera_rotation_speed_Y != 0)
                            {
                                camera_rotation_speed_Y *= automatic_rotation_speed_damping;
                                if (camera_rotation_speed_Y < 0.01f && camera_rotation_speed_Y > -0.01f)
                                {
                                    camera_rotation_speed_Y = 0.0f;
                                }
                            }
                        }
                    }

                    rotation_Y = fly_degreesPerSecond * Time.deltaTime * camera_rotation_speed_Y;
                    // With a roll between 45 and 225 degrees the camera is upside down, so the yaw
                    // is reversed to keep left and right as seen.
                    if (transform.localEulerAngles.z > 45.0f && transform.localEulerAngles.z < 225.0f)
                    {
                        rotation_Y = -rotation_Y;
                    }
                    break;
                default: // dev fly

                    // Developer flight: each axis accelerates while its key is held, halves first
                    // when the key opposes the current motion, and decays toward zero when
                    // released.
                    if (Input.GetKey("w"))
                    {
                        if (camera_speed < -1.0f)
                        {
                            camera_speed *= 0.5f;
                        }
                        else
                        {
                            camera_speed = camera_speed + frameSpeed;
                        }
                    }
                    else if (Input.GetKey("s"))
                    {
                        if (camera_speed > 1.0f)
                        {
                            camera_speed *= 0.5f;
                        }
                        else
                        {
                            camera_speed = camera_speed - frameSpeed;
                        }
                    }
                    else
                    {
                        camera_speed = camera_speed * 0.9f;
                        if (camera_speed < 0.1f && camera_speed > -0.1f)
                            camera_speed = 0.0f;
                    }

                    if (Input.GetKey("d"))
                    {
                        if (camera_side_speed < -1.0f)
                        {
                            camera_side_speed *= 0.5f;
                        }
                        else
                        {
                            camera_side_speed = camera_side_speed + frameSideSpeed;
                        }
                    }
                    else if (Input.GetKey("a"))
                    {
                        if (camera_side_speed > 1.0f)
                        {
                            camera_side_speed *= 0.5f;
                        }
                        else
                        {
                            camera_side_speed = camera_side_speed - frameSideSpeed;
                        }
                    }
                    else
                    {
                        camera_side_speed = camera_side_speed * 0.9f;
                        if (camera_side_speed < 0.1f && camera_side_speed > -0.1f)
                            camera_side_speed = 0.0f;
                    }

                    if (Input.GetKey("c"))
                    {
                        camera_orbit_speed = camera_orbit_speed - frameSpeed;
                    }
                    else if (Input.GetKey("z"))
                    {
                        camera_orbit_speed = camera_orbit_speed + frameSpeed;
                    }
                    else
                    {
                        camera_orbit_speed = camera_orbit_speed * 0.8f;
                        if (camera_orbit_speed < 0.1f && camera_orbit_speed > -0.1f)
                            camera_orbit_speed = 0.0f;
                    }

                    if (Input.GetKey("r"))
                    {
                        camera_up_speed = camera_up_speed + frameUpSpeed;
                    }
                    else if (Input.GetKey("f"))
                    {
                        camera_up_speed = camera_up_speed - frameUpSpeed;
                    }
                    else
                    {
                        camera_up_speed = camera_up_speed * 0.9f;
                        if (camera_up_speed < 0.1f && camera_up_speed > -0.1f)
                            camera_up_speed = 0.0f;
                    }

                    if (Input.GetKey("up"))
                    {
                        camera_rotation_speed_X = camera_rotation_speed_X - scene_rotation_speed_Y;
                    }
                    else if (Input.GetKey("down"))
                    {
                        camera_rotation_speed_X = camera_rotation_speed_X + scene_rotation_speed_Y;
                    }
                    else
                    {
                        camera_rotation_speed_X = camera_rotation_speed_X * 0.5f;
                        if (camera_rotation_speed_X < 0.1f && camera_rotation_speed_X > -0.1f)
                            camera_rotation_speed_X = 0.0f;
                    }

                    if (Input.GetKey("right"))
                    {
                        camera_rotation_speed_Y += scene_rotation_speed_Y;
                    }
                    else
                    {
                        if (Input.GetKey("left"))
                        {
                            camera_rotation_speed_Y -= scene_rotation_speed_Y;
                        }
                        else
                        {
                            camera_rotation_speed_Y *= automatic_rotation_speed_damping;
                            if (camera_rotation_speed_Y < 0.01f && camera_rotation_speed_Y > -0.01f)
                            {
                                camera_rotation_speed_Y = 0.0f;
                            }
                        }
                    }

                    // Home resets every speed and puts the camera at (0, 0, −10) facing along
                    // world z.
                    if (Input.GetKeyDown("home"))
                    {
                        camera_speed = 0f;
                        camera_side_speed = 0f;
                        camera_up_speed = 0f;
                        camera_rotation_speed_X = 0f;
                        camera_rotation_speed_Y = 0f;
                        camera_orbit_speed = 0f;
                        transform.position = new Vector3(0, 0, -10.0f);
                        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }

                    rotation_Y = fly_degreesPerSecond * Time.deltaTime * camera_rotation_speed_Y;
                    break;
            }

            // Yaw is applied about the world up axis; it is skipped while falling or
            // crash-landing.
            if (!fallingDown && !crash_landing)
            {
                transform.Rotate(0.0f, rotation_Y, 0.0f, Space.World);
            }
            
            {
                // Pitch is read in 0–360 with level at 0. Upright, localEulerAngles.x 10 gives
                // 350. Upside down, 180 is added or taken away so that an inverted level reads
                // 180.
                pitch = transform.localEulerAngles.x;
                if (transform.localEulerAngles.z < 45.0f || transform.localEulerAngles.z > 225.0f)
                {
                    pitch = 360.0f - pitch;
                }
                else
                {
                    if (pitch > 270.0f)
                    {
                        pitch -= 180.0f;
                    }
                    else
                    {
                        pitch += 180.0f;
                    }
                }
                if (pitch >= 360.0f)
                {
                    pitch -= 360.0f;
                }

                // Pitch from camera_rotation_speed_X is applied here, after pitch was read, so the
                // gauge shows the value from before this frame's pitch change.
                if (!fallingDown && !crash_landing)
                {
                    transform.RotateAround(transform.position, transform.right, camera_rotation_speed_X);
                }
            }

            float heading = transform.localEulerAngles.y;

            if (heading < 0.0f)
            {
                heading += 180.0f;
            }

            if (!fallingDown && !crash_landing)
            {
                // Snapping needs pitch within 45 degrees of level or inverted level. For example,
                // a heading of 88.5 is turned by 1.5 to exactly 90.
                if (pitch >= 315.0f || pitch <= 45.0f || (pitch <= 225 && pitch >= 135))
                {
                    if (!Input.GetKey("right") && !Input.GetKey("left") && rotation_Y == 0.0f)
                    {
                        if (heading < snapAngle)
                        {
                            transform.RotateAround(transform.position, transform.up, -heading);
                        }
                        else if (Mathf.Abs(heading - 90.0f) < snapAngle)
                        {
                            transform.RotateAround(transform.position, transform.up, -(heading - 90.0f));
                        }
                        else if (Mathf.Abs(heading - 180.0f) < snapAngle)
                        {
                            transform.RotateAround(transform.position, transform.up, -(heading - 180.0f));
                        }
                        else if (Mathf.Abs(heading - 270.0f) < snapAngle)
                        {
                            transform.RotateAround(transform.position, transform.up, -(heading - 270.0f));
                        }
                        else if (Mathf.Abs(heading - 360.0f) < snapAngle)
                        {
                            transform.RotateAround(transform.position, transform.up, -(heading - 360.0f));
                        }
                    }
                }
            }
            automatic_rotation_speed = 0.0f;
            // Banking in flight rolls by −22 degrees per unit of yaw speed, measured from 180 when
            // upside down. It is skipped on the ground, on the roof and beyond 45 degrees of
            // pitch.
            if (!underground && !fallingDown && !crash_landing && altitude > 0 && !onRoof && movement_type == 1)
            {
                if (pitch > 315 || (pitch < 225 && pitch > 135) || (pitch < 45))
                {
                    automatic_rotation_speed = camera_rotation_speed_Y * tiltRatio;
                    if (transform.localEulerAngles.z < 45.0f || transform.localEulerAngles.z > 225.0f)
                    {
                        transform.eulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -automatic_rotation_speed);
                    }
                    else
                    {
                        transform.eulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 180.0f - automatic_rotation_speed);
                    }
                }
            }

            // Saved before moving so that the roof test below can see whether this frame crossed
            // the roof height.
            lastPositionY = transform.position.y;

            Vector3 offset;

            if (fallingDown)
            {
                // Falling drops 4400 units per second while tumbling on three axes, until the
                // crash test catches the ground.
                transform.position -= new Vector3(0.0f, Time.deltaTime * 4400f, 0.0f);
                transform.RotateAround(transform.position, Vector3.up, 100.0f * Time.deltaTime);
                transform.RotateAround(transform.position, transform.right, 100.0f * Time.deltaTime);
                transform.RotateAround(transform.position, transform.forward, 50.0f * Time.deltaTime);
            }
            else if (crash_landing)
            {
                // Crash landing drops 50000 units per second with the target object one unit
                // below. Its alpha fades from 1 at a height of 200000 to 0 at 180000, so at 190000
                // it is 0.5.
                float offsetVert = Time.deltaTime * 50000.0f;
                transform.position -= new Vector3(0.0f, offsetVert, 0.0f);
                transform.RotateAround(transform.position, Vector3.up, 100.0f * Time.deltaTime);
                targ.transform.position = transform.position - new Vector3(0.0f, 1.0f, 0.0f);
                float val = 1.0f;
                if (transform.position.y < 180000.0f)
                {
                    val = 0.0f;
                }
                else if (transform.position.y > 200000.0f)
                {
                    val = 1.0f;
                }
                else
                {
                    val = (transform.position.y - 180000.0f) / 20000.0f;
                }
                Color color = targ.GetComponent<Renderer>().material.color;
                color.a = val;
                targ.GetComponent<Renderer>().material.color = color;
            }
            else
            {
                // Forward speed is in sectors per time_per_sector seconds. Side and up speeds are
                // added per frame without deltaTime, and orbit speed rotates around the world
                // origin.
                float sectorSpeed = CreateStreets.scale / time_per_sector;
                offset = transform.forward * Time.deltaTime * camera_speed * sectorSpeed;
                transform.position += offset;  // running speed
                offset = transform.right * camera_side_speed;
                transform.position += offset;  // running side speed
                offset = transform.up * camera_up_speed;
                transform.position += offset;  // running up speed
                transform.RotateAround(new Vector3(0, 0, 0), transform.up, camera_orbit_speed);
            }

            // Altitude is computed once to choose the climb correction and again afterwards for
            // the readout.
            altitude = (int)Mathf.Round((transform.position.y - 1) * CreateStreets.altitudeScale);
            float differenceAltitude = transform.position.y - ahead_altitude;
            float altitudeFactor = 0.0f;
            // Between altitudes 4000 and 11000 any vertical change this frame is increased by
            // half. The 0.5 also carries into the ship correction below whenever no ship case sets
            // its own factor.
            if (altitude > 4000 && altitude < 11000 && !fallingDown)
            {
                altitudeFactor = 0.5f;
                transform.position = new Vector3(transform.position.x,
                    transform.position.y + differenceAltitude * altitudeFactor,
                    transform.position.z);
            }
            // A climb in a boarded ship is pulled back by altitudeFactor times the climb. A factor
            // of 1 cancels it entirely, which caps how high that ship type can go.
            if (differenceAltitude > 0 && onboardShip != null && !fallingDown)
            {
                switch (onboardShip.shipType)
                {
                    case shipTypeEnum.CONCORDE:
                        if (altitude >= 70000)
                        {
                            altitudeFactor = (87000 - (87000 - altitude)) * 0.0001f;
                        }
                        break;
                    case shipTypeEnum.HEXAPOD:
                        if (altitude >= 10000)
                        {
                            altitudeFactor = (13000 - (13000 - altitude)) * 0.0001f;
                        }
                        break;
                    case shipTypeEnum.CHEESE:
                        if (altitude >= 90000)
                        {
                            altitudeFactor = (104000 - (104000 - altitude)) * 0.0001f;
                        }
                        break;
                    // Without the power amp a DART keeps less of each climb the higher it goes: at
                    // 15000 it keeps 6% and at 22000 it keeps 0.1%.
                    case shipTypeEnum.DART:
                        if (hasPowerAmp)
                        {
                            if (altitude >= 90000)
                            {
                                altitudeFactor = (104000 - (104000 - altitude)) * 0.0001f;
                            }
                        }
                        else
                        {
                            if (altitude >= 23000)
                            {
                                altitudeFactor = 1.0f;
                            }
                            else if (altitude >= 22000)
                            {
                                altitudeFactor = 0.999f;
                            }
                            else if (altitude >= 21000)
                            {
                                altitudeFactor = 0.995f;
                            }
                            else if (altitude >= 20000)
                            {
                                altitudeFactor = 0.99f;
                            }
                            else if (altitude >= 19000)
                            {
                                altitudeFactor = 0.985f;
                            }
                            else if (altitude >= 18000)
                            {
                                altitudeFactor = 0.98f;
                            }
                            else if (altitude >= 17000)
                            {
                                altitudeFactor = 0.975f;
                            }
                            else if (altitude >= 16000)
                            {
                                altitudeFactor = 0.970f;
                            }
                            else if (altitude >= 15000)
                            {
                                altitudeFactor = 0.94f;
                            }
                            else if (altitude >= 14000)
                            {
                                altitudeFactor = 0.9f;
                            }
                            else if (altitude >= 13000)
                            {
                                altitudeFactor = 0.85f;
                            }
                            else if (altitude >= 12000)
                            {
                                altitudeFactor = 0.8f;
                            }
                            else if (altitude >= 11000)
                            {
                                altitudeFactor = 0.7f;
                            }
                        }
                        break;
                }
                transform.position = new Vector3(transform.position.x,
                                                transform.position.y - differenceAltitude * altitudeFactor,
                                                transform.position.z);
            }
            // Recomputed after the corrections so that the HUD and the ground tests see the final
            // height.
            altitude = (int)Mathf.Round((transform.position.y - 1) * CreateStreets.altitudeScale);

            if (compassBroken)
            {
                transform.RotateAround(transform.position, transform.up, broken_compass_rotation_speed);
            }
        }

        
        // The compass heading is the yaw, plus 180 when upside down, plus 90 above ground only,
        // wrapped to 0–359. A yaw of 0 above ground reads 90.
        float northAngle = transform.localEulerAngles.y;
        if (transform.localEulerAngles.z > 45.0f && transform.localEulerAngles.z < 225.0f)
        {
            northAngle += 180.0f;
        }
        if (underground)
        {
            northAngle += 0.0f;
        }
        else
        {
            northAngle += 90.0f;
        }
        if (northAngle >= 360.0f)
        {
            northAngle -= 360.0f;
        }
        else if (northAngle < 0.0f)
        {
            northAngle += 360.0f;
        }
            
        // Rounding can give 360, which is shown as 0.
        int compassValue = (int)Mathf.Round(northAngle);
        if (compassValue == 360)
        {
            compassValue = 0;
        }
        compassLED.text = compassValue.ToString();
        float distanceX = northAngle - 360.0f;
        // The gauge slides along a fixed direction by northAngle − 360, so a reading of 90 moves
        // it −270 units along that direction from its base.
        compassRectTransform.anchoredPosition3D = new Vector3(compassX + distanceX * 2.3772f, compassY - distanceX * 0.56f, compassZ - distanceX * 0.43805f);

        /////////////

        int updownValue = (int)Mathf.Round(pitch);
        if (updownValue == 360)
        {
            updownValue = 0;
        }
        // Pitch is shown the same way as the compass, with 360 shown as 0, and its gauge slides by
        // pitch − 360.
        elevationLED.text = updownValue.ToString();
        float distanceY = pitch - 360.0f;
        elevationRectTransform.anchoredPosition3D = new Vector3(elevationX + distanceY * 0.8027f, elevationY - distanceY * 1.6916f, elevationZ - distanceY * 1.4994f);

        /////////////

        if (movement_type > 0 && !underground)
        {
            // The low-altitude warning is shown only while flying above ground below altitude 250.
            if (altitude < 250)
            {
                altWarning.enabled = true;
            }
            else
            {
                altWarning.enabled = false;
            }
        }
        else
        {
            altWarning.enabled = false;
        }

        if (underground)
        {
            // Below ground the readouts show fixed values instead of the real height and speed.
            altitudeLED.text = "ALT 1";
        }
        else
        {
            // Altitudes of 99999 and above show stars.
            if (altitude < 99999)
            {
                altitudeLED.text = "ALT " + altitude;
            }
            else
            {
                altitudeLED.text = "ALT ****";
            }
        }

        if (underground)
        {
            speedLED.text = "SPD 0";
        }
        else
        {
            if (movement_type == 0)
            {
                speedLED.text = "SPD 0";
            }
            else
            {
                // Speed is shown in ship units, so camera_speed 15 reads SPD 100.
                speedLED.text = "SPD " + (int)Mathf.Round(camera_speed / speedRatio);
            }
        }

        if (underground)
        {
            locLEDX.text = "00";
            locLEDY.text = "00";
            locLEDX.color = Color.white;
            locLEDY.color = Color.white;
        }
        else
        {
            // The X readout shows the z sector and the Y readout the x sector, as two digits with
            // red for negative values. For example, −7.4 reads "07" in red, and over 99 reads
            // "**".
            float actual_x_sector = transform.position.x / CreateStreets.scale;
            float actual_z_sector = transform.position.z / CreateStreets.scale;

            int locValueX = (int)Mathf.Round(actual_z_sector);
            int absLocValueX = Mathf.Abs(locValueX);
            string absStringLocValueX = absLocValueX.ToString();
            if (absLocValueX > 99)
            {
                locLEDX.text = "**";
            }
            else
            {
                if (absLocValueX < 10)
                {
                    locLEDX.text = "0" + absStringLocValueX;
                }
                else
                {
                    locLEDX.text = absStringLocValueX;
                }
            }
            if (locValueX < 0)
            {
                locLEDX.color = Color.red;
            }
            else
            {
                locLEDX.color = Color.white;
            }

            int locValueY = (int)Mathf.Round(actual_x_sector);
            int absLocValueY = Mathf.Abs(locValueY);
            string absStringLocValueY = absLocValueY.ToString();
            if (absLocValueY > 99)
            {
                locLEDY.text = "**";
            }
            else
            {
                if (absLocValueY < 10)
                {
                    locLEDY.text = "0" + absStringLocValueY;
                }
                else
                {
                    locLEDY.text = absStringLocValueY;
                }
            }
            if (locValueY < 0)
            {
                locLEDY.color = Color.red;
            }
            else
            {
                locLEDY.color = Color.white;
            }
        }

        // Above ground, going below standing height is a crash. Crossing down through the orbital
        // roof height within its x and z bounds is a crash onto the roof.
        if (!underground)
        {
            bool crash = false;
            bool roof = false;

            if (transform.position.y < CreateStreets.playerUpGround)
            {
                crash = true;
            }
            else
            {
                if (CreateStreets.orbitalItem != null)
                {
                    float orbitalHeight = CreateStreets.orbitalItem.maxPos.y + CreateStreets.playerUpGround;
                    if (lastPositionY > orbitalHeight && transform.position.y <= orbitalHeight)
                    {
                        if (transform.position.x >= CreateStreets.orbitalItem.minPos.x && transform.position.x <= CreateStreets.orbitalItem.maxPos.x &&
                            transform.position.z >= CreateStreets.orbitalItem.minPos.z && transform.position.z <= CreateStreets.orbitalItem.maxPos.z)
                        {
                            crash = true;
                            roof = true;
                        }
                    }
                }
            }

            if (crash)
            {
                if (!fallingDown)
                {
                    // A hard crash happens when pitch is more than 45 degrees from level, or
                    // always when falling. Otherwise Crash only levels the camera at landing
                    // height and keeps the ship.
                    if ((pitch <= 315.0f && pitch >= 225.0f) || (pitch <= 135.0f && pitch >= 45.0f))
                    {
                        Crash(true, roof);
                    }
                    else
                    {
                        Crash(false, roof);
                    }
                }
                else
                {
                    Crash(true, roof);
                }
            }
        }

        // Walking off the edge of the roof starts a fall; a boarded ship just leaves the roof.
        if (onRoof && !underground)
        {
            if (transform.position.x < CreateStreets.orbitalItem.minPos.x || transform.position.x > CreateStreets.orbitalItem.maxPos.x ||
                transform.position.z < CreateStreets.orbitalItem.minPos.z || transform.position.z > CreateStreets.orbitalItem.maxPos.z)
            {
                onRoof = false;
                if (onboardShip == null)
                {
                    StartFallingDown();
                }
            }
        }

        ////////       

        if (underground)
        {
            // Doors are detected by which wall the player has crossed and whether the crossing
            // point lies within the door's span. Wall 0 is minX, 1 is maxY, 2 is maxX and 3 is
            // minY, and the room's Y bounds are compared with z.
            if (actualRoom != null)
            {
                Door switchDoor = null;
                for (int index = 0; index < actualRoom.doors.Count; index++)
                {
                    Door door = actualRoom.doors[index];
                    bool switchRoom = false;
                    switch (door.wall)
                    {
                        case 0:
                            if (transform.position.x < actualRoom.minX && transform.position.z >= door.minPos && transform.position.z <= door.maxPos)
                            {
                                switchRoom = true;
                            }
                            break;
                        case 1:
                            if (transform.position.x >= door.minPos && transform.position.x <= door.maxPos && transform.position.z >= actualRoom.maxY)
                            {
                                switchRoom = true;
                            }
                            break;
                        case 2:
                            if (transform.position.x >= actualRoom.maxX && transform.position.z >= door.minPos && transform.position.z <= door.maxPos)
                            {
                                switchRoom = true;
                            }
                            break;
                        case 3:
                            if (transform.position.x >= door.minPos && transform.position.x <= door.maxPos && transform.position.z <= actualRoom.minY)
                            {
                                switchRoom = true;
                            }
                            break;
                    }
                    if (switchRoom)
                    {
                        switchDoor = door;
                        break;
                    }
                }
                // A door is handled once per approach: a locked door shows its message once, and
                // an unlocked one moves the player to the other room.
                if (switchDoor != null)
                {
                    if (!nearDoor)
                    {
                        nearDoor = true;
                        if (haveKey(switchDoor.doorType))
                        {
                            // After a room change Update returns at once, so the wall clamping
                            // below does not run this frame with the new room.
                            if (EnterOtherRoom(switchDoor))
                            {
                                return;
                            }
                        }
                        else
                        {
                            gamePlayScript.BensonMessage("LOCKED", 3);
                        }
                    }
                }
                else
                {
                    nearDoor = false;
                }
                // Walls clamp the position and stop forward and side motion; the sound plays only
                // on the first frame of contact for each wall.
                if (transform.position.x < actualRoom.minX)
                {
                    transform.position = new Vector3(actualRoom.minX, transform.position.y, transform.position.z);
                    if (!crashWall0)
                    {
                        audioSource.PlayOneShot(clipWallCrash, volume);
                    }
                    crashWall0 = true;
                    camera_speed = 0.0f;
                    camera_side_speed = 0.0f;
                }
                else
                {
                    if (transform.position.x > actualRoom.maxX)
                    {
                        transform.position = new Vector3(actualRoom.maxX, transform.position.y, transform.position.z);
                        if (!crashWall2)
                        {
                            audioSource.PlayOneShot(clipWallCrash, volume);
                        }
                        crashWall2 = true;
                        camera_speed = 0.0f;
                        camera_side_speed = 0.0f;
                    }
                    else
                    {
                        crashWall0 = false;
                        crashWall2 = false;
                    }
                }
                if (transform.position.z < actualRoom.minY)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, actualRoom.minY);
                    if (!crashWall3)
                    {
                        audioSource.PlayOneShot(clipWallCrash, volume);
                    }
                    crashWall3 = true;
                    camera_speed = 0.0f;
                    camera_side_speed = 0.0f;
                }
                else
                {
                    if (transform.position.z > actualRoom.maxY)
                    {
                        transform.position = new Vector3(transform.position.x, transform.position.y, actualRoom.maxY);
                        if (!crashWall1)
                        {
                            audioSource.PlayOneShot(clipWallCrash, volume);
                        }
                        crashWall1 = true;
                        camera_speed = 0.0f;
                        camera_side_speed = 0.0f;
                    }
                    else
                    {
                        crashWall1 = false;
                        crashWall3 = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first elevator whose x and z bounds strictly contain the camera, or null; height
    /// is not checked.
    /// </summary>
    Elevator isPlayerInCage()
    {
        for (int index = 0; index < CreateStreets.elevators.Count; index++)
        {
            Elevator elevator = CreateStreets.elevators[index];
            if (transform.position.x > elevator.minPos.x && transform.position.x < elevator.maxPos.x &&
                transform.position.z > elevator.minPos.z && transform.position.z < elevator.maxPos.z)
            {
                return elevator;
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the city, shows the target room and moves the camera to the room centre, keeping the
    /// ride height (shifted down from the roof). It turns the camera and any boarded ship by 90
    /// degrees, which SwitchSceneryToGround undoes with −90.
    /// </summary>
    void SwitchSceneryToUnderground()
    {
        EnableCity(false);
        actualRoom.gameObject.SetActive(true);
        float newPosY = transform.position.y;
        if (onRoof)
        {
            newPosY -= 64997.0f;
        }
        transform.position = new Vector3(actualRoom.center.x, newPosY, actualRoom.center.z);
        transform.RotateAround(transform.position, transform.up, 90.0f);
        if (onboardShip != null)
        {
            onboardShip.gameObject.transform.RotateAround(onboardShip.gameObject.transform.position, transform.up, 90.0f);
        }
    }

    /// <summary>
    /// Shows the city, hides the room and returns the camera to the elevator's centre, shifted back
    /// up by 64997 on the roof, then reverses the 90-degree turn made on the way down.
    /// </summary>
    void SwitchSceneryToGround()
    {
        EnableCity(true);
        actualRoom.gameObject.SetActive(false);
        if (onRoof)
        {
            transform.position = new Vector3(actualElevator.centerPos.x, transform.position.y + 64997.0f, actualElevator.centerPos.z);
        }
        else
        {
            transform.position = new Vector3(actualElevator.centerPos.x, transform.position.y, actualElevator.centerPos.z);
        }
        transform.RotateAround(transform.position, transform.up, -90.0f);
        if (onboardShip != null)
        {
            onboardShip.gameObject.transform.RotateAround(onboardShip.gameObject.transform.position, transform.up, -90.0f);
        }
    }

    /// <summary>
    /// Moves the player through a door into its destination room. Returns true only when the move
    /// happened, and false while a teleport flash is running or when the destination has no
    /// matching door.
    /// </summary>
    bool EnterOtherRoom(Door door)
    {
        if (teleporting)
        {
            return false;
        }
        Room otherRoom = CreateStreets.rooms[door.destinationRoom];
        // Leaving room index 171 through a door to room 0 enters no room. It puts the player back
        // in the city at a fixed point high above ground, clears onRoof and underground, and
        // starts a fall.
        if (actualRoom.roomIndex == 171 && otherRoom.roomIndex == 0)
        {
            transform.position = new Vector3(4015.0f, 64981.0f + 4.0f, 4055.3f);
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            onRoof = false;
            underground = false;
            EnableCity(true);
            actualRoom.gameObject.SetActive(false);
            StartFallingDown();
            return true;
        }
        if (actualRoom.isTransporter)
        {
            if (door.doorType == doorTypeEnum.TRANSPORTER_2WAY)
            {
                // A two-way transporter exits at whichever end, pointA or pointB, the player did
                // not come from.
                if (prevRoom.roomIndex == actualRoom.pointA)
                {
                    otherRoom = CreateStreets.rooms[actualRoom.pointB];
                }
                else
                {
                    otherRoom = CreateStreets.rooms[actualRoom.pointA];
                }
            }
        }

        bool doorFound = false;
        for (int index = 0; index < otherRoom.doors.Count; index++)
        {
            Door another = otherRoom.doors[index];
            // The arrival door is the first door of the other room that leads back here, or any
            // door when that room is a transporter with this room as one of its ends.
            if (another.destinationRoom == actualRoom.roomIndex || (otherRoom.isTransporter && (otherRoom.pointA == actualRoom.roomIndex || otherRoom.pointB == actualRoom.roomIndex)))
            {
                doorFound = true;
                audioSource.PlayOneShot(clipDoor, volume);
                transform.position = another.centerPos;
                // The camera turn depends on the pair of walls: the same wall turns 180, opposite
                // walls (0 and 2, 1 and 3) need no turn, and neighbouring walls turn ±90.
                switch (door.wall)
                {
                    case 0:
                        switch (another.wall)
                        {
                            case 0:
                                transform.RotateAround(transform.position, transform.up, 180);
                                break;
                            case 1:
                                transform.RotateAround(transform.position, transform.up, 90);
                                break;
                            case 3:
                                transform.RotateAround(transform.position, transform.up, -90);
                                break;
                        }
                        break;
                    case 1:
                        switch (another.wall)
                        {
                            case 0:
                                transform.RotateAround(transform.position, transform.up, -90);
                                break;
                            case 1:
                                transform.RotateAround(transform.position, transform.up, 180);
                                break;
                            case 2:
                                transform.RotateAround(transform.position, transform.up, 90);
                                break;
                            case 3:
                                break;
                        }
                        break;
                    case 2:
                        switch (another.wall)
                        {
                            case 0:
                                break;
                            case 1:
                                transform.RotateAround(transform.position, transform.up, -90);
                                break;
                            case 2:
                                transform.RotateAround(transform.position, transform.up, 180);
                                break;
                            case 3:
                                transform.RotateAround(transform.position, transform.up, 90);
                                break;
                        }
                        break;
                    case 3:
                        switch (another.wall)
                        {
                            case 0:
                                transform.RotateAround(transform.position, transform.up, 90);
                                break;
                            case 2:
                                transform.RotateAround(transform.position, transform.up, -90);
                                break;
                            case 3:
                                transform.RotateAround(transform.position, transform.up, 180);
                                break;
                        }
                        break;
                }
                break;
            }
        }

        if (doorFound)
        {
            actualRoom.gameObject.SetActive(false);
            otherRoom.gameObject.SetActive(true);
            // A dark room stays black unless the player carries the photon emitter, for a
            // photon-emitter door, or the sights, for any other door. photonRoom records which of
            // the two applies for later pickups and drops.
            if (otherRoom.darkRoom)
            {
                if (door.doorType == doorTypeEnum.PHOTON_EMITTER)
                {
                    blackScreen.enabled = !hasPhotonEmitter;
                    otherRoom.photonRoom = true;
                    if (!hasPhotonEmitter)
                    {
                        gamePlayScript.BensonMessage("IT'S VERY DARK IN HERE", 3);
                    }
                }
                else
                {
                    blackScreen.enabled = !hasSights;
                    otherRoom.photonRoom = false;
                }
            }
            else
            {
                blackScreen.enabled = false;
            }
            if (otherRoom.isTransporter)
            {
                teleportRoom = otherRoom;
                bool startTeleporter = false;
                // A teleport flash starts for two-way transporter or elevator doors, or when the
                // transporter's destination is not the room just left.
                if (door.doorType == doorTypeEnum.TRANSPORTER_2WAY || door.doorType == doorTypeEnum.ELEVATOR_UP || door.doorType == doorTypeEnum.ELEVATOR_DOWN)
                {
                    startTeleporter = true;
                }
                else
                {
                    if (otherRoom.destinationRoom != actualRoom.roomIndex)
                    {
                        startTeleporter = true;
                    }
                }
                if (startTeleporter)
                {
                    teleporting = true;
                    teleportingIncreaseBrightness = true;
                    audioSource.PlayOneShot(clipTeleport, volume);
                }
            }
            prevRoom = actualRoom;
            actualRoom = otherRoom;
            // A hangar room shows its message only. Any other named room shows its name, and
            // ShowRoomInfo runs 4 seconds later through Invoke by name.
            if (otherRoom.elevator != null)
            {
                gamePlayScript.BensonMessage("HANGAR", 3);
                itemToSell = null;
            }
            else
            {
                itemToSell = null;
                if (gamePlayScript.messageCounter > 0)
                {
                    gamePlayScript.BensonMessage("", 0);
                }
                if (otherRoom.name.Length > 0)
                {
                    gamePlayScript.BensonMessage(otherRoom.name, 3);
                    Invoke("ShowRoomInfo", 4.0f);
                }
            }
        }

        return doorFound;
    }

    /// <summary>
    /// Runs after entering a named room. It matches the room's display name exactly, picks the
    /// carried item the room will buy with its price, or starts a room-specific sequence. The sale
    /// prompt appears only when a matching item is carried.
    /// </summary>
    void ShowRoomInfo()
    {
        itemToSell = null;
        switch (actualRoom.name)
        {
            case "BANK":
                gamePlayScript.BensonMessage("YOU HAVE " + gamePlayScript.creditValue + " CREDITS", 3);
                break;
            case "PALYAR BRIEFING ROOM":
                gamePlayScript.BensonSequence(56);
                break;
            case "MECHANOID BRIEFING ROOM":
                gamePlayScript.BensonSequence(72);
                break;
            case "MECHANOID LABORATORY":
                // Mechanoid rooms stop buying once the mechanoid has been sold. sellValue is still
                // set, but with no itemToSell it is never paid.
                if (!mechanoidSold) itemToSell = hasWinchester;
                sellValue = 250000;
                break;
            case "MECHANOID ARMOURY":
                if (!mechanoidSold) itemToSell = hasUsefulArmament;
                sellValue = 120000;
                break;
            case "MECHANOID STORES":
                if (!mechanoidSold) itemToSell = hasLargeBox;
                sellValue = 80000;
                break;
            case "MECHANOID POWER ROOM":
                if (!mechanoidSold) itemToSell = hasEnergyCrystal;
                sellValue = 100000;
                break;
            case "MECHANOID FUEL STORES":
                if (!mechanoidSold) itemToSell = hasNeutronFuel;
                sellValue = 250000;
                break;
            case "ENGINE ROOM":
                itemToSell = hasNeutronFuel;
                sellValue = 200000;
                break;
            case "LABORATORY":
                itemToSell = hasWinchester;
                sellValue = 100000;
                break;
            case "ARMOURY":
                itemToSell = hasUsefulArmament;
                sellValue = 65000;
                break;
            case "STORES":
                itemToSell = hasLargeBox;
                sellValue = 35000;
                break;
            case "INTERVIEW ROOM":
                itemToSell = hasMechanoid;
                sellValue = 250000;
                break;
            case "CONFERENCE ROOM":
                itemToSell = hasEssentialSupplies;
                sellValue = 50000;
                break;
            case "EXCHEQUER":
                itemToSell = hasGold;
                sellValue = 100000;
                break;
            case "KITCHEN":
                itemToSell = hasCateringProvisions;
                sellValue = 60000;
                break;
            case "INFIRMARY":
                itemToSell = hasMedicalSupplies;
                sellValue = 40000;
                break;
            case "COMMUNICATION ROOM":
                if (hasAntenna)
                {
                    gamePlayScript.BensonSequence(168);
                }
                break;
            case "CONTROL ROOM":
                itemToSell = hasDatabank;
                sellValue = 100000;
                break;
            case "POWER ROOM":
                itemToSell = hasEnergyCrystal;
                sellValue = 100000;
                break;
        }
        if (itemToSell != null)
        {
            gamePlayScript.BensonSequence(83);
        }
    }

    /// <summary>
    /// Puts the camera at landing height, on the roof when roof is true, and levels it. A hard
    /// crash (crash true) also blacks out the screen for 2 seconds, stops movement, returns to
    /// walking and leaves any ship parked under the player.
    /// </summary>
    void Crash(bool crash, bool roof)
    {
        if (crash)
        {
            blackScreen.enabled = true;
            Invoke("HideBlackScreen", 2.0f);
            audioSource.PlayOneShot(clipCrash, volume);
            camera_speed = 0.0f;
            speedKeyPressed = 0;
            movement_type = 0;
            // A crash landing ends by placing the player at a fixed start point, re-enabling the
            // orbital complex and the prestinium object, and starting sequence 9 three seconds
            // later.
            if (crash_landing)
            {
                crash_landing = false;
                targ.SetActive(false);
                transform.position = new Vector3(4015.0f, 1.0f, 4030.0f);
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                createStreetsScript.orbitalComplex.SetActive(true);
                createStreetsScript.prestinium.SetActive(true);
                Invoke("StartBenson", 3.0f);
            }
        }
        float positionY = CreateStreets.playerUpGround;
        if (roof)
        {
            onRoof = true;
            positionY += CreateStreets.orbitalItem.maxPos.y;
        }
        transform.position = new Vector3(transform.position.x, positionY, transform.position.z);
        transform.eulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        fallingDown = false;
        camera_rotation_speed_X = 0f;
        camera_up_speed = 0f;
        compassBroken = false;
        if (crash && onboardShip != null)
        {
            onboardShip.gameObject.SetActive(true);
            if (onRoof)
            {
                onboardShip.gameObject.transform.position = new Vector3(transform.position.x, 64997.0f, transform.position.z);
            }
            else
            {
                onboardShip.gameObject.transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
            }
            onboardShip.gameObject.transform.rotation = transform.rotation;
            // The parked ship faces opposite the camera, matching BoardItem, which turns the
            // camera 180 degrees from the ship.
            onboardShip.gameObject.transform.RotateAround(transform.position, transform.up, 180.0f);
            onboardShip = null;
        }
    }

    /// <summary>
    /// Starts the tumble handled in Update; it lasts until the ground test calls Crash.
    /// </summary>
    void StartFallingDown()
    {
        fallingDown = true;
        camera_speed = 0.0f;
    }

    void HideBlackScreen()
    {
        blackScreen.enabled = false;
    }

    /// <summary>
    /// Boards the active ship nearest in x and z, if the player is within its radius and on the
    /// ground or roof. The camera is placed at standing height above the ship facing opposite to
    /// it, and the ship object is hidden.
    /// </summary>
    void BoardItem()
    {
        if (!onRoof)
        {
            if (altitude > 0)
            {
                return;
            }
        }
        if (onboardShip != null)
        {
            return;
        }
        Item newItem = null;
        float bestDistance = 999999.0f;
        for (int index = 0; index < CreateStreets.items.Count; index++)
        {
            Item item = CreateStreets.items[index];
            if (item.gameObject == null) continue;
            if (item.shipType == shipTypeEnum.NONE) continue;
            if (!item.gameObject.activeSelf) continue;
            Vector2 playerPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 itemPos = new Vector2(item.gameObject.transform.position.x, item.gameObject.transform.position.z);
            float distance = Vector2.Distance(playerPos, itemPos);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                newItem = item;
            }
        }
        if (newItem != null)
        {
            if (bestDistance <= newItem.radius)
            {
                audioSource.PlayOneShot(clipBell, volume);
                onboardShip = newItem;
                transform.position = newItem.gameObject.transform.position + new Vector3(0, CreateStreets.playerUpGround, 0);
                transform.rotation = newItem.gameObject.transform.rotation;
                transform.RotateAround(transform.position, transform.up, 180.0f);
                movement_type = 1;
                newItem.gameObject.SetActive(false);
                createStreetsScript.RemoveDistantObject(newItem.gameObject);
                // Boarding a bought DART advances messagePhase from 0 to 1. Boarding an unbought
                // one with no attacker present starts the theft sequence once.
                if (onboardShip.shipType == shipTypeEnum.DART)
                {
                    if (dartBought)
                    {
                        if (gamePlayScript.messagePhase == 0)
                        {
                            gamePlayScript.SetMessagePhase(1);
                        }
                    }
                    else
                    {
                        if (UFO == null)
                        {
                            if (!dartStolen)
                            {
                                gamePlayScript.BensonSequence(39);
                                dartStolen = true;
                            }
                        }
                    }
                }
                else if (onboardShip.shipType == shipTypeEnum.INTERSTELLAR)
                {
                    // The interstellar ship pitches the camera by 90 degrees, shows the sky and
                    // hides the orbital structure; UnboardItem reverses all three.
                    transform.RotateAround(transform.position, transform.right, -90.0f);
                    sky.SetActive(true);
                    CreateStreets.orbitalItem.gameObject.SetActive(false);
                    gamePlayScript.BensonSequence(181);
                }
                camera_speed = 0.0f;
            }
        }
    }

    /// <summary>
    /// Leaves the ship where the player is, on the ground or roof only. The ship is shown again at
    /// ground level, turned 180 degrees from the camera, and registered as a distant object.
    /// </summary>
    void UnboardItem()
    {
        if (onboardShip != null)
        {
            if (!onRoof)
            {
                if (altitude > 0)
                {
                    return;
                }
            }
            audioSource.PlayOneShot(clipBell, volume);
            camera_speed = 0.0f;
            movement_type = 0;
            onboardShip.gameObject.SetActive(true);
            onboardShip.gameObject.transform.position = transform.position - new Vector3(0, CreateStreets.playerUpGround, 0);
            if (onboardShip.shipType == shipTypeEnum.INTERSTELLAR)
            {
                transform.RotateAround(transform.position, transform.right, 90.0f);
                sky.SetActive(false);
                CreateStreets.orbitalItem.gameObject.SetActive(true);
            }
            onboardShip.gameObject.transform.rotation = transform.rotation;
            onboardShip.gameObject.transform.RotateAround(onboardShip.gameObject.transform.position, transform.up, 180.0f);
            createStreetsScript.AddDistantObject(onboardShip.gameObject, onboardShip, false);
            onboardShip = null;
        }
    }

    /// <summary>
    /// Picks up the nearest allowed item within its radius, in 3D distance, while carrying fewer
    /// than 10 items and standing on the ground or roof.
    /// </summary>
    void PickUpItem()
    {
        if (CreateStreets.pickedUpItems.Count >= 10) return;
        if (!onRoof)
        {
            if (altitude > 0)
            {
                return;
            }
        }
        float bestDistance = 99999.0f;
        Item newItem = null;
        bool tooHeavyStuff = false;
        for (int index = 0; index < CreateStreets.items.Count; index++)
        {
            Item item = CreateStreets.items[index];
            if (item.gameObject == null) continue;
            if (!item.gameObject.activeSelf) continue;
            // The web can be taken only with the kitchen sink. Other items must be marked for
            // pickup and not yet sold, and heavy ones also need the kitchen sink.
            if (item.name.Equals("Web"))
            {
                if (!hasKitchenSink)
                {
                    continue;
                }
            }
            else
            {
                if (!item.pickUp || item.sold) continue;
            }
            float distance = Vector3.Distance(item.gameObject.transform.position, transform.position);
            if (distance > item.radius)
            {
                continue;
            }
            if (item.heavy == true && !hasKitchenSink)
            {
                tooHeavyStuff = true;
                continue;
            }
            if (distance < bestDistance)
            {
                bestDistance = distance;
                newItem = item;
            }
        }
        if (newItem != null)
        {
            CreateStreets.pickedUpItems.Add(newItem);
            audioSource.PlayOneShot(clipBell, volume);
            newItem.gameObject.SetActive(false);
            if (newItem.name.Length > 0)
            {
                gamePlayScript.BensonMessage(newItem.name.ToUpper(), 3);
            }
            PickDropImportantItem(newItem, true);
            createStreetsScript.RemoveDistantObject(newItem.gameObject);
        }
        else
        {
            // TOO HEAVY is reported only when nothing else in range could be taken.
            if (tooHeavyStuff)
            {
                gamePlayScript.BensonMessage("TOO HEAVY", 3);
            }
        }
    }

    /// <summary>
    /// Drops the most recently picked item at the player's feet, last in, first out, on the ground
    /// or roof only.
    /// </summary>
    void DropItem()
    {
        if (CreateStreets.pickedUpItems.Count < 1) return;
        if (!onRoof)
        {
            if (altitude > 0)
            {
                return;
            }
        }
        Item item = CreateStreets.pickedUpItems[CreateStreets.pickedUpItems.Count - 1];
        item.gameObject.transform.position = new Vector3(transform.position.x, underground ? -21.0f : 0.0f, transform.position.z);
        CreateStreets.pickedUpItems.Remove(item);
        audioSource.PlayOneShot(clipBell, volume);
        item.gameObject.SetActive(true);
        // Dropping the item the current room buys sells it: it is marked sold and credited with
        // sellValue, so a sold item can no longer be picked up.
        if (itemToSell == item)
        {
            itemToSell.sold = true;
            gamePlayScript.creditValue += sellValue;
            gamePlayScript.BensonSequence(86);
            if (itemToSell == hasMechanoid)
            {
                mechanoidSold = true;
            }
        }
        PickDropImportantItem(item, false);
        // Below ground a dropped item is not registered as a distant object.
        if (!underground)
        {
            createStreetsScript.AddDistantObject(item.gameObject, item, false);
        }
    }

    /// <summary>
    /// Updates the gadget flags and cargo references for an item picked up or dropped, matched on
    /// the item's name. Sights and the photon emitter also change the black screen in a room that
    /// needs them.
    /// </summary>
    void PickDropImportantItem(Item item, bool pickup)
    {
        switch (item.name)
        {
            case "Sights":
                if (actualRoom.darkRoom)
                {
                    blackScreen.enabled = !pickup;
                }
                sightsImage.enabled = pickup;
                hasSights = pickup;
                break;
            case "Anti-Time Bomb":
                hasAntiTimeBomb = pickup;
                break;
            case "Kitchen Sink":
                hasKitchenSink = pickup;
                break;
            case "Web":
                hasWeb = pickup;
                break;
            case "Power Amp":
                hasPowerAmp = pickup;
                break;
            case "Photon Emitter":
                if (actualRoom.photonRoom)
                {
                    blackScreen.enabled = !pickup;
                }
                hasPhotonEmitter = pickup;
                break;
            case "Pass":
                hasPassport = pickup;
                break;
            case "Metal Detector":
                hasMetalDetector = pickup;
                break;
            case "Novadrive":
                hasNovaDrive = pickup;
                break;
            case "Antenna":
                hasAntenna = pickup;
                break;
            case "Large Box":
                // Cargo fields hold the carried object itself so that ShowRoomInfo can offer it
                // and DropItem can recognise it.
                hasLargeBox = pickup ? item : null;
                break;
            case "Medical Supplies":
                hasMedicalSupplies = pickup ? item : null;
                break;
            case "Essential Supplies":
                hasEssentialSupplies = pickup ? item : null;
                break;
            case "Catering Provisions":
                hasCateringProvisions = pickup ? item : null;
                break;
            case "Useful Armament":
                hasUsefulArmament = pickup ? item : null;
                break;
            case "Gold":
                hasGold = pickup ? item : null;
                break;
            case "Databank":
                hasDatabank = pickup ? item : null;
                break;
            case "Energy Crystal":
                hasEnergyCrystal = pickup ? item : null;
                break;
            case "Winchester":
                hasWinchester = pickup ? item : null;
                break;
            case "Neutron Fuel":
                hasNeutronFuel = pickup ? item : null;
                break;
            case "Mechanoid":
                hasMechanoid = pickup ? item : null;
                if (pickup)
                {
                    // Picking up the mechanoid starts its sequence 3 seconds later.
                    Invoke("PickUpMechanoid", 3.0f);
                }
                break;
        }
    }

    void PickUpMechanoid()
    {
        gamePlayScript.BensonSequence(89);
    }

    /// <summary>
    /// A door opens in cheat mode, with both the kitchen sink and the web, for the six unlocked
    /// door types, or when any carried item has a key type equal to the door's.
    /// </summary>
    bool haveKey(doorTypeEnum door_type)
    {
        if (cheatMode) return true;
        if (hasKitchenSink && hasWeb) return true;
        if (door_type == doorTypeEnum.NONE) return true;
        if (door_type == doorTypeEnum.NORMAL) return true;
        if (door_type == doorTypeEnum.TRANSPORTER_2WAY) return true;
        if (door_type == doorTypeEnum.TRANSPORTER_1WAY) return true;
        if (door_type == doorTypeEnum.ELEVATOR_DOWN) return true;
        if (door_type == doorTypeEnum.ELEVATOR_UP) return true;
        for (int index = 0; index < CreateStreets.pickedUpItems.Count; index++)
        {
            if (CreateStreets.pickedUpItems[index].keyType == door_type) return true;
        }
        return false;
    }

    /// <summary>
    /// Fires the shared bullet two units ahead of the shooter. The attacker aims at the camera and
    /// its bullet lives 5 seconds; the player fires along the view and the bullet lives 2.5
    /// seconds. Returns false when a bullet is already out or the shooter is not allowed.
    /// </summary>
    bool Shoot(bool ufo)
    {
        if (bullet != null)
        {
            return false;
        }
        if (ufo)
        {
            if (UFO == null)
            {
                return false;
            }
        }
        else
        {
            if (movement_type < 1) return false;
        }

        if (CreateStreets.bulletItem == null) return false;
        bullet = CreateStreets.bulletItem;
        bullet.gameObject.SetActive(true);
        if (ufo)
        {
            float x = transform.position.x - UFO.gameObject.transform.position.x;
            float y = transform.position.y - UFO.gameObject.transform.position.y;
            float z = transform.position.z - UFO.gameObject.transform.position.z;
            bulletDirection = new Vector3(x, y, z);
            bulletDirection.Normalize();
            bullet.gameObject.transform.position = UFO.gameObject.transform.position + bulletDirection * 2.0f;
            bulletFromUFO = true;
            bulletTimeLimit = 5.0f;
        }
        else
        {
            bulletDirection = transform.rotation * Vector3.forward;
            bullet.gameObject.transform.position = transform.position + bulletDirection * 2.0f;
            bulletFromUFO = false;
            bulletTimeLimit = 2.5f;
        }
        bulletDuration = 0.0f;
        audioSource.PlayOneShot(clipShoot, volume);
        return true;
    }

    /// <summary>
    /// Returns true when the bullet should end: on reaching the ground or on hitting a building. A
    /// hit building starts its collapse animation, or its rebuild when it was already down.
    /// </summary>
    bool BuildingShot()
    {
        // A bullet that reaches the ground, y 0 or below, is ended without a hit.
        if (bullet.gameObject.transform.position.y <= 0.0f)
        {
            return true;
        }
        for (int index = 0; index < CreateStreets.buildings.Count; index++)
        {
            Building building = CreateStreets.buildings[index];
            // Buildings already down are skipped unless the anti-time bomb is carried, in which
            // case shooting one rebuilds it. Buildings with no height are never hit.
            if (building.collapsed)
            {
                if (!hasAntiTimeBomb)
                {
                    continue;
                }
            }
            if (building.maxPos.y <= 0.0f)
            {
                continue;
            }
            // The hit test is a cube of half-size radius around realCenter on all three axes.
            if (bullet.gameObject.transform.position.x > building.realCenter.x - building.radius &&
                bullet.gameObject.transform.position.x < building.realCenter.x + building.radius &&
                bullet.gameObject.transform.position.y > building.realCenter.y - building.radius &&
                bullet.gameObject.transform.position.y < building.realCenter.y + building.radius &&
                bullet.gameObject.transform.position.z > building.realCenter.z - building.radius &&
                bullet.gameObject.transform.position.z < building.realCenter.z + building.radius)
            {
                audioSource.PlayOneShot(clipBuildingCollapsing, volume * 0.7f);
                bullet.gameObject.SetActive(false);
                bullet = null;
                collapsingBuilding = building;
                // Rebuilding lowers the owner's destroyed count, marks the building recovered, and
                // clears advertDestroyed when it is the advert building.
                if (collapsingBuilding.collapsed)
                {
                    collapsingBuilding.collapsingHeight = 0.0f;
                    collapsingBuilding.collapsed = false;
                    collapsingBuilding.collapsingProcess = true;
                    if (collapsingBuilding.gameObject.name.Equals("Building_02-03.txt"))
                    {
                        advertDestroyed = false;
                    }
                    if (collapsingBuilding.owner.Equals("MECHANOID"))
                    {
                        mechanoidBuildingsDestroyed--;
                    }
                    else
                    {
                        if (collapsingBuilding.owner.Equals("PALYAR"))
                        {
                            palyarBuildingsDestroyed--;
                        }
                    }
                    collapsingBuilding.recovered = true;
                }
                else
                {
                    collapsingBuilding.collapsingHeight = collapsingBuilding.maxPos.y;
                    collapsingBuilding.collapsed = true;
                    collapsingBuilding.collapsingProcess = true;
                    BuildingDestroyed();
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles a building that has just fallen. With the anti-time bomb it only plays the sound.
    /// Otherwise it records the building and, for specific buildings matched by object name, a
    /// display name and an optional follow-up sequence number before starting a sequence.
    /// </summary>
    void BuildingDestroyed()
    {
        if (hasAntiTimeBomb)
        {
            audioSource.PlayOneShot(clipBuildingCollapsing, volume * 0.7f);
            return;
        }
        collapsingBuildingPersist = collapsingBuilding;
        collapsingBuildingMoreInfo = 0;
        switch (collapsingBuilding.gameObject.name)
        {
            case "Building_12-03.txt":
                collapsingBuildingName = "SABINS CUBE";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_06-03.txt":
                collapsingBuildingName = "ST. TALLARDS";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_10-01.txt":
                collapsingBuildingName = "THE MOORBY ARCH";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_07-00.txt":
                collapsingBuildingName = "TYLER POINT";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_08-07.txt":
                collapsingBuildingName = "BOSHER STADIUM";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_12-13.txt":
                collapsingBuildingName = "JORDAN AIRPORT";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_02-04.txt":
                collapsingBuildingName = "VECTOR HENGE";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_01-04.txt":
                collapsingBuildingName = "THE MECHANOID FORT";
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_06-00.txt":
                collapsingBuildingName = "THE WALTON MONUMENT";
                collapsingBuildingMoreInfo = 95;
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_07-09.txt":
                collapsingBuildingName = "THE PALYAR COMMANDERS";
                collapsingBuildingMoreInfo = 97;
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_15-02.txt":
                collapsingBuildingName = "THE COACH AND HORSES";
                collapsingBuildingMoreInfo = 99;
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_03-08.txt":
                collapsingBuildingName = "NOVABILL";
                collapsingBuildingMoreInfo = 104;
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_02-03.txt":
                collapsingBuildingName = "CALNOBEX";
                advertDestroyed = true;
                collapsingBuildingMoreInfo = 101;
                gamePlayScript.BensonSequence(92);
                break;
            case "Building_14-05.txt":
            case "Building_14-08.txt":
            case "Building_12-11.txt":
            case "Building_11-15.txt":
            case "Building_06-15.txt":
                gamePlayScript.BensonSequence(106);
                break;
            case "Building_13-04.txt":
            case "Building_09-13.txt":
            case "Building_03-13.txt":
            case "Building_09-15.txt":
            case "Building_04-15.txt":
                gamePlayScript.BensonSequence(108);
                break;
            // Any other building that falls makes gamePlayScript start an attack.
            default:
                gamePlayScript.UFOAttackAfterBuildingShot();
                break;
        }
    }

    /// <summary>
    /// Returns true when the attacker's bullet is within 1 unit of the camera. Then it plays the
    /// explosion video loaded from Resources, removes the attacker and the bullet, and calls
    /// AfterShot 2 seconds later.
    /// </summary>
    bool UFOShot()
    {
        if (Vector3.Distance(bullet.gameObject.transform.position, transform.position) < 1.0f)
        {
            destroyImage = canvas.GetComponent<RawImage>();
            destroyImage.enabled = true;
            MyVideoPlayer = canvas.GetComponent<VideoPlayer>();
            MyVideoPlayer.clip = Resources.Load<VideoClip>("explosion");
            MyVideoPlayer.Play();
            if (UFO != null)
            {
                UFO.gameObject.SetActive(false);
                createStreetsScript.RemoveDistantObject(UFO.gameObject);
                UFO = null;
                ufoWarning.enabled = false;
            }
            CreateStreets.bulletItem.gameObject.SetActive(false);
            bullet = null;
            Invoke("AfterShot", 2.0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both entry points start an attack only when an attacker item exists; random attacks go ahead
    /// in 4 of 6 rolls.
    /// </summary>
    public void MechanoidAttack(bool random)
    {
        if (CreateStreets.UFOItem == null) return;
        UFOAttack(random, true);
    }

    public void PalyarAttack(bool random)
    {
        if (CreateStreets.UFOItem == null) return;
        UFOAttack(random, false);
    }

    /// <summary>
    /// Places the attacker at a random angle 0.6 to 1.2 sectors away, one unit above the camera but
    /// no lower than 1, and aims it at the player for 2 or 3 passes.
    /// </summary>
    void UFOAttack(bool random, bool mechanoid)
    {
        if (random)
        {
            if (Random.Range(0, 6) > 3)
            {
                return;
            }
        }
        if (mechanoid)
        {
            gamePlayScript.BensonMessage("MECHANOIDS ATTACKING", 3);
        }
        else
        {
            gamePlayScript.BensonMessage("PALYAR SHIP ATTACKING", 3);
        }
        UFO = CreateStreets.UFOItem;
        UFO.gameObject.SetActive(true);
        UFOdistance = Random.Range(0.6f, 1.2f) * CreateStreets.scale;
        UFOshootDistance = UFOdistance * 0.5f;
        // The integer Random.Range excludes its upper bound, so the angle is a whole degree from 0
        // to 358 and the pass count is 2 or 3.
        float angle = Random.Range(0, 359);
        float x = UFOdistance * Mathf.Cos(angle * (Mathf.PI / 180.0f));
        float z = UFOdistance * Mathf.Sin(angle * (Mathf.PI / 180.0f));
        Vector3 ufoPosition = transform.position;
        ufoPosition.x += x;
        ufoPosition.z += z;
        ufoPosition.y += 1.0f;
        if (ufoPosition.y <= 1.0f)
        {
            ufoPosition.y = 1.0f;
        }
        UFO.gameObject.transform.position = ufoPosition;
        UFOflycount = Random.Range(2, 4);
        UFOflycounter = 0;
        UFOdirection = new Vector3(transform.position.x - UFO.gameObject.transform.position.x, transform.position.y + 1 - UFO.gameObject.transform.position.y, transform.position.z - UFO.gameObject.transform.position.z);
        UFOdirection.Normalize();
        UFOapproaching = true;
        ufoWarning.enabled = true;
    }

    /// <summary>
    /// Ends being shot down: it hides the explosion image, stops and returns to walking, destroys
    /// any boarded ship and starts a fall.
    /// </summary>
    void AfterShot()
    {
        destroyImage = canvas.GetComponent<RawImage>();
        destroyImage.enabled = false;
        camera_speed = 0.0f;
        speedKeyPressed = 0;
        movement_type = 0;
        if (onboardShip != null)
        {
            onboardShip.gameObject.SetActive(false);
            onboardShip = null;
            gamePlayScript.BensonMessage("SHIP DESTROYED", 3);
        }
        StartFallingDown();
    }

    /// <summary>
    /// Switches between the city view, with the skybox and every street and building, and the room
    /// view, with a solid background and no city.
    /// </summary>
    void EnableCity(bool enable)
    {
        if (enable)
        {
            cam.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            cam.clearFlags = CameraClearFlags.SolidColor;
        }
        for (int index = 0; index < CreateStreets.streets.Count; index++)
        {
            CreateStreets.streets[index].SetActive(enable);
        }
        for (int index = 0; index < CreateStreets.buildings.Count; index++)
        {
            CreateStreets.buildings[index].gameObject.SetActive(enable);
        }
    }

    void AfterBuyDart()
    {
        gamePlayScript.creditValue -= 5000;
        gamePlayScript.BensonSequence(36);
    }

    /// <summary>
    /// Buying the DART marks it bought at once; the 5000 credits are taken and sequence 36 starts a
    /// second later.
    /// </summary>
    void BuyDart()
    {
        dartBought = true;
        audioSource.PlayOneShot(clipBell, volume);
        Invoke("AfterBuyDart", 1.0f);
    }

    void AfterRentShip()
    {
        gamePlayScript.creditValue -= 999999;
        shipRent = true;
        createStreetsScript.interstellarItem.gameObject.transform.position = new Vector3(4030.0f, 0.0f, 4060.0f);
        createStreetsScript.AddDistantObject(createStreetsScript.interstellarItem.gameObject, createStreetsScript.interstellarItem, false);
        gamePlayScript.BensonSequence(178);
    }

    /// <summary>
    /// Renting needs at least 999999 credits. A second later the cost is taken and the interstellar
    /// ship is placed at a fixed point and registered.
    /// </summary>
    void RentShip()
    {
        if (gamePlayScript.creditValue >= 999999)
        {
            audioSource.PlayOneShot(clipBell, volume);
            Invoke("AfterRentShip", 1.0f);
        }
        else
        {
            gamePlayScript.BensonSequence(175);
        }
    }

    void StartBenson()
    {
        gamePlayScript.BensonSequence(9);
    }

    /// <summary>
    /// Marks the audio generator for the final scene, then loads scene build index 2
    /// asynchronously.
    /// </summary>
    void FinalSequence()
    {
        bensonAudio.startingFromTarg = true;
        StartCoroutine(LoadFinalScene());
    }

    IEnumerator LoadFinalScene()
    {
        AsyncOperation asyncLoad;
        asyncLoad = SceneManager.LoadSceneAsync(2);
        // Wait until the last operation fully loads to return anything
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
