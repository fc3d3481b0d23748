/*
 * Exercises the ships through the Play harness, picking them from CreateStreets.items by index.
 * Index 0 is the dart, 1 the hovercar, 2 the concorde, 3 the hexapod and 6 the interstellar ship.
 * Most tests call Ready and then Board, which places the player one unit above a ship and presses
 * B. They then drive it with held keys and check HUD text, flags and how many times a sound clip
 * was recorded. ShootAt aims the boarded player due north at a building and fires.
 * EnterCommunicationRoom walks from the surface to underground room 16. Some tests grant equipment
 * by writing private KeyboardControl fields through SetField instead of collecting it in play.
 * Vector positions are compared as formatted strings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Ships: boarding, flying, shooting, attacks, the reward, renting and the interstellar ship.</summary>
public class FlightTests : Play
{
    /// <summary>
    /// The dart is item 0 and the interstellar ship item 6 of the shared static item list.
    /// </summary>
    static Item Dart => CreateStreets.items[0];
    static Item Interstellar => CreateStreets.items[6];
    /// <summary>
    /// Finds a building by its object name "Building_&lt;row&gt;-&lt;col&gt;.txt"; First throws if
    /// no building has that name.
    /// </summary>
    static Building Cell(string rowCol) => CreateStreets.buildings.First(b => b.gameObject.name == $"Building_{rowCol}.txt");
    /// <summary>
    /// Counts every recording of the clip, so tests can tell a sound played once from twice, for
    /// example the landing crash and a later crash.
    /// </summary>
    int Count(string clip) => host.sounds.Count(s => s == clip);

    /// <summary>Lands and waits until the status report has begun, so that it takes over no later sequence.</summary>
    void Ready() { Land(); host.Run(3); }

    /// <summary>Stands on the ship (items[i]) and presses B.</summary>
    void Board(int i)
    {
        // One unit above the ship's origin puts the player on it when B is pressed.
        player.position = CreateStreets.items[i].gameObject.transform.position + new Vector3(0, 1, 0);
        Press("b");
    }

    /// <summary>Sets the boarded player 100 south of the building's centre, facing it, and presses Insert.</summary>
    Building ShootAt(string rowCol)
    {
        Building b = Cell(rowCol);
        // 100 units along +z from the building's centre. A yaw of 180 turns forward toward −z,
        // straight at the building.
        player.position = new Vector3(b.realCenter.x, 1, b.realCenter.z + 100);
        player.rotation = Quaternion.Euler(0, 180, 0);
        // Insert is held for 0.1 s, then a second passes so the bullet can arrive and the collapse
        // start.
        host.Run(0.1f, "insert");
        host.Run(1);
        return b;
    }

    /// <summary>Lands, takes the lift at 09-06 down to room 1 and walks east through the doors to room 16.</summary>
    void EnterCommunicationRoom()
    {
        Land();
        // The lift's spot at 09-06; pressing E takes it down, waiting up to 30 s for the
        // underground flag.
        player.position = new Vector3(2964, 1, 4464);
        Press("e");
        Assert.True(Until(() => control.underground, 30));
        // A yaw of 90 faces +x (east). Shift and up are held until room 16 is reached.
        player.rotation = Quaternion.Euler(0, 90, 0);
        Assert.True(Until(() => control.actualRoom.roomIndex == 16, 30, "left shift", "up"));
        Assert.True(Shows("COMMUNICATION ROOM"));
    }

    [Fact]
    public void J6_boarding_an_unpaid_dart_steals_it_and_a_palyar_ship_attacks_then_L_leaves_it()
    {
        Ready();
        Press("b");                                // 33 from the dart: out of its reach
        Assert.Equal(0, Count("clipBell"));
        // Ten units short of the dart's spot at (4030, 1, 4060), close enough for boarding to
        // work. Boarding then moves the player onto that spot.
        player.position = new Vector3(4030, 1, 4050);
        Press("b");
        Assert.Equal(1, Count("clipBell"));
        Assert.False(Dart.gameObject.activeSelf);
        // ToString rounds the components, so float noise below the printed precision cannot fail
        // the comparison.
        Assert.Equal(new Vector3(4030, 1, 4060).ToString(), player.position.ToString());
        Assert.True(Shows("THIS CRAFT BELONGED TO"));
        Assert.True(Shows("BROTHER-IN-LAW"));
        Assert.True(Shows("PALYAR SHIP ATTACKING"));
        Assert.NotNull(control.UFO);
        Assert.True(control.dartStolen);

        // After L the dart is shown again at ground level on its spot, and the player is back on
        // foot (movement type 0).
        Press("l");
        Assert.True(Dart.gameObject.activeSelf);
        Assert.Equal(new Vector3(4030, 0, 4060).ToString(), Dart.gameObject.transform.position.ToString());
        Assert.Equal(0, KeyboardControl.movement_type);
    }

    [Fact]
    public void J6_a_bought_dart_starts_the_job_offer_after_15_quiet_seconds()
    {
        Land();
        Assert.True(Shows("DO YOU WANT TO BUY?", 60));
        Press("y");
        Assert.True(Shows("TRANSACTION COMPLETED"));
        // Seven seconds let the purchase messages end before boarding.
        host.Run(7);
        player.position = new Vector3(4030, 1, 4060);
        Press("b");
        Assert.Equal(1, gamePlay.messagePhase);
        // The offer must not appear within the first 14.5 s but must appear in the next 3 s. That
        // places it between 14.5 and 17.5 s after boarding.
        Assert.False(Shows("MESSAGE FROM PALYARS", 14.5f));
        Assert.True(Shows("MESSAGE FROM PALYARS", 3));
        Assert.True(Shows("- - - JOB OFFER - - -"));
        Assert.True(Shows("IN COMPLEX AT LOC 09-06"));
        // A bought dart brings no attack, unlike the stolen one above.
        Assert.Null(control.UFO);
    }

    [Fact]
    public void J7_fly_take_off_climb_bank_and_crash_on_a_steep_dive()
    {
        Ready();
        // Marks the dart as paid without going through the purchase prompt.
        control.dartBought = true;
        Board(0);
        // The 0 key selects the top speed.
        Press("0");
        host.Run(2);
        Assert.Equal("SPD 624", host.speed.text);  // the dart's top speed on the ground
        Assert.Equal("ALT 0", host.altitude.text);
        // The altitude warning light is on at ground level.
        Assert.True(host.altWarning.enabled);
        host.Run(0.5f, "down");                    // nose up, past take-off speed
        Assert.True(Until(() => control.altitude > 100, 2));
        Assert.True(host.altWarning.enabled);      // low: below 250
        host.Run(3);
        // After 3 more seconds the ship is above 250 and the light is off.
        Assert.True(control.altitude > 250);
        Assert.False(host.altWarning.enabled);
        Assert.Equal("SPD 2498", host.speed.text); // its top speed in the air
        // Heading is recorded so a 2 s right turn can be shown to change it.
        float heading = player.eulerAngles.y;
        host.Run(2, "right");
        Assert.NotEqual(heading, player.eulerAngles.y);
        Assert.InRange(player.eulerAngles.z, 300, 359); // banked into the turn
        host.Run(3);                               // the bank eases off
        host.Run(2, "up");                         // nose down, steeply
        Assert.Equal(1, Count("clipCrash"));       // the crash landing's
        // The second crash sound comes from the dive hitting the ground, within 60 s.
        Assert.True(Until(() => Count("clipCrash") == 2, 60));
        host.Run(0.1f);
        // A crash shows the black screen and puts the player back on foot.
        Assert.True(host.blackScreen.enabled);
        Assert.Equal("ALT 0", host.altitude.text);
        Assert.Equal(0, KeyboardControl.movement_type);
        Assert.True(Dart.gameObject.activeSelf);   // left on the ground beside the player
        Assert.True(Vector3.Distance(Dart.gameObject.transform.position, player.position) < 2);
    }

    [Fact]
    public void J13_communication_room_with_the_antenna_rents_the_interstellar_ship()
    {
        EnterCommunicationRoom();
        // The antenna is a public field; the credit balance is raised so the hire can be paid.
        control.hasAntenna = true;
        gamePlay.creditValue = 999999;
        Assert.True(Shows("HERTZ SPACESHIP RENTAL"));
        Assert.True(Shows("SHIP FOR HIRE"));
        Assert.True(Shows("DO YOU WANT TO HIRE?"));
        Press("y");
        Assert.True(Shows("SHIP DESPATCHED"));
        // The whole balance of 999999 is gone, leaving 0.
        Assert.Equal(0, gamePlay.creditValue);
        Assert.True(Shows("AT LOC 08-08 IN 2 MINS"));
        // The rented ship is placed on the dart's spot, (4030, 0, 4060).
        Assert.Equal(new Vector3(4030, 0, 4060).ToString(), Interstellar.gameObject.transform.position.ToString());
    }

    [Fact]
    public void J14_shooting_a_landmark_collapses_it_names_it_and_brings_an_attack_the_anti_time_bomb_rebuilds_it()
    {
        Ready();
        // On foot, Insert fires nothing.
        Press("insert");                           // walking: no shot
        Assert.Equal(0, Count("clipShoot"));
        Board(2);
        Building cube = ShootAt("12-03");
        Assert.Equal(1, Count("clipShoot"));
        Assert.Equal(1, Count("clipBuildingCollapsing"));
        // The bullet is hidden once it hits the building.
        Assert.False(CreateStreets.bulletItem.gameObject.activeSelf);
        Assert.True(cube.collapsed);
        Assert.True(Shows("YOU HAVE JUST DESTROYED"));
        Assert.True(Shows("SABINS CUBE"));
        Assert.True(Shows("MECHANOIDS ATTACKING"));
        Assert.NotNull(control.UFO);
        // This landmark counts as one destroyed mechanoid building.
        Assert.Equal(1, control.mechanoidBuildingsDestroyed);

        // hasAntiTimeBomb is set by reflection. The next Insert rebuilds the building: its
        // collapsed flag clears, recovered turns true and the counter drops back to 0.
        SetField(control, "hasAntiTimeBomb", true);
        Press("insert");
        host.Run(1);
        Assert.False(cube.collapsed);
        Assert.True(cube.recovered);
        Assert.Equal(0, control.mechanoidBuildingsDestroyed);
    }

    [Fact]
    public void J15_an_enemy_ship_attacks_passes_shoots_and_destroys_the_players_ship()
    {
        Ready();
        Board(2);
        control.PalyarAttack(false);
        Assert.True(Shows("PALYAR SHIP ATTACKING"));
        Item ufo = control.UFO;
        bool on = false, off = false;
        // nearest starts at 1e9 so the first real distance replaces it; start is the attacker's
        // distance when the attack begins.
        float nearest = 1e9f, start = Vector3.Distance(ufo.gameObject.transform.position, player.position);
        Assert.True(Until(() =>
        {
            // Every frame until the attacker's bullet appears records whether the warning light
            // was seen on and seen off, and the closest approach.
            on |= host.ufoWarning.enabled;
            off |= !host.ufoWarning.enabled;
            nearest = Mathf.Min(nearest, Vector3.Distance(ufo.gameObject.transform.position, player.position));
            return CreateStreets.bulletItem.gameObject.activeSelf;
        }, 60));
        Assert.True(on && off);                    // the warning light blinks
        Assert.True(nearest < 5 && start > 250);   // it came in over the player
        // The hit shows the explosion within 10 s and then the destroyed message. A second crash
        // sound follows, after which the explosion is gone, the concorde is hidden and the player
        // is on foot.
        Assert.True(Until(() => host.explosion.enabled, 10));
        Assert.True(Shows("SHIP DESTROYED", 4));
        Assert.True(Until(() => Count("clipCrash") == 2, 3));
        Assert.False(host.explosion.enabled);
        Assert.False(CreateStreets.items[2].gameObject.activeSelf);
        Assert.Equal(0, KeyboardControl.movement_type);
        Assert.Null(control.UFO);
        Assert.False(host.ufoWarning.enabled);
    }

    [Fact]
    public void A_later_attack_makes_its_passes_and_shoots_again()
    {
        Ready();
        Board(2);
        SetField(control, "UFOflycounter", 3);     // as an earlier attack leaves it
        control.PalyarAttack(false);
        // Waits for either a shot or the attacker leaving. A non-null UFO afterwards shows that it
        // shot rather than left.
        Assert.True(Until(() => CreateStreets.bulletItem.gameObject.activeSelf || control.UFO == null, 60));
        Assert.NotNull(control.UFO);
    }

    [Fact]
    public void J15_an_enemy_ship_hit_by_the_players_bullet_is_destroyed_and_hidden()
    {
        Ready();
        Board(2);
        control.MechanoidAttack(false);
        Vector3 p = player.position, u = control.UFO.gameObject.transform.position;
        // Face the incoming ship and meet it 8 ahead on its own course.
        player.rotation = Quaternion.Euler(0, (float)(System.Math.Atan2(u.x - p.x, u.z - p.z) * 180 / System.Math.PI), 0);
        // The attacker is moved to 8 units in front of the player, so the shot fired next reaches
        // it at once.
        control.UFO.gameObject.transform.position = p + player.forward * 8;
        Press("insert");
        Assert.True(Shows("ENEMY SHIP DESTROYED"));
        Assert.Null(control.UFO);
        Assert.False(CreateStreets.UFOItem.gameObject.activeSelf);
        Assert.False(CreateStreets.bulletItem.gameObject.activeSelf);   // the shot ends on the ship
        Assert.False(host.ufoWarning.enabled);
    }

    [Fact]
    public void J16_more_than_106_mechanoid_buildings_down_puts_the_pass_in_the_red_hangar()
    {
        Ready();
        Board(2);
        // One short of the threshold; one more mechanoid building makes 107, more than 106.
        control.mechanoidBuildingsDestroyed = 106;
        ShootAt("08-08");
        Assert.Equal(107, control.mechanoidBuildingsDestroyed);
        Assert.True(Shows("MESSAGE FROM PALYARS", 4));
        Assert.True(Shows("WE ARE MOST PLEASED"));
        Assert.True(Shows("INSIDE THE RED HANGAR", 20));
        CreateStreets world = Object.FindObjectOfType<CreateStreets>();
        // The pass is placed 10 units toward −x from the centre of room 09-06 and is loaded from
        // the file Object_2E.txt.
        Assert.Equal((world.room0906.center + new Vector3(-10, 0, 0)).ToString(), world.passItem.gameObject.transform.position.ToString());
        Assert.Equal("Object_2E.txt", world.passItem.fileName);
        Assert.Null(control.UFO);
    }

    [Fact]
    public void J18_the_interstellar_ship_with_the_novadrive_launches_into_scene_2()
    {
        Ready();
        // No Sky object exists in the first scene until the interstellar ship is boarded.
        Assert.Null(GameObject.Find("Sky"));
        Board(6);
        // Boarding item 6 puts the player at (4000, 1, 4500).
        Assert.Equal(new Vector3(4000, 1, 4500).ToString(), player.position.ToString());
        Assert.Equal("90", host.elevation.text);   // nose up
        Assert.NotNull(GameObject.Find("Sky"));
        Assert.True(Shows("INTERSTELLAR SHIP"));
        Assert.True(Shows("PRESS Y TO LAUNCH"));
        // hasNovaDrive is private and is set by reflection.
        SetField(control, "hasNovaDrive", true);
        Press("y");
        // A successful launch hands control to an object named "Ship" that carries a FinaleTrip
        // component.
        Assert.Equal("Ship", host.player.name);
        Assert.NotNull(host.player.GetComponent<FinaleTrip>());
    }

    // The rules the jobs rest on.

    [Fact]
    public void Touching_the_ground_nose_down_past_45_degrees_crashes_a_shallower_touch_lands()
    {
        Ready();
        Board(2);
        // A short press of 0 sets the concorde moving.
        host.Run(0.15f, "0");
        Vector3 p = player.position;
        // Drops the ship to 20 units high, pitched 40 degrees nose down (positive x rotation tips
        // the nose down), so it meets the ground at 40 degrees.
        player.position = new Vector3(p.x, 20, p.z);
        player.rotation = Quaternion.Euler(40, 0, 0);
        Assert.True(Until(() => control.altitude == 0, 5));
        host.Run(0.1f);
        Assert.Equal(1, Count("clipCrash"));       // only the crash landing's
        Assert.False(host.blackScreen.enabled);
        Assert.Equal(1, KeyboardControl.movement_type);
        Assert.Equal("0", host.elevation.text);    // levelled, still aboard and moving
        Assert.NotEqual("SPD 0", host.speed.text);

        // The same drop at 50 degrees, past the 45-degree limit, ends in a crash: a second crash
        // sound, the black screen, the player on foot, speed 0 and the concorde shown on the
        // ground again.
        p = player.position;
        player.position = new Vector3(p.x, 20, p.z);
        player.rotation = Quaternion.Euler(50, 0, 0);
        Assert.True(Until(() => control.altitude == 0, 5));
        host.Run(0.1f);
        Assert.Equal(2, Count("clipCrash"));
        Assert.True(host.blackScreen.enabled);
        Assert.Equal(0, KeyboardControl.movement_type);
        Assert.Equal("SPD 0", host.speed.text);
        Assert.True(CreateStreets.items[2].gameObject.activeSelf);
    }

    [Fact]
    public void Each_ship_climbs_no_higher_than_its_cap_the_power_amp_lifts_the_darts()
    {
        Ready();
        control.dartStolen = true;                 // no story on boarding
        Board(0);
        Press("0");
        // One unit above the dart's 23000 cap, pitched nose up.
        player.position = new Vector3(4030, 23001, 4060);
        player.rotation = Quaternion.Euler(-45, 0, 0);   // nose up at full speed
        host.Run(10);
        // Ten seconds of climbing leave the altitude held at exactly 23000.
        Assert.Equal(23000, control.altitude);
        // The power amplifier is granted by reflection. Within 5 s the dart is above 25000, and
        // its top air speed reads 4996, twice 2498.
        SetField(control, "hasPowerAmp", true);
        host.Run(5);
        Assert.True(control.altitude > 25000);
        Assert.Equal("SPD 4996", host.speed.text); // and doubles its top speed

        // Back at ground level and level, so L can leave the dart.
        player.position = new Vector3(4030, 1, 4060);
        player.rotation = Quaternion.Euler(0, 0, 0);
        host.Run(0.1f);
        Press("l");
        Board(3);                                  // the hexapod
        Press("0");
        // The hexapod starts just above 10000, nose up. After 20 s its altitude is between 10900
        // and 11000.
        player.position = new Vector3(3500, 10001, 3500);
        player.rotation = Quaternion.Euler(-45, 0, 0);
        host.Run(20);
        Assert.InRange(control.altitude, 10900, 11000);
    }

    [Fact]
    public void Number_keys_halve_the_top_speed_per_step_below_10_shift_reverses_space_stops_and_trim()
    {
        Ready();
        Board(2);                                  // the concorde: 935 on the ground
        // Presses the keys once, waits 2 s for the speed to settle, then returns the HUD speed
        // text.
        string Speed(params string[] keys) { Press(keys); host.Run(2); return host.speed.text; }
        Assert.Equal("SPD 935", Speed("0"));
        // Each key below 0 halves the top speed again, with the fraction dropped. 9 gives 935 / 2
        // = 467, 8 gives 935 / 4 = 233 and 1 gives 935 / 512 = 1.
        Assert.Equal("SPD 467", Speed("9"));
        Assert.Equal("SPD 233", Speed("8"));
        Assert.Equal("SPD 1", Speed("1"));
        // Shift reverses the step: 5 gives 935 / 32 = 29, shown as −29.
        Assert.Equal("SPD -29", Speed("left shift", "5"));
        Assert.Equal("SPD 0", Speed("space"));
        Assert.Equal("SPD 935", Speed("0"));
        // = raised 935 to 963 and − lowered it to 949. Page up stops the ship as space does.
        Assert.Equal("SPD 963", Speed("="));
        Assert.Equal("SPD 949", Speed("-"));
        Assert.Equal("SPD 0", Speed("page up"));
        // Ten speed presses plus boarding give 11 bells.
        Assert.Equal(11, Count("clipBell"));       // boarding's, then one per change
    }

    [Fact]
    public void Hiring_with_too_few_credits_gives_insufficient_funds()
    {
        EnterCommunicationRoom();
        control.hasAntenna = true;
        // The balance is the starting 9000, too little for the hire.
        Assert.True(Shows("DO YOU WANT TO HIRE?", 20));
        Press("y");
        Assert.True(Shows("INSUFFICIENT FUNDS"));
        Assert.True(Shows("YOU HAVE 9000 CREDITS"));
        Assert.Equal(9000, gamePlay.creditValue);
        host.Run(2);
        // The interstellar ship stays at its own spot, (4000, 0, 4500).
        Assert.Equal(new Vector3(4000, 0, 4500).ToString(), Interstellar.gameObject.transform.position.ToString());
    }

    [Fact]
    public void Launching_needs_the_novadrive_and_the_advert_standing()
    {
        Ready();
        Board(2);
        // Shooting building 02-03 shows its name, and that destruction later blocks the launch.
        ShootAt("02-03");
        Assert.True(Shows("CALNOBEX"));
        // The player leaves the concorde and boards the interstellar ship.
        Press("l");
        Board(6);
        Assert.True(Shows("PRESS Y TO LAUNCH", 15));
        Press("y");
        // Without the novadrive, Y only reports that it is required.
        Assert.True(Shows("NOVADRIVE REQUIRED"));

        SetField(control, "hasNovaDrive", true);
        // With the novadrive granted, the player leaves and boards again. The launch is now
        // refused because the building shot earlier is down.
        Press("l");
        Press("b");
        Assert.True(Shows("PRESS Y TO LAUNCH", 15));
        Press("y");
        Assert.True(Shows("THE AUTHOR WAN'T LET"));
        Assert.True(Shows("FIX HIS ADVERT"));
        // The player object keeps its name, showing no launch happened.
        Assert.Equal("Player", host.player.name);
    }

    // The mends (each fails on the code before them).

    [Fact]
    public void A_missed_shot_is_followed_by_the_last_pass_and_the_ship_leaving_then_the_player_can_fire()
    {
        Ready();
        Board(2);
        control.PalyarAttack(false);
        Assert.True(Until(() => CreateStreets.bulletItem.gameObject.activeSelf, 60));
        // Moving the player 2000 units along +x puts them out of the shot's reach.
        player.position += new Vector3(2000, 0, 0);      // out of the shot's reach: it misses
        // The attacker then finishes and leaves within 90 s, and the warning light goes out.
        Assert.True(Until(() => control.UFO == null, 90));
        Assert.False(host.ufoWarning.enabled);
        Assert.Equal("SPD 0", host.speed.text);           // never hit
        Press("insert");
        // The count reaching 2 shows the player's Insert fired once the attack ended.
        Assert.Equal(2, Count("clipShoot"));
    }

    [Fact]
    public void Leaving_the_interstellar_ship_puts_it_back_as_it_stood_and_boarding_again_faces_the_same_way()
    {
        Ready();
        Transform ship = Interstellar.gameObject.transform;
        // Sums the distances between the forward vectors and between the up vectors. It is near
        // zero only when both axes match, which also pins down the roll that forward alone leaves
        // free.
        float Off(Quaternion was, Transform now) => Vector3.Distance(was * Vector3.forward, now.forward) + Vector3.Distance(was * Vector3.up, now.up);
        Quaternion stood = ship.rotation;
        Board(6);
        Quaternion boarded = player.rotation;
        Press("l");
        // Leaving must restore the ship's standing rotation.
        Assert.True(Off(stood, ship) < 0.01f);
        Press("b");
        // Boarding again gives nose up and the same facing as the first boarding.
        Assert.Equal("90", host.elevation.text);
        Assert.True(Off(boarded, player) < 0.01f);
    }

    [Fact]
    public void A_car_without_air_speed_stays_on_the_ground_when_pulled_up()
    {
        Ready();
        Board(1);                                  // the hovercar
        Press("0");
        // Speeds up with the nose raised for 1 s, then pushes the nose down for 2.5 s. The
        // altitude and elevation must stay at 0.
        host.Run(1, "down");
        host.Run(2.5f, "up");
        Assert.Equal("ALT 0", host.altitude.text);
        Assert.Equal("0", host.elevation.text);
        // L still works after this, so the car was never counted as airborne.
        Press("l");
        Assert.Equal(0, KeyboardControl.movement_type);
    }

    [Fact]
    public void A_bullet_below_world_z_0_still_hits_a_row_00_building_and_one_aimed_at_the_ground_ends()
    {
        Ready();
        Board(2);
        // Building 00-05 lies in row 00, so the bullet passes below world z 0 on its way there,
        // and the building must still collapse.
        Assert.True(ShootAt("00-05").collapsed);

        // Facing −z with the nose 45 degrees down, the second shot goes into the ground. The
        // bullet must be hidden again right after the press.
        player.position = new Vector3(3500, 1, 4500);
        player.rotation = Quaternion.Euler(45, 180, 0);   // nose down 45
        Press("insert");
        Assert.Equal(2, Count("clipShoot"));
        Assert.False(CreateStreets.bulletItem.gameObject.activeSelf);
    }

    [Fact]
    public void Sabins_cube_after_the_walton_monument_is_not_given_the_architect_line()
    {
        Ready();
        Board(2);
        // The first landmark's name and follow-up line are shown.
        ShootAt("06-00");
        Assert.True(Shows("THE WALTON MONUMENT"));
        Assert.True(Shows("TO THE FAMOUS ARCHITECT"));
        host.Run(6);                               // past its step 96 and the follow-up 2 s later
        ShootAt("12-03");
        Assert.True(Shows("SABINS CUBE"));
        // The follow-up line must not appear for the second landmark within 5 s.
        Assert.False(Shows("TO THE FAMOUS ARCHITECT", 5));
    }

    [Fact]
    public void A_landmark_with_no_owner_is_named_once()
    {
        Ready();
        Board(2);
        ShootAt("10-01");
        Assert.True(Shows("THE MOORBY ARCH"));
        // Once the naming message ends, no new message may start within 8 s, the counter must be 0
        // and no attack may begin.
        Assert.True(Until(() => !gamePlay.processingMessage, 5));
        Assert.False(Until(() => gamePlay.processingMessage, 8));
        Assert.Equal(0, gamePlay.messageCounter);
        Assert.Null(control.UFO);
    }
}
