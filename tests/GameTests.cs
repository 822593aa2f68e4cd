/*
 * Checks the game's behaviour by driving a fresh MainScene through Play commands and then reading
 * its public objects, the player's Rigidbody, Animator and model rotation, or the engine's object
 * list. Each test gets its own scene from the field initializer, whose constructor resets the
 * static engine, so no state carries over between tests. Some tests also call SendMessage or
 * Instantiate directly to create contacts or objects that the command line cannot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's jobs through the example's scene, each with the rules it rests on.
public class GameTests
{
    readonly MainScene scene = new();

    Vector3 Force => scene.player.GetComponent<Rigidbody>().GetAccumulatedForce();
    /// <summary>
    /// The rounded y angle from 0 to 360: 300 after moving right and 60 after moving left.
    /// </summary>
    int Facing => Mathf.RoundToInt(scene.model.transform.rotation.eulerAngles.y);
    bool Animation(string name) => scene.model.GetComponent<Animator>().GetBool(name);
    int Balloons => scene.balloons.Count(balloon => balloon.activeSelf);

    /// <summary>
    /// The clone has no parent, so it is active, unlike its prefab, and "ore" with a prefix of its
    /// name can find it.
    /// </summary>
    void Ore(string name) => Object.Instantiate(Engine.objects.First(o => o.name == name), Vector3.zero, Quaternion.identity);

    /// <summary>
    /// Touches the PCG trigger once, then lands from y = -10 the given number of times. If no
    /// platform lies below, Play returns "no platform below" without running a frame, and this
    /// helper ignores that.
    /// </summary>
    void Land(int times)
    {
        scene.Play("pcg");
        for (int i = 0; i < times; i++)
        {
            scene.Play("y -10 land");
        }
    }

    [Fact]
    public void Walk()
    {
        scene.Play("");
        scene.Play("d");
        // A right press is expected to give the 750 move force, running, grounded, and facing 300.
        Assert.Equal((750f, true, false, 300), (Force.x, Animation("isRunning"), Animation("isOnAir"), Facing));
        scene.Play("y -5 a");
        scene.Play("a");
        Assert.Equal((-300f, true, 60), (Force.x, Animation("isOnAir"), Facing));
        scene.Play("");
        Assert.Equal((false, 0), (Animation("isRunning"), Facing));
    }

    [Fact]
    public void WeightIsWealthAndPopsAndStaysWhenTheTextIsNoNumber()
    {
        scene.wealthText.text = "200";
        Land(1);
        scene.Play("y -10");
        scene.Play("");
        Assert.Equal(-11, Force.y);
        scene.wealthText.text = "lots";
        // This runs two frames after the text stops being a number, and the force is expected to
        // stay at -11.
        scene.Play("wait 0.04");
        Assert.Equal(-11, Force.y);
    }

    [Fact]
    public void Sack()
    {
        scene.Play("e");
        Assert.False(scene.carriedSack.activeSelf);
        var other = new GameObject("Small Sack");
        scene.player.SendMessage("OnTriggerEnter", other.AddComponent<BoxCollider>());
        scene.Play("e");
        Assert.Equal((true, false, true), (scene.sack.activeSelf, other.activeSelf, scene.carriedSack.activeSelf));
    }

    [Fact]
    public void OresAddTheirValueMediumTheLowerAndOthersNothing()
    {
        Ore("Gold");
        scene.Play("ore Gold");
        Assert.Equal("120", scene.wealthText.text);
        Assert.DoesNotContain(Engine.objects, o => o.name == "Gold(Clone)");
        Ore("Copper Medium");
        scene.Play("ore Copper");
        // One Copper Medium is expected to make the carried sack 1.9 wide.
        Assert.Equal(1.9f, scene.carriedSack.transform.localScale.x, 0.001f);
        new GameObject("Rock") { tag = "Ore" }.AddComponent<BoxCollider>();
        scene.Play("ore Rock");
        Assert.Equal("180", scene.wealthText.text);
    }

    [Fact]
    public void BalloonsPopOnPlatformsNotOnTheIntroUntilGameOver()
    {
        scene.Play("land");
        Assert.Equal(3, Balloons);
        Land(1);
        Assert.Equal(2, Balloons);
        Land(3);
        // The first "land" is on the intro platform and keeps all three balloons. After four
        // landings below, no balloon or string remains, the panel shows, and the music is expected
        // at 110 s.
        Assert.Equal((0, 0, true, 110f), (Balloons, scene.strings.Count(line => line.activeSelf), scene.gameOverPanel.activeSelf, scene.music.time));
    }

    [Fact]
    public void Strings()
    {
        scene.Play("");
        Assert.Equal(scene.balloons[0].transform.position, scene.strings[0].GetComponent<LineRenderer>().GetPosition(1));
        Land(1);
        Assert.Equal(Balloons + 1, scene.strings.Count(line => line.activeSelf));
    }

    [Fact]
    public void DepthIsZeroAboveAndRefreshesOnceASecond()
    {
        // The first line reaches y = -37.6 and the next moves back to 5 within the same second, so
        // the depth shown is still 38.
        scene.Play("y -37.6");
        scene.Play("y 5");
        Assert.Equal("38", scene.depthText.text);
        // The next 50 frames cross the refresh, and at y = 5 the depth shows 0.
        scene.Play("wait 1");
        Assert.Equal("0", scene.depthText.text);
    }

    [Fact]
    public void Chunks()
    {
        scene.Play("pcg");
        scene.Play("pcg");
        var chunks = Engine.objects.Where(o => o.activeInHierarchy && o.name.StartsWith("Chunk"));
        // Two trigger touches are expected to leave two active chunks, 12 apart in y.
        Assert.Equal(new[] { new Vector3(4, -14, 0), new Vector3(4, -26, 0) }, chunks.Select(chunk => chunk.transform.position));
    }

    [Fact]
    public void OreSpawning()
    {
        scene.Play("pcg");
        var points = Engine.objects.Where(o => o.activeInHierarchy && o.name == "Ore Spawn Point").Select(o => o.transform.position);
        var ores = Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("Ore")).Select(o => o.transform.position).ToList();
        Assert.NotEmpty(ores);
        Assert.Equal(ores.Distinct().Count(), ores.Count);
        Assert.Subset(points.ToHashSet(), ores.ToHashSet());
    }

    [Fact]
    public void SignpostShowsItsTextToThePlayerOnly()
    {
        // The sack's collider is not the player's, so the panel stays hidden.
        scene.signpost.SendMessage("OnTriggerEnter", scene.sack.GetComponent<Collider>());
        Assert.False(scene.infoPanel.activeSelf);
        scene.Play("sign");
        Assert.Equal((true, "Every landing pops a balloon."), (scene.infoPanel.activeSelf, scene.infoText.text));
        scene.Play("leave");
        Assert.False(scene.infoPanel.activeSelf);
    }

    [Fact]
    public void ContinueLoadsTheMenuOnlyOnceThePromptHasFadedIn()
    {
        Land(4);
        scene.Play("c");
        // Reset leaves the scene name empty until LoadScene runs.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        scene.Play("wait 1");
        scene.Play("c");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }
}
