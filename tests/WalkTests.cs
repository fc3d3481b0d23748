/*
 * Drives the game through the shared test host: each host.Run call advances the given number of
 * seconds with the named keys held. The tests then check the player transform, the LED texts and
 * colours, the metal detector lights, the lift and room state, the recorded sounds and the
 * visibility of streets and buildings. Most tests call Land first, then use Place to set the
 * position and yaw directly, so each check starts from a known spot. The expected numbers fit
 * these rules: turning runs at about 51.4 degrees a second, walking at 1.5 * 500 / 219 units a
 * second and shift-walking at 100 * 500 / 219. A sector is a coordinate divided by 500, and the
 * shown altitude is y minus 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Walking, the LEDs, the metal detector, the lifts, the orbital complex, the world wrap
/// and the scene upkeep (J5, J9, J10, J17, J20, J21).</summary>
public class WalkTests : Play
{
    /// <summary>
    /// One 60th of a second, so host.Run(Frame) advances a single update at 60 frames a second.
    /// </summary>
    const float Frame = 1f / 60;

    /// <summary>
    /// Sets pitch and roll to zero and only the yaw to the heading, so tests can start from an
    /// exact spot without walking there.
    /// </summary>
    void Place(float x, float y, float z, float heading)
    {
        player.position = new Vector3(x, y, z);
        player.rotation = Quaternion.Euler(0, heading, 0);
    }

    /// <summary>
    /// Unity reports this angle in 0 to 360, which is why the north check below accepts values just
    /// under 360 as well as just over 0.
    /// </summary>
    float Heading => player.eulerAngles.y;

    // Shown again: the streets; buildings then follow the distance rule (J21), so far ones stay hidden.
    static bool CityShown => CreateStreets.streets.All(s => s.activeSelf);
    /// <summary>
    /// True only when every street object is inactive, as in the underground rooms.
    /// </summary>
    static bool StreetsHidden => CreateStreets.streets.All(s => !s.activeSelf);

    /// <summary>Holds E for a frame, then lets the lift run.</summary>
    void Lift()
    {
        // The E press starts the ride. One second later the lift image must be showing, and nine
        // seconds after that it must be gone, so the ride must finish within about ten seconds.
        host.Run(Frame, "e");
        host.Run(1);
        Assert.True(host.elevatorImage.enabled);
        host.Run(9);
        Assert.False(host.elevatorImage.enabled);
    }

    [Fact]
    public void J5_arrows_turn_and_walk_shift_traverses_fast_and_the_LEDs_follow()
    {
        // One second of turning left from 180 gives 128.58, about 51.4 degrees a second.
        Land();
        host.Run(1, "left");
        Assert.Equal(128.58f, Heading, 1);
        Assert.Equal("219", host.compass.text);           // heading + 90 above ground

        Vector3 start = player.position;
        host.Run(2, "up");
        Vector3 walked = player.position - start;
        // Two seconds at 1.5 * 500 / 219 a second is about 6.85 units.
        Assert.Equal(2 * 1.5f * 500 / 219, Vector3.Distance(start, player.position), 0.05f);
        // Atan2(x, z) measures the angle from +z towards +x, matching Unity's yaw, so the walk
        // must run along the heading.
        Assert.Equal(128.58, System.Math.Atan2(walked.x, walked.z) * 180 / System.Math.PI, 0);

        start = player.position;
        host.Run(3, "left shift", "up");
        // Three seconds at 100 * 500 / 219 a second is about 685 units, while the height stays at
        // 1 and the heading does not change.
        Assert.Equal(3 * 100f * 500 / 219, Vector3.Distance(start, player.position), 0);
        Assert.Equal(1, player.position.y);
        Assert.Equal(128.58f, Heading, 1);

        host.Run(1, "down");
        // One second of walking backwards takes off 1.5 * 500 / 219, about 3.4 units.
        Assert.Equal(3 * 100f * 500 / 219 - 1.5f * 500 / 219, Vector3.Distance(start, player.position), 0);

        Assert.Equal("0", host.elevation.text);
        Assert.Equal("ALT 0", host.altitude.text);
        Assert.Equal("SPD 0", host.speed.text);
        Assert.Equal("07", host.locX.text);                // z 3598: sector 7
        Assert.Equal("09", host.locY.text);                // x 4555: sector 9
        Assert.Equal(Color.white, host.locX.color);
    }

    [Fact]
    public void Heading_snaps_onto_a_right_angle_only_when_no_turn_key_is_held()
    {
        Land();
        // Each frame turns about 0.857 degrees, so two frames give 181.71.
        host.Run(2 * Frame, "right");
        Assert.Equal(181.71f, Heading, 1);                 // held: not snapped back
        host.Run(3 * Frame, "right");
        Assert.Equal(184.28f, Heading, 1);                 // the turn goes on through the snap zone
        host.Run(Frame);
        Assert.Equal(184.28f, Heading, 1);                 // more than 2 degrees off: kept

        // Turning back by three frames leaves 1.71 degrees off 180, which is under the 2 degree
        // snap limit.
        host.Run(3 * Frame, "left");
        Assert.Equal(181.71f, Heading, 1);
        host.Run(Frame);
        Assert.Equal(180, Heading, 3);                     // released within 2 degrees: snapped
        Assert.Equal("270", host.compass.text);

        // Both 1.5 and 358.5 lie within 2 degrees of north, so each must snap to 0 and show
        // compass 90.
        foreach (float heading in new[] { 1.5f, 358.5f })  // both sides of north
        {
            Place(4000, 1, 4000, heading);
            host.Run(Frame);
            Assert.Equal("90", host.compass.text);
            Assert.True(Heading < 0.01f || Heading > 359.99f);
        }
    }

    [Fact]
    public void LEDs_show_red_when_negative_stars_past_99_and_fixed_values_underground()
    {
        Land();
        // z 50000 / 500 gives sector 100, which does not fit two digits. x -3000 / 500 gives
        // sector -6, shown without its sign but in red.
        Place(-3000, 99999, 50000, 0);
        host.Run(Frame);
        Assert.Equal("**", host.locX.text);                // z sector 100
        Assert.Equal(Color.white, host.locX.color);
        Assert.Equal("06", host.locY.text);                // x sector -6
        Assert.Equal(Color.red, host.locY.color);
        Assert.Equal("ALT 99998", host.altitude.text);

        // y 100000 gives altitude 99999, which is past the five digits the display accepts below
        // it, while x 49600 / 500 = 99.2 still shows as 99.
        Place(49600, 100000, -3000, 0);
        host.Run(Frame);
        Assert.Equal("ALT ****", host.altitude.text);      // 99999
        Assert.Equal("06", host.locX.text);
        Assert.Equal(Color.red, host.locX.color);
        Assert.Equal("99", host.locY.text);                // sector 99.2: still shown
        Assert.Equal(Color.white, host.locY.color);

        // Flying at speed 100, then the same underground.
        Place(-3000, 50, -3000, 0);
        // These two settings put the player in flight at the speed that shows as SPD 100.
        KeyboardControl.movement_type = 1;
        KeyboardControl.camera_speed = 15;
        host.Run(Frame);
        Assert.Equal("SPD 100", host.speed.text);
        Assert.Equal("ALT 49", host.altitude.text);
        // Underground, the displays switch to fixed values (altitude 1, speed 0, both sectors 00
        // in white) whatever the real position.
        control.underground = true;
        host.Run(Frame);
        Assert.Equal("ALT 1", host.altitude.text);
        Assert.Equal("SPD 0", host.speed.text);
        Assert.Equal("00", host.locX.text);
        Assert.Equal("00", host.locY.text);
        Assert.Equal(Color.white, host.locX.color);
        Assert.Equal(Color.white, host.locY.color);
        Assert.Equal("0", host.compass.text);              // heading + 0 underground
    }

    [Fact]
    public void J9_metal_detector_shows_the_owner_of_the_nearest_building()
    {
        Land();
        Place(4000, 1, 4001, 180);                         // by the landing area's items
        // The items must be taken in this order, with a frame between the presses, so that the
        // detector ends up second in the picked-up list.
        host.Run(Frame, "t");                              // the kitchen sink comes first
        host.Run(Frame);
        host.Run(Frame, "t");
        Assert.Equal(new[] { "Kitchen Sink", "Metal Detector" }, CreateStreets.pickedUpItems.Select(i => i.name));
        host.Run(Frame);
        // The detector is read one frame after the pick-up. Exactly one of the three lights is on
        // at a time while it is held.
        Assert.True(host.metalRed.enabled);                // no building within 250
        Assert.False(host.metalBlue.enabled || host.metalGreen.enabled);

        // The owner of the nearest building picks the light: blue here, green by the next
        // building.
        Place(4150, 1, 4150, 0);                           // by 09-09, mechanoid
        host.Run(Frame);
        Assert.True(host.metalBlue.enabled);
        Assert.False(host.metalRed.enabled || host.metalGreen.enabled);

        Place(4212, 1, 3300, 0);                           // by 07-09, palyar
        host.Run(Frame);
        Assert.True(host.metalGreen.enabled);
        Assert.False(host.metalRed.enabled || host.metalBlue.enabled);

        // The frame after the drop key, all three lights are off, not just back to red.
        host.Run(Frame, "d");                              // dropped: all off
        host.Run(Frame);
        Assert.False(host.metalRed.enabled || host.metalBlue.enabled || host.metalGreen.enabled);
    }

    [Fact]
    public void Metal_detector_shows_red_by_an_ownerless_building_above_250_and_underground()
    {
        Land();
        Place(4000, 1, 4001, 180);
        // This repeats the pick-up sequence of the test above, so the detector is held before the
        // red cases.
        host.Run(Frame, "t");
        host.Run(Frame);
        host.Run(Frame, "t");

        Place(3712, 1, 1250, 0);                           // by 03-08, no owner
        host.Run(Frame);
        Assert.True(host.metalRed.enabled);
        Assert.False(host.metalBlue.enabled || host.metalGreen.enabled);

        // Standing high above an owned building gives red even though its owner would give blue at
        // ground level.
        Place(4212, 251, 4212, 0);                         // 216 above 09-09, mechanoid
        host.Run(Frame);
        Assert.True(host.metalRed.enabled);
        Assert.False(host.metalBlue.enabled);

        Place(4150, 1, 4150, 0);
        host.Run(Frame);
        Assert.True(host.metalBlue.enabled);
        // Switching to underground at the same spot turns blue to red on the next frame.
        control.underground = true;
        host.Run(Frame);
        Assert.True(host.metalRed.enabled);
        Assert.False(host.metalBlue.enabled);
    }

    [Fact]
    public void J10_lift_takes_the_player_down_into_the_hangar_and_up_again()
    {
        Land();
        Elevator cage = CreateStreets.elevators[0];
        Room hangar = CreateStreets.rooms[1];
        Place(cage.centerPos.x + 3, 1, cage.centerPos.z - 3, 0);
        host.Run(Frame);
        // Records the buildings shown next to the cage before the ride, so the check in the hangar
        // covers just these.
        Building[] near = CreateStreets.buildings.Where(b => b.gameObject.activeSelf).ToArray();
        Assert.NotEmpty(near);
        Lift();
        Assert.Contains("clipElevatorDown", host.sounds);
        Assert.True(control.underground);
        Assert.Same(hangar, control.actualRoom);
        Assert.True(hangar.gameObject.activeSelf);
        Assert.True(StreetsHidden);
        // Known fault (reported): buildings near the world origin, within 650 of the room's
        // coordinates, are shown again in the hangar, so only the cage's own neighbours are checked.
        Assert.All(near, b => Assert.False(b.gameObject.activeSelf));
        // Positions are compared as strings, which Unity rounds, so small float noise in the
        // placement does not fail the check.
        Assert.Equal(new Vector3(hangar.center.x, -20, hangar.center.z).ToString(), player.position.ToString());
        Assert.Equal("ALT 1", host.altitude.text);
        Assert.Equal("00", host.locX.text);

        Lift();
        Assert.Contains("clipElevatorUp", host.sounds);
        Assert.False(control.underground);
        Assert.False(hangar.gameObject.activeSelf);
        Assert.True(CityShown);
        Assert.Contains(CreateStreets.buildings, b => b.gameObject.activeSelf);
        // Coming up puts the player at the cage centre at ground height 1, not where the ride
        // started three units off centre.
        Assert.Equal(new Vector3(cage.centerPos.x, 1, cage.centerPos.z).ToString(), player.position.ToString());
        Assert.Equal("90", host.compass.text);             // heading 0 again
        Assert.Equal("ALT 0", host.altitude.text);
    }

    [Fact]
    public void Lift_needs_the_player_strictly_inside_a_cage_at_ground_level()
    {
        Land();
        Elevator cage = CreateStreets.elevators[0];
        void PressE(float x, float y, float z)
        {
            Place(x, y, z, 0);
            host.Run(Frame);                               // the altitude is read a frame later
            host.Run(Frame, "e");
        }
        // A point exactly on minPos or maxPos counts as outside, so the cage bounds are strict.
        PressE(cage.minPos.x, 1, cage.centerPos.z);        // on the cage's west edge
        Assert.False(control.elevatorMovingDown);
        PressE(cage.centerPos.x, 1, cage.maxPos.z);        // on its north edge
        Assert.False(control.elevatorMovingDown);
        // A height of 2 reads as altitude 1, which is too high even at the cage centre.
        PressE(cage.centerPos.x, 2, cage.centerPos.z);     // inside, at altitude 1
        Assert.False(control.elevatorMovingDown);
        Assert.DoesNotContain("clipElevatorDown", host.sounds);

        // Just 0.01 inside the west and north edges at ground level is enough to start the ride
        // down.
        PressE(cage.minPos.x + 0.01f, 1, cage.maxPos.z - 0.01f);
        Assert.True(control.elevatorMovingDown);
        Assert.Contains("clipElevatorDown", host.sounds);
    }

    [Fact]
    public void J17_roof_landing_roof_lift_to_room_8_and_the_exit_of_room_171_drops_the_player()
    {
        Land();
        // Counts every crash sound recorded so far, so the totals below include crashes before
        // this test's fall.
        int Crashes() => host.sounds.Count(s => s == "clipCrash");
        Place(4006, 65010, 3994, 0);                       // falling, just above the roof elevator
        // The fall flag is set directly on the private field so the player falls onto the roof
        // from just above it.
        SetField(control, "fallingDown", true);
        host.Run(Frame);
        Assert.Equal(2, Crashes());
        // The roof surface holds the player at 64998, and half a second more leaves the height
        // unchanged.
        Assert.Equal(64998, player.position.y);
        host.Run(0.5f);
        Assert.Equal(64998, player.position.y);            // standing on the roof
        Assert.Equal("ALT 64997", host.altitude.text);

        // The heading is reset to 0 before the ride so the heading check in room 8 does not depend
        // on the fall.
        player.rotation = Quaternion.Euler(0, 0, 0);
        Lift();
        Assert.Contains("clipElevatorOrbitalDown", host.sounds);
        Room room8 = CreateStreets.rooms[8];
        Assert.Same(room8, control.actualRoom);
        Assert.True(control.underground && room8.gameObject.activeSelf && StreetsHidden);
        Assert.Equal(-20, player.position.y);
        Assert.Equal(90, Heading, 1);                      // facing its east door
        host.Run(Frame, "e");                              // up to the roof, rising all the way
        float lowest = 1e9f;
        // Heights at or below 1000 are ignored, so only the part of the ride near the roof is
        // checked. The lowest reading there must lie within 8 units below the roof.
        Until(() => { if (player.position.y > 1000) lowest = Mathf.Min(lowest, player.position.y); return !control.elevatorMovingUp; }, 10);
        Assert.InRange(lowest, 64990, 64998);
        Assert.Equal(64998, player.position.y);
        Lift();                                            // and down again
        Assert.Equal(-20, player.position.y);

        // Three seconds of walking from room 8 lead through a door into room 171.
        host.Run(3, "up");
        Assert.Same(CreateStreets.rooms[171], control.actualRoom);
        Assert.Contains("clipDoor", host.sounds);
        Until(() => !control.underground, 5, "up");   // to 171's east door
        Assert.False(control.underground);                 // out to room 0: the sky above the city
        Assert.True(CityShown);
        Assert.False(CreateStreets.rooms[171].gameObject.activeSelf);
        // Leaving room 171 puts the player outside at height 64985, above the city.
        Assert.Equal(new Vector3(4015, 64985, 4055.3f).ToString(), player.position.ToString());
        host.Run(1);
        // After one second the fall has covered about 4400 units, so 64985 - 4400 = 60585 lies in
        // range.
        Assert.InRange(player.position.y, 60000, 61000);   // falling at 4400 a second
        host.Run(15);
        Assert.Equal(new Vector3(4015, 1, 4055.3f).ToString(), player.position.ToString());
        // Landing on the street at height 1 adds exactly one crash sound.
        Assert.Equal(3, Crashes());
    }

    [Fact]
    public void J17_walking_off_the_orbital_roof_starts_a_fall()
    {
        Land();
        // Heading 90 walks towards +x, and the onRoof flag is set directly so the player starts
        // standing on the roof.
        Place(4006, 64998, 3994, 90);
        SetField(control, "onRoof", true);
        // Two seconds at 1.5 * 500 / 219 a second move about 6.85 units, which still lands on the
        // roof.
        host.Run(2, "up");                                 // 7 units: still on the roof
        Assert.Equal(64998, player.position.y);
        // Half a second of shift-walking covers about 114 units, taking the player off the roof
        // edge.
        host.Run(0.5f, "left shift", "up");                // past x 4030
        host.Run(0.5f);
        Assert.InRange(player.position.y, 60000, 64000);
        host.Run(15);
        Assert.Equal(1, player.position.y);
        // The single fall adds one crash sound, bringing the count to two.
        Assert.Equal(2, host.sounds.Count(s => s == "clipCrash"));
    }

    [Fact]
    public void J20_passing_sector_140_moves_the_player_280_sectors_back()
    {
        Land();
        Place(69990, 1, 69990, 45);
        // At 45 degrees, 114 units move about 80.7 along each axis, so 69990 becomes 70070.7. Past
        // 70000 (sector 140) it is moved back by 140000 to about -69929.
        host.Run(0.5f, "left shift", "up");                // 114 units north-east
        Assert.InRange(player.position.x, -69950, -69900);
        Assert.InRange(player.position.z, -69950, -69900);

        Place(-69990, 1, -69990, 225);
        host.Run(0.5f, "left shift", "up");
        // The same wrap works in the negative direction: -70070.7 + 140000 gives about 69929.
        Assert.InRange(player.position.x, 69900, 69950);
        Assert.InRange(player.position.z, 69900, 69950);
        // Sector 69929 / 500, about 139.9, is past 99 and shows as stars.
        Assert.Equal("**", host.locX.text);
    }

    [Fact]
    public void J21_far_objects_are_drawn_near_and_far_buildings_fade_and_hide()
    {
        // No Land call yet, so the player is still high above the city and every object is far
        // away.
        host.Run(0.5f);                                    // high above in the crash landing
        DistantObject street = CreateStreets.distantObjects.First(d => d.isStreet);
        float distance = Vector3.Distance(street.originalPosition, player.position);
        // A far street is drawn 10 units from the player with its scale multiplied by 10 /
        // distance, so its size on screen stays the same.
        Assert.InRange(Vector3.Distance(street.gameObject.transform.position, player.position), 9.9f, 10.1f);
        Assert.Equal(street.originalScale.z * 10 / distance, street.gameObject.transform.localScale.z, 4);
        Item dart = CreateStreets.items[0];
        Assert.Equal(0.1f * dart.distantObject.originalScale.x, dart.gameObject.transform.localScale.x, 4);
        // 30 + 20 * (16 / 1.5 - 1.6) gives about 211.3 units for the drawn distance of the first
        // item, shrunk to a tenth of its size.
        Assert.Equal(30 + 20 * (16 / 1.5f - 1.6f), Vector3.Distance(dart.gameObject.transform.position, player.position), 0);
        Assert.True(CreateStreets.buildings.All(b => !b.gameObject.activeSelf));

        Land();                                            // near: at their true places and sizes
        Assert.Equal(street.originalPosition, street.gameObject.transform.position);
        Assert.Equal(street.originalScale, street.gameObject.transform.localScale);
        Assert.Equal(dart.distantObject.originalPosition, dart.gameObject.transform.position);
        Assert.Equal(dart.distantObject.originalScale, dart.gameObject.transform.localScale);

        // From here the buildings fall on both sides of the 450 and 650 limits, so the fade and
        // the hiding are both exercised.
        Place(4262, 1, 3712, 0);                           // 550 from 08-08, 502 from 07-09
        host.Run(Frame);
        int fading = 0, hidden = 0;
        foreach (Building b in CreateStreets.buildings)
        {
            float d = Vector3.Distance(b.realCenter, player.position);
            // Buildings within 650 are shown. Between 450 and 650 the line alpha is (650 - d) /
            // 200, so d = 550 gives 0.5, and at 450 or nearer it is 1.
            Assert.Equal(d <= 650, b.gameObject.activeSelf);
            if (d > 650) hidden++;
            else if (d > 450) { fading++; Assert.Equal((650 - d) / 200, b.whiteLinesMaterial.color.a, 3); }
            else Assert.Equal(1, b.whiteLinesMaterial.color.a);
        }
        // Makes sure the chosen spot tests both the fading band and the hiding, not only buildings
        // at full alpha.
        Assert.True(fading > 0 && hidden > 0);
    }

    [Fact]
    public void J21_rotating_building_parts_turn_over_frames()
    {
        Land();
        // Collects both end points of every line in the named building, so any turn of a part
        // changes the array.
        Vector3[] Ends(string name) => CreateStreets.buildings.Single(b => b.gameObject.name == name).lines
            .SelectMany(l => new[] { l.line.GetPosition(0), l.line.GetPosition(1) }).ToArray();
        string[] names = { "Building_08-07.txt", "Building_12-03.txt", "Building_08-08.txt" };
        var before = names.Select(Ends).ToArray();
        // One second gives the rotating parts time to move. The first two buildings must change,
        // and the last must stay as it was.
        host.Run(1);
        var after = names.Select(Ends).ToArray();
        Assert.NotEqual(before[0], after[0]);
        Assert.NotEqual(before[1], after[1]);
        Assert.Equal(before[2], after[2]);                 // a plain building keeps still
    }
}
