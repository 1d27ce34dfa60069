using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of ../shared/JOBS.md, played through example/'s scene and commands.</summary>
public class JobTests
{
    private static PlayerMovement Player => Example.Rider.GetComponent<PlayerMovement>();
    private static CrashDetection Head => Example.Head.GetComponent<CrashDetection>();
    /// <summary>
    /// Quaternion.Euler wraps angles into [0, 360), so the starting tilt of -20° reads as 340.
    /// </summary>
    private static float RiderZ => Example.Rider.transform.rotation.eulerAngles.z;

    /// <summary>Opens the scene afresh and runs the commands; returns the last line shown.</summary>
    private static string Play(params string[] commands)
    {
        Example.Open();
        // ToList makes every command run before Last picks the final line; Last throws if no
        // command is given.
        return commands.Select(Example.Run).ToList().Last();
    }

    [Theory]
    [InlineData("jump")]
    [InlineData("click start")]
    public void StartsARun(string command)
    {
        Assert.Contains("start button hidden | control buttons shown", Play(command));
        Assert.Equal("Play", Player.GameState);
        Assert.Equal(1.3f, Example.Rider.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void JumpDuringPlayChangesNothing()
    {
        Play("jump", "jump 3");
        Assert.Equal("Play", Player.GameState);
    }

    [Theory]
    [InlineData(1, "jump", "left 10")]
    [InlineData(-1, "jump", "right 10")]
    [InlineData(1, "jump", "press left", "wait 10")]
    [InlineData(-1, "jump", "press right", "wait 10")]
    [InlineData(1, "jump", "press left", "right 10")]
    [InlineData(0, "left 10")]
    public void RotatesTheRiderDuringPlay(int direction, params string[] commands)
    {
        Play(commands);
        // Turning counter-clockwise raises the angle from 340, so left gives 1 and right gives -1.
        // Rounding to three places lets an unturned rider give exactly 0, as in the last case,
        // which never starts a run.
        Assert.Equal(direction, System.Math.Sign(System.Math.Round(RiderZ - 340f, 3)));
    }

    [Theory]
    [InlineData("left 100")]
    [InlineData("right 70")]
    public void CountsASpinOnce(string command)
    {
        // The names follow the serialized field order of PlayerMovement and then CrashDetection,
        // so EndsWith means only these are playing.
        Assert.EndsWith("playing: mSpinEffect, mSpinSound", Play("jump", command));
        Assert.Equal(1, Player.SpinsCount);
    }

    [Fact]
    public void SpinFromOutsideTheStartRangeDoesNotCount()
    {
        // The second hold starts at about 116° and passes through the left spin's window.
        Play("jump", "left 60", "left 20");
        Assert.Equal(0, Player.SpinsCount);
    }

    [Fact]
    public void HeadOnTheGroundCountsDamage()
    {
        Assert.EndsWith("playing: mSnowEffect, mCrashSound", Play("head on"));
        Assert.Equal(1, Head.CrashesCount);
        Assert.True(RiderZ < 340f);
        // AudioSource never stops, so mCrashSound still shows once the head leaves the ground.
        Assert.EndsWith("playing: mBloodEffect, mCrashSound", Example.Run("head off"));
    }

    [Fact]
    public void HeadCountsNothingAfterTheEnd()
    {
        Assert.EndsWith("playing: mFinalEffect, mFinalSound", Play("jump", "finish on", "head on", "head off"));
        Assert.Equal(0, Head.CrashesCount);
    }

    [Fact]
    public void BoardScrapesSnowDuringPlayOnly()
    {
        Assert.EndsWith("playing: ", Play("board on"));
        Assert.EndsWith("playing: mSnowScrapingBack, mSnowScrapingMiddle", Play("jump", "board on"));
        Assert.EndsWith("playing: ", Example.Run("board off"));
    }

    [Fact]
    public void FinishEndsTheRun()
    {
        var shown = Play("jump", "finish on");
        Assert.Equal("End", Player.GameState);
        Assert.Contains("restart button shown | ", shown);
        Assert.Contains("level speed 1 | playing: mFinalEffect, mFinalSound", shown);
        Assert.Contains("level speed 0 |", Example.Run("finish off"));
    }

    [Fact]
    public void ScoreIsSpinsLessDamage()
    {
        Assert.StartsWith("0 Spins  - 2 Damage  = -2 Points | ", Play("head on", "head off", "head on"));
        // Play reopens the scene, so the second run counts from zero again.
        Assert.StartsWith("1 Spins  - 1 Damage  = 0 Points | ", Play("jump", "left 100", "head on"));
    }

    [Fact]
    public void CameraFollowsTheRider()
    {
        Play("jump", "wait 10");
        Vector3 rider = Example.Rider.transform.position, camera = Example.Camera.transform.position;
        // The tuples compare exact floats, so the camera must sit exactly 20 behind the rider on
        // z.
        Assert.Equal((rider.x, rider.y, rider.z - 20f), (camera.x, camera.y, camera.z));
        Assert.True(rider.y < 10f);
    }

    [Theory]
    [InlineData("jump")]
    [InlineData("click restart")]
    public void RestartResetsEverything(string command)
    {
        // With "wait 0" no frame runs beyond the one Open runs, which gives the line of a freshly
        // loaded scene.
        var fresh = Play("wait 0");
        Assert.Equal(fresh, Play("jump", "left 100", "head on", "finish on", command));
        Assert.Equal("", Player.GameState);
    }
}
