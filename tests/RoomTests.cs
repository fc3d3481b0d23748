/*
 * Drives the game through the Host that Play builds, frame by frame with held keys, and checks the
 * underground rooms: taking and dropping items, which doors let the player through, transporters,
 * dark rooms, briefings and the sale of goods for credits. Most tests land, ride the first
 * elevator down into room 1 with Down, then either walk on through doors with WalkInto or jump
 * straight to a far room with Put. Items, rooms, buildings and elevators are read from
 * CreateStreets' static lists, so each test sees what its own Host just built. Altered starts a
 * second game on edited copies of the data files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J8 (pick up, drop), J11 (rooms), J12 (room services) and the rules they rest on.</summary>
public class RoomTests : Play
{
    /// <summary>
    /// The shared static list of taken items, in the order they were taken; D removes from its end,
    /// as the J8 test shows.
    /// </summary>
    static List<Item> Carried => CreateStreets.pickedUpItems;
    /// <summary>
    /// First throws when no item has that name, so a misspelt name fails the test outright instead
    /// of yielding null.
    /// </summary>
    static Item Thing(string name) => CreateStreets.items.First(i => i.name == name);
    /// <summary>
    /// The room the player's controller holds as current; Put overwrites it directly, without
    /// walking through a door.
    /// </summary>
    Room Here => control.actualRoom;
    /// <summary>
    /// Rounded to whole degrees so the tests can compare the heading with 0, 90 or 270.
    /// </summary>
    float Heading => Mathf.Round(player.eulerAngles.y);

    /// <summary>Lands and skips the status report, which blocks T and restarts when walking.</summary>
    void Landed()
    {
        Land();
        // Waits up to 10 s for messageCounter to move off zero, meaning the report has begun, and
        // only then forces it back to zero.
        Until(() => gamePlay.messageCounter != 0, 10);
        gamePlay.messageCounter = 0;
    }

    /// <summary>Rides the elevator of 09-06 down into room 1; the player then faces its west door.</summary>
    void Down()
    {
        Elevator cage = CreateStreets.elevators[0];
        // The player stands on the cage centre at street height 1 before E is pressed.
        player.position = new Vector3(cage.centerPos.x, 1, cage.centerPos.z);
        Press("e");
        // The ride takes many frames; the assert that follows fixes the arrival room as 1, so
        // every later walk starts from a known room.
        Until(() => control.underground, 10);
        Assert.Equal(1, Here.roomIndex);
    }

    /// <summary>Moves the player to the centre of a far room, facing east (90) or west (270).</summary>
    void Put(int index, float heading)
    {
        // The old room is switched off before the new one is switched on, because the tests read
        // activeSelf to see which room is shown; without this, two rooms would be active.
        Here.gameObject.SetActive(false);
        Room room = CreateStreets.rooms[index];
        room.gameObject.SetActive(true);
        control.actualRoom = room;
        // Room.center supplies x and z; the height of -20 is the underground level these tests
        // place the player at.
        player.position = new Vector3(room.center.x, -20, room.center.z);
        player.rotation = Quaternion.Euler(0, heading, 0);
    }

    /// <summary>Walks ahead until the player is in that room; false if not within the seconds.</summary>
    bool WalkInto(int index, float seconds = 12)
    {
        // Holds "up" in 1/60 s frames, so the default of 12 seconds allows at most 720 frames; the
        // result is whether the room index changed in time.
        return Until(() => Here.roomIndex == index, seconds, "up");
    }

    [Fact]
    public void J8_T_takes_items_in_reach_one_right_after_another_and_D_drops_the_last_first()
    {
        Landed();
        Press("t");                                       // the items at 08-08 are 33 away
        Assert.Empty(Carried);
        // Moved to within reach of the 08-08 items before pressing T again.
        player.position = new Vector3(4001, 1, 4001);
        // Each Press ends with a frame with no keys held, so the next T again starts from the key
        // being up.
        for (int i = 0; i < 4; i++) Press("t");           // right away (mend 5: once refused for ~3.5 s)
        Assert.Equal(new[] { "Kitchen Sink", "Metal Detector", "Antenna", "Power Amp" }, Carried.Select(i => i.name));
        Assert.All(Carried, i => Assert.False(i.gameObject.activeSelf));
        // One bell for each of the four items taken.
        Assert.Equal(4, host.sounds.Count(s => s == "clipBell"));
        Assert.True(Shows("POWER AMP", 3));
        // Any one of the three detector lights is accepted, since the test does not fix which one
        // shows.
        Assert.True(host.metalRed.enabled || host.metalBlue.enabled || host.metalGreen.enabled);
        Assert.True(control.hasAntenna);
        Assert.True(Field<bool>(control, "hasPowerAmp"));
        Assert.True(Field<bool>(control, "hasKitchenSink"));

        player.position = new Vector3(4010, 1, 4003);
        Press("d");
        Item amp = Thing("Power Amp");
        Assert.True(amp.gameObject.activeSelf);
        // The dropped item lands at the player's x and z with y 0; the two vectors are compared by
        // their text form.
        Assert.Equal(new Vector3(4010, 0, 4003).ToString(), amp.gameObject.transform.position.ToString());
        Assert.False(Field<bool>(control, "hasPowerAmp"));
        player.position = new Vector3(4012, 1, 4003);
        // After the Power Amp the list is Kitchen Sink, Metal Detector, Antenna, so these two
        // presses drop the Antenna, then the Metal Detector, which the next asserts confirm.
        Press("d");
        Press("d");
        Assert.False(control.hasAntenna);
        Assert.False(host.metalRed.enabled || host.metalBlue.enabled || host.metalGreen.enabled);
        Assert.Equal("Kitchen Sink", Carried.Single().name);
        player.position = new Vector3(4010.5f, 1, 4003);
        // At x 4010.5 the Power Amp, lying at 4010, is 0.5 away, while the two items dropped at
        // 4012 are 1.5 away.
        Press("t");                                       // the nearest, not the first listed
        Assert.Equal("Power Amp", Carried.Last().name);
    }

    [Fact]
    public void J11_an_empty_handed_player_walks_through_a_plain_door_and_is_stopped_by_a_locked_one()
    {
        Landed();
        Down();
        // After Down the player faces west, toward the door to room 40.
        Assert.Equal(270, Heading);
        Assert.True(WalkInto(40, 5));                     // a NORMAL door (mend 1: once LOCKED)
        Assert.Empty(Carried);
        Assert.Contains("clipDoor", host.sounds);
        Assert.True(CreateStreets.rooms[40].gameObject.activeSelf);
        Assert.False(CreateStreets.rooms[1].gameObject.activeSelf);
        Door arrival = CreateStreets.rooms[40].doors.First(d => d.destinationRoom == 1);
        // Arriving puts the player at the centre of room 40's door back to room 1.
        Assert.Equal(arrival.centerPos.ToString(), player.position.ToString());
        Assert.Equal(270, Heading);                       // facing into room 40

        // Another 4.5 s of walking carries the player across room 40 to its far door.
        host.Run(4.5f, "up");                             // on into the A-frame door
        Assert.True(Shows("LOCKED", 3));
        // Three more seconds of walking leave the player in room 40, held at its minX edge, and
        // the crash sound is counted once, not once per frame.
        host.Run(3, "up");
        Assert.Equal(40, Here.roomIndex);
        Assert.Equal(Here.minX, player.position.x);
        Assert.Equal(1, host.sounds.Count(s => s == "clipWallCrash"));
    }

    [Fact]
    public void J12_the_bank_tells_the_credits_and_a_room_pays_for_the_goods_it_wants()
    {
        Landed();
        Down();
        player.rotation = Quaternion.Euler(0, 90, 0);     // towards the east door, to room 9
        Assert.True(WalkInto(9));
        Assert.True(Shows("BANK", 3));
        // 9000 is the starting balance; the later tests take it as the base as well.
        Assert.True(Shows("YOU HAVE 9000 CREDITS", 6));

        Assert.True(WalkInto(12, 20));                    // LABORATORY: Essential Supplies
        // Walks 1.5 s further in so that the supplies are in reach when T is pressed.
        host.Run(1.5f, "up");
        Press("t");
        Assert.Equal("Essential Supplies", Carried.Single().name);
        Assert.True(WalkInto(14, 20));                    // CONFERENCE ROOM wants them
        // Standing still four seconds lets the room's messages begin before the text checks.
        host.Run(4);
        Assert.True(Shows("PLEASE LEAVE", 3));
        Assert.True(Shows("Essential Supplies", 4));
        Assert.True(Shows("HERE FOR 50000 REWARD", 4));
        Press("d");
        Assert.True(Shows("50000 CREDITS PAID", 3));
        // 9000 at the start plus the 50000 reward gives 59000.
        Assert.True(Shows("YOU HAVE 59000 CREDITS", 4));
        Assert.Equal(59000, gamePlay.creditValue);
        Assert.True(Thing("Essential Supplies").sold);
        Press("t");                                       // sold goods stay where they are
        Assert.Empty(Carried);
    }

    [Fact]
    public void Key_doors_open_with_their_own_key_only()
    {
        Landed();
        Down();
        Press("t");                                       // the Triangle Key of room 1
        Assert.Equal("Triangle Key", Carried.Single().name);
        Assert.True(WalkInto(40, 5));
        host.Run(4.5f, "up");
        Assert.True(Shows("LOCKED", 3));                  // it does not fit the A-frame door
        Assert.Equal(40, Here.roomIndex);
        // Two seconds backwards brings the player away from the locked door into the middle of the
        // room.
        host.Run(2, "down");                              // back to the A Key in the middle
        for (int room = 41; room <= 46; room++)           // A, pentagon, tri-top, V, hexagon, trunc-tri-top
        {
            Press("t");
            Assert.True(WalkInto(room), "into room " + room);
            // The further 1.2 s of walking brings the player to where the next T is pressed.
            host.Run(1.2f, "up");
        }
        // The Triangle Key plus one key taken before each of the six rooms gives 7.
        Assert.Equal(7, Carried.Count);
        // Put jumps straight to room 24 rather than walking there.
        Put(24, 90);                                      // the triangle door of the MECHANOID BRIEFING ROOM
        Assert.True(WalkInto(25));
        Assert.True(Shows("MECHANOID LABORATORY", 3));
    }

    [Fact]
    public void Heavy_items_and_the_web_need_the_kitchen_sink_sink_and_web_open_any_door_ten_items_at_most()
    {
        Landed();
        Down();
        // Five presses but only four items: the fifth T is refused with the message checked below.
        for (int i = 0; i < 5; i++) Press("t");
        Assert.Equal(new[] { "Triangle Key", "Sights", "Photon Emitter", "Novadrive" }, Carried.Select(i => i.name));
        Assert.True(Shows("TOO HEAVY", 3));               // the Large Box; the web is not even offered
        Assert.True(Thing("Web").gameObject.activeSelf);
        Assert.True(Thing("Large Box").gameObject.activeSelf);

        Press("e");                                       // up for the kitchen sink
        Until(() => !control.underground, 10);
        // Back on the street, at the spot where the four items of 08-08 are in reach.
        player.position = new Vector3(4001, 1, 4001);
        for (int i = 0; i < 4; i++) Press("t");
        Down();
        Press("t");
        Press("t");
        // Skip(8) passes the four items from room 1 and the four from the street; the Web and the
        // Large Box are the ninth and tenth.
        Assert.Equal(new[] { "Web", "Large Box" }, Carried.Skip(8).Select(i => i.name));
        Assert.Equal(10, Carried.Count);

        Assert.True(WalkInto(40, 5));
        Assert.True(WalkInto(41));                        // the A-frame door, without the A Key
        host.Run(2, "up");
        Press("t");                                       // the Pentagon Key would be the eleventh
        Assert.Equal(10, Carried.Count);
        Assert.True(Thing("Pentagon Key").gameObject.activeSelf);
    }

    [Fact]
    public void Two_way_transporter_of_room_23_flashes_and_sends_on_to_the_far_end_with_the_briefings()
    {
        Landed();
        Down();
        // Starts at room 21 facing east, so that the next walk enters room 22.
        Put(21, 90);
        Assert.True(WalkInto(22));
        Assert.True(Shows("PALYAR BRIEFING ROOM", 3));
        Assert.True(Shows("WE WILL REWARD", 5));
        Assert.True(Shows("A CAPTURED MECHANOID", 30));
        Assert.True(Shows("BRIEFING ENDS", 40));

        Assert.True(WalkInto(23));
        Room transporter = CreateStreets.rooms[23];
        Assert.Contains("clipTeleport", host.sounds);
        // 0.3 s after arrival the room is lit white at an intensity above 10.
        host.Run(0.3f);
        Assert.Equal(Color.white, transporter.lightComp.color);
        Assert.True(transporter.lightComp.intensity > 10);
        // After 1.8 s in all, the light is back to the room's background colour at intensity 1.5.
        host.Run(1.5f);
        Assert.Equal(transporter.backgroundColor, transporter.lightComp.color);
        Assert.Equal(1.5f, transporter.lightComp.intensity);

        // 3.5 s of turning left takes the heading from 90 round to 270.
        host.Run(3.5f, "left");                           // turn round to the same door
        Assert.Equal(270, Heading);
        Assert.True(WalkInto(24, 3));                     // not back to 22: on to the other end
        // The teleport sound count staying at 1 shows that the trip from 23 on to 24 made no
        // second sound.
        Assert.Equal(1, host.sounds.Count(s => s == "clipTeleport"));
        Door arrival = CreateStreets.rooms[24].doors.First(d => d.destinationRoom == 23);
        Assert.Equal(arrival.centerPos.ToString(), player.position.ToString());
        Assert.Equal(90, Heading);                        // turned to face into room 24
        Assert.True(Shows("MECHANOID BRIEFING ROOM", 3));
        Assert.True(Shows("WE WILL PAY", 5));
        Assert.True(Shows("PALLYAR INSTALLATIONS", 30));
        Assert.True(Shows("BRIEFING ENDS", 10));
    }

    [Fact]
    public void Dark_rooms_are_black_without_the_photon_emitter_or_sights_and_the_one_way_transporter_leads_on_and_back()
    {
        Landed();
        Down();
        for (int i = 0; i < 3; i++) Press("t");           // Triangle Key, Sights, Photon Emitter
        // Carrying the Sights shows the sights image.
        Assert.True(host.sightsImage.enabled);
        Put(29, 90);
        Assert.True(WalkInto(30));                        // through the photon emitter door
        // With the photon emitter carried, room 30 is not blacked out.
        Assert.False(host.blackScreen.enabled);
        Press("d");
        Assert.True(host.blackScreen.enabled);            // the emitter put down
        Press("t");
        // Taking the emitter back lights the room again at once.
        Assert.False(host.blackScreen.enabled);
        Assert.True(WalkInto(31));                        // through a plain door: the sights light it
        Assert.False(host.blackScreen.enabled);
        Press("d");
        Assert.False(host.blackScreen.enabled);
        Press("d");
        Assert.True(host.blackScreen.enabled);            // the sights put down
        Assert.False(host.sightsImage.enabled);

        Assert.True(WalkInto(32));
        Assert.False(host.blackScreen.enabled);
        Assert.Contains("clipTeleport", host.sounds);
        Door arrival = CreateStreets.rooms[32].doors[0];  // its west door, back to 31
        Assert.Equal(arrival.centerPos.ToString(), player.position.ToString());
        Assert.Equal(90, Heading);
        // Waits 1.5 s for the flash to end before walking on.
        host.Run(1.5f);                                   // the flash ends
        Assert.True(WalkInto(33, 5));                     // on east, without a flash
        Assert.Equal(1, host.sounds.Count(s => s == "clipTeleport"));
        // Each 3.5 s turn left reverses the heading before the walk back west.
        host.Run(3.5f, "left");
        Assert.True(WalkInto(32, 5));
        host.Run(3.5f, "left");
        Assert.True(WalkInto(31, 5));                     // out of 33 by way of 32
    }

    [Fact]
    public void The_mechanoid_demands_to_be_put_down_and_the_interview_room_pays_for_him()
    {
        Landed();
        Down();
        Put(33, 90);
        Press("t");
        Assert.True(Shows("MECHANOID", 2));
        Assert.True(Shows("THE MECHANOID DEMANDS", 5));   // three seconds after taking him
        Assert.True(Shows("THAT YOU PUT HIM DOWN", 4));
        Put(20, 90);
        Assert.True(WalkInto(21));                        // INTERVIEW ROOM
        // Standing four seconds lets the room's offer start before it is waited for.
        host.Run(4);
        Assert.True(Shows("HERE FOR 250000 REWARD", 10));
        Press("d");
        // 9000 plus the 250000 reward gives 259000.
        Assert.True(Shows("YOU HAVE 259000 CREDITS", 8));
    }

    [Fact]
    public void Once_the_mechanoid_is_sold_the_mechanoid_rooms_stop_buying()
    {
        Landed();
        Down();
        Put(20, 90);
        Press("t");                                       // Neutron Fuel, wanted in MECHANOID FUEL STORES
        Put(33, 90);
        Press("t");
        Put(20, 90);
        Assert.True(WalkInto(21));
        host.Run(4);
        Assert.True(Shows("HERE FOR 250000 REWARD", 10));
        Press("d");                                       // the mechanoid sold
        Assert.Equal(259000, gamePlay.creditValue);
        Put(28, 90);
        Assert.True(WalkInto(29));
        // False here means the text did not appear within the whole 10 s.
        Assert.False(Shows("PLEASE LEAVE", 10));
        Press("d");
        // The balance still holds only the mechanoid's reward, and the fuel is not marked sold.
        Assert.Equal(259000, gamePlay.creditValue);
        Assert.False(Thing("Neutron Fuel").sold);
    }

    [Fact]
    public void Goods_are_paid_for_only_in_the_room_that_wants_them()
    {
        Landed();
        Down();
        for (int i = 0; i < 3; i++) Press("t");           // with the Photon Emitter for room 30
        Put(20, 90);
        Press("t");
        Put(28, 90);
        Assert.True(WalkInto(29));                        // MECHANOID FUEL STORES wants the fuel
        // The offer made in room 29 is not acted on; the fuel is dropped in room 30 instead.
        Assert.True(Shows("HERE FOR 250000 REWARD", 15));
        host.Run(4);
        Assert.True(WalkInto(30));                        // a dark room without a name
        Press("d");
        // The balance stays at the starting 9000 because room 30 is not the room that wants the
        // fuel.
        Assert.Equal(9000, gamePlay.creditValue);
        Assert.False(Thing("Neutron Fuel").sold);
    }

    /// <summary>A second game started in a temporary copy of data/ and Resources/ with files replaced.</summary>
    static Host Altered(params (string file, string text)[] files)
    {
        string root = Directory.GetCurrentDirectory();
        // A fresh GUID in the folder name keeps each call's copy apart from any other.
        string dir = Path.Combine(Path.GetTempPath(), "rooms-" + Guid.NewGuid().ToString("N"));
        foreach (string sub in new[] { "data", "Resources" })
        {
            Directory.CreateDirectory(Path.Combine(dir, sub));
            foreach (string file in Directory.GetFiles(Path.Combine(root, sub)))
                File.Copy(file, Path.Combine(dir, sub, Path.GetFileName(file)));
        }
        // Only files under data are replaced; Resources is copied unchanged.
        foreach (var (file, text) in files) File.WriteAllText(Path.Combine(dir, "data", file), text);
        try
        {
            // The game is built and run for 0.1 s while the copy is the working directory, so only
            // reads made in that time see the edited files.
            Directory.SetCurrentDirectory(dir);
            Host game = new Host(TextWriter.Null, false);
            game.Run(0.1f);
            return game;
        }
        finally
        {
            // Restores the repository root and deletes the copy even when building the game
            // throws.
            Directory.SetCurrentDirectory(root);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void Building_files_are_read_by_fixed_columns_with_optional_parts_and_bad_edges_dropped()
    {
        // Four vertices and no junction points; the line sections that follow it list pairs of
        // vertex indices.
        const string box = "Vertex count: 4\n2000,4000,5000\n6000,4000,5000\n0,0,0\n8000,0,0\nJunction points:  0\n";
        Host game = Altered(("Building_00-00.txt", "NO BUILDING\n"),
                ("Building_00-01.txt", "Owner: PALYAR\nRotation speed: 3\nRotation X: 4000\nRotation Y: 4000\nRotation axis: Z\n" +
                    "Rotating points:   2\n" + box + "White lines:      3\nBlack lines:      0\n0,1\n2,9\n2,3\n"),
                ("Building_00-02.txt", "Rotation speed: 0\nRotation axis: Z\nRotating points:   0\n" + box +
                    "White lines:      4\nBlack lines:      2\n0,1\n2,3\n"));
        Building Cell(string name) => CreateStreets.buildings.SingleOrDefault(b => b.gameObject.name == "Building_" + name + ".txt");
        // Every building file except the "NO BUILDING" one still gives a Building.
        Assert.Equal(251, CreateStreets.buildings.Count);       // every other file still read
        // The "NO BUILDING" file yields no Building, so Cell finds none for it.
        Assert.Null(Cell("00-00"));
        Building turning = Cell("00-01"), plain = Cell("00-02");
        Assert.Equal("PALYAR", turning.owner);
        Assert.Equal("", plain.owner);
        // Three white lines are listed, but the pair 2,9 names a vertex beyond the four given.
        Assert.Equal(2, turning.lines.Count);                   // the edge to vertex 9 dropped
        // Four white and two black lines are declared, yet only two pairs follow.
        Assert.Equal(2, plain.lines.Count);                     // the file ended early
        Vector3 bar = turning.lines[0].line.GetPosition(0), floor = turning.lines[1].line.GetPosition(0);
        game.Run(1);
        Assert.NotEqual(bar, turning.lines[0].line.GetPosition(0));   // the rotating points turn
        Assert.Equal(floor, turning.lines[1].line.GetPosition(0));
    }

    [Fact]
    public void Doors_on_the_north_and_south_walls_lead_through_and_the_player_arrives_facing_in()
    {
        // These Replace strings must match Rooms.txt exactly; if they do not, nothing changes and
        // the wall assertions below fail.
        string rooms = File.ReadAllText("data/Rooms.txt")
            .Replace("  Door X    9 Y     4 room:  09", "  Door X    4 Y     0 room:  09")    // room 1: wall 1
            .Replace("  Door X    0 Y     2 room:  01", "  Door X    2 Y     5 room:  01");   // room 9: wall 3
        Host game = Altered(("Rooms.txt", rooms));
        KeyboardControl walker = game.player.GetComponent<KeyboardControl>();
        Transform me = game.player.transform;
        game.Run(8.5f);
        Elevator cage = CreateStreets.elevators[0];
        me.position = new Vector3(cage.centerPos.x, 1, cage.centerPos.z);
        game.Run(1 / 60f, "e");
        // At most 100 frames of 0.1 s, so the ride is given up to 10 s.
        for (int i = 0; i < 100 && !walker.underground; i++) game.Run(0.1f);
        Room first = walker.actualRoom, bank = CreateStreets.rooms[9];
        Assert.Equal(new[] { 1, 0 }, first.doors.Select(d => d.wall));
        Assert.Equal(3, bank.doors[0].wall);
        // A heading of 0 faces +z, toward the moved door; the final check on z relies on this.
        me.rotation = Quaternion.Euler(0, 0, 0);
        // At most 600 frames of 1/60 s, so 10 s, to leave room 1.
        for (int i = 0; i < 600 && walker.actualRoom == first; i++) game.Run(1 / 60f, "up");
        Assert.Same(bank, walker.actualRoom);
        Assert.Equal(bank.doors[0].centerPos.ToString(), me.position.ToString());
        Assert.Equal(0, Mathf.Round(me.eulerAngles.y));
        game.Run(1, "up");
        Assert.Same(bank, walker.actualRoom);
        // A further second of walking carries the player past the door's z into the bank.
        Assert.True(me.position.z > bank.doors[0].centerPos.z);  // walking on into the room
    }
}
