/*
 * Checks the start of a game: the world counts built from the data files, and the player's first
 * position high above the ground. It then checks the crash landing that ends at the landing spot
 * with the status report.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void J1_world_is_built_from_data_and_player_starts_high_above_looking_down()
    {
        host.Run(0.1f);
        // These counts come from the data read from the repository root that Play finds.
        Assert.Equal(32, CreateStreets.streets.Count);
        Assert.Equal(63, CreateStreets.items.Count);
        Assert.Equal(175, CreateStreets.rooms.Count);
        Assert.Equal(8, CreateStreets.elevators.Count);
        Assert.Equal(252, CreateStreets.buildings.Count);
        Assert.Equal(6, CreateStreets.buildings.Count(b => b.owner == "PALYAR"));
        Assert.True(player.position.y > 390000);
        // At the start the elevation reads 270 and the altitude shows asterisks.
        Assert.Equal("270", host.elevation.text);
        Assert.Equal("ALT ****", host.altitude.text);
    }

    [Fact]
    public void J2_crash_landing_descends_lands_and_gives_the_status_report()
    {
        // After 4 s the player is still descending, between 150000 and 250000 high. Land then adds
        // 8.5 s.
        host.Run(4);
        Assert.InRange(player.position.y, 150000, 250000);
        Land();
        Assert.Contains("clipCrash", host.sounds);
        // The landing spot is (4015, 1, 4030), facing a yaw of 180.
        Assert.Equal(new Vector3(4015, 1, 4030).ToString(), player.position.ToString());
        Assert.Equal(180, Mathf.Round(player.eulerAngles.y));
        Assert.Equal("ALT 0", host.altitude.text);
        Assert.Equal("08", host.locX.text);
        Assert.True(Shows("CRASH LANDED ON TARG", 15));
        Assert.True(Shows("PRESTINIUM DESTROYED"));
    }
}
