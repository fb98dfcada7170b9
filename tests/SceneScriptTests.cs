/*
 * Drives the small scene scripts one at a time. Each test builds the component under test with
 * Make or GameScene.Add, then advances simulated time with Seconds or Frames. It then asserts on
 * the fields, transforms, line renderers, gizmo lines or played clips the component leaves behind.
 * Tests share no objects, because every test begins from EngineLoop.Reset.
 */
using System;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;
using static Game;

public class SceneScriptTests
{
    /// <summary>
    /// xUnit creates a new instance for every test method, so this reset runs once before each test
    /// and no objects or timers carry over between tests.
    /// </summary>
    public SceneScriptTests() => EngineLoop.Reset();

    [Fact]
    public void RadioTowerBlinksBetweenItsIntensities()
    {
        var tower = Make<RadioTower>();
        var light = tower.gameObject.AddComponent<Light>();
        // The light reads 0 after 1.1 s and 0.9 after 2.2 s, so it alternates between its two
        // levels across successive intervals under the default timing.
        Seconds(1.1f);
        Assert.Equal(0f, light.intensity);
        Seconds(1.1f);
        Assert.Equal(0.9f, light.intensity);
        // Once randomTiming is on, the next interval is expected to leave blinkSpeed somewhere in
        // the 0.1 to 0.5 range checked below.
        tower.randomTiming = true;
        Seconds(1.1f);
        Assert.InRange(tower.blinkSpeed, 0.1f, 0.5f);
    }

    [Fact]
    public void LightSensingReadsTheSensorPixels()
    {
        var meter = Make<LightMeter>();
        meter.renderTex = new RenderTexture(2, 2, 0);
        // Every pixel is (0.2, 0.3, 0.1), and the expected 1.2 equals the channel sum 0.6 times
        // the multiplier 2.
        Array.Fill(meter.renderTex.pixels, new Color(0.2f, 0.3f, 0.1f));
        meter.LightIntensityMultiplier = 2;
        Frames(1);
        Assert.Equal(1.2f, meter.lightMeterOutput, 4);

        var light = Make<Light>("Lamp");
        var sensor = GameScene.Add<ReadPixelsLight>(light.gameObject, "Sensor");
        sensor.renderTex = new RenderTexture(32, 32, 0);
        Array.Fill(sensor.renderTex.pixels, new Color(0.25f, 0.2f, 0.05f, 0.5f));
        // At 0.2 s the lamp still has its default white, so no reading has been applied yet. By
        // 0.35 s the colour is the pixel colour doubled, with (0.25, 0.2, 0.05, 0.5) becoming
        // (0.5, 0.4, 0.1, 1).
        Seconds(0.2f);
        Assert.Equal(Color.white, light.color);
        Seconds(0.15f);
        Assert.Equal(new Color(0.5f, 0.4f, 0.1f, 1f), light.color);
        // Intensity first reads 3 and has moved to 1 by the end of the next 0.35 s, rather than
        // jumping there at once.
        Assert.Equal(3f, light.intensity);
        Seconds(0.35f);
        Assert.Equal(1f, light.intensity, 4);
    }

    [Fact]
    public void MovingPlatformCarriesRidersRoundItsEllipse()
    {
        var platform = Make<GizmoController>("Platform");
        platform.transform.position = new Vector3(10, 0, 0);
        (platform.moveGameObject, platform.lengthX) = (true, 2);
        var rider = Make<BoxCollider>("Rider");
        rider.transform.position = new Vector3(10, 5, 0);
        Frames(10);
        Near(new Vector3(10 + 2 * Mathf.Cos(1), Mathf.Sin(1), 0), platform.transform.position, 1e-3f);
        // While a rider is inside the trigger it keeps the same offset from the platform as it
        // moves. After OnTriggerExit the rider stays wherever it was left.
        platform.SendMessage("OnTriggerEnter", rider);
        var offset = rider.transform.position - platform.transform.position;
        Frames(7);
        Near(offset, rider.transform.position - platform.transform.position, 1e-3f);
        platform.SendMessage("OnTriggerExit", rider);
        var left = rider.transform.position;
        Frames(7);
        Assert.Equal(left, rider.transform.position);

        // The in-game highlight line stays off until drawEllipseHighlightInGame is set. It then
        // holds 629 points, and the first point sits at angle 2π·0.01 rather than at zero.
        var line = platform.GetComponent<LineRenderer>();
        Assert.False(line.enabled);
        platform.drawEllipseHighlightInGame = true;
        Frames(1);
        Assert.True(line.enabled);
        Assert.Equal(629, line.positionCount);
        Near(new Vector3(10 + 2 * Mathf.Cos(2 * Mathf.PI * 0.01f), Mathf.Sin(2 * Mathf.PI * 0.01f), 0), line.GetPosition(0), 1e-3f);

        (platform.drawEllipseInEditorXY, platform.drawEllipseInEditorXZ) = (true, true);
        // Turning on both editor planes yields 81 gizmo lines, 78 of them blue.
        platform.SendMessage("OnDrawGizmos");
        Assert.Equal(81, Gizmos.lines.Count);
        Assert.Equal(78, Gizmos.lines.Count(l => l.color.Equals(Color.blue)));

        // Outside play mode the ellipse is drawn around the object's own position, so its first
        // line starts one unit below (0, 0, 30). The list is cleared first so that index 0 belongs
        // to this object.
        Application.isPlaying = false;
        var placed = Make<GizmoController>();
        placed.transform.position = new Vector3(0, 0, 30);
        Gizmos.lines.Clear();
        placed.SendMessage("OnDrawGizmos");
        Assert.Equal(new Vector3(0, -1, 30), Gizmos.lines[0].from);
    }

    [Fact]
    public void DrawnHelpers()
    {
        var circle = Make<DrawCircle>();
        circle.transform.position = new Vector3(1, 2, 3);
        Frames(1);
        var line = circle.GetComponent<LineRenderer>();
        Assert.Equal(629, line.positionCount);
        // All 629 points lie 3 units from (1, 2, 0), a centre whose z is 0 even though the object
        // sits at z 3.
        Assert.All(Enumerable.Range(0, 629), i => Assert.Equal(3f, Vector3.Distance(new Vector3(1, 2, 0), line.GetPosition(i)), 4));

        var info = Make<GizmoInfo>();
        var mesh = info.gameObject.AddComponent<MeshRenderer>();
        Frames(1);
        // The MeshRenderer is hidden during play unless showInEditorPlayMode is set, and it is
        // enabled again on a later frame once the flag is on.
        Assert.False(mesh.enabled);
        info.showInEditorPlayMode = true;
        Frames(1);
        Assert.True(mesh.enabled);

        var marker = Make<WaypointMarker>();
        marker.nextWaypoint = new GameObject("Next");
        marker.nextWaypoint.transform.position = new Vector3(0, 0, 5);
        marker.SendMessage("OnDrawGizmos");
        // A marker draws exactly one grey line, from its own position to nextWaypoint.
        Assert.Equal((Vector3.zero, new Vector3(0, 0, 5), Color.grey), Gizmos.lines.Single());
    }

    [Fact]
    public void AmbientMotion()
    {
        var turntable = Make<ObjectTurntable>();
        turntable.turntableRotation = new Vector3(0, 5, 0);
        var planet = Make<SolarSystemController>();
        planet.rotationSpeed = 30;
        var ship = Make<Spaceship>();
        Seconds(1);
        // The expected yaw of 300 equals sixty 5-degree turns. The planet's 30 degrees about x
        // matches rotationSpeed 30 over one second.
        Assert.Equal(300f, turntable.transform.eulerAngles.y, 2);
        Assert.Equal(30f, planet.transform.eulerAngles.x, 2);
        // The ship ends 10 units from the origin, with its heading within 25 degrees either side
        // of zero yaw.
        Assert.Equal(10f, ship.transform.position.magnitude, 3);
        float heading = ship.transform.eulerAngles.y;
        Assert.True(heading <= 25 || heading >= 335);

        // Placing the ship at z 1600 sends it back to about z -1500, with x and y inside the
        // checked ranges and a new distanceToRespawn between 1500 and 3000.
        ship.transform.position = new Vector3(0, 150, 1600);
        Frames(1);
        Assert.InRange(ship.transform.position.z, -1500f, -1499f);
        Assert.InRange(ship.transform.position.x, -301f, 301f);
        Assert.InRange(ship.transform.position.y, 130f, 190f);
        Assert.InRange(ship.distanceToRespawn, 1500f, 3000f);
    }

    [Fact]
    public void SceneHelpers()
    {
        var fog = Make<FogController>();
        fog.fogColor = new Color(0.1f, 0.2f, 0.3f);
        var platform = new GameObject("Platform");
        var gizmo = platform.AddComponent<GizmoController>();
        var trigger = GameScene.Add<BoxCollider>(platform, "Trigger");
        trigger.gameObject.SetActive(false);
        // After one frame the fog colour has reached RenderSettings. The inactive Trigger child
        // has also been woken and is now the platform GizmoController's myCollider.
        Make<EnableObjectsOnStartup>().objectsToWakeUp = new[] { trigger.gameObject };
        Frames(1);
        Assert.Equal(fog.fogColor, RenderSettings.fogColor);
        Assert.Same(trigger, gizmo.myCollider);
    }

    [Fact]
    public void SoundsPlayOnce()
    {
        var random = Make<PlayRandomSound>();
        random.gameObject.AddComponent<AudioSource>();
        random.clipArray = new[] { new AudioClip("a"), new AudioClip("b"), new AudioClip("c") };
        // Over three frames exactly one clip plays, and it is the clip left on the AudioSource.
        Frames(3);
        Assert.Equal(new[] { random.audSrc.clip.name }, Played(random));
        Assert.Contains(random.audSrc.clip, random.clipArray);

        var sting = Make<StingPlayer>();
        sting.gameObject.AddComponent<AudioSource>().clip = new AudioClip("sting");
        // A collider not tagged Player plays nothing. Of two Player entries, only the first plays
        // the sting.
        sting.SendMessage("OnTriggerEnter", Make<BoxCollider>("Crate"));
        Assert.Empty(Played(sting));
        for (int i = 0; i < 2; i++) sting.SendMessage("OnTriggerEnter", Make<BoxCollider>("Player", "Player"));
        Assert.Equal(new[] { "sting" }, Played(sting));
    }

    [Fact]
    public void BenchmarkLabels()
    {
        var font = new Font { material = new Material(Shader.Find("Font")) };
        // Spawn type 0 must produce TextMeshPro labels and type 1 TextMesh labels using the given
        // font. The engine is reset on each pass so labels from the first pass are not counted
        // again.
        foreach (var spawnType in new[] { 0, 1 })
        {
            EngineLoop.Reset();
            var benchmark = Make<Benchmark03>();
            (benchmark.SpawnType, benchmark.NumberOfNPC, benchmark.TheFont) = (spawnType, 3, font);
            Frames(1);
            int labels = 0;
            // Each label found is renamed to seen so the next Find returns a different one. The
            // loop ends when no object named New Game Object remains.
            for (GameObject go; (go = GameObject.Find("New Game Object")) != null; go.name = "seen", labels++)
            {
                var yellow = new Color(1, 1, 0, 1);
                if (spawnType == 0)
                {
                    var label = go.GetComponent<TextMeshPro>();
                    Assert.Equal((TextAlignmentOptions.Center, 96f, "@", yellow), (label.alignment, label.fontSize, label.text, label.color));
                    continue;
                }
                var text = go.GetComponent<TextMesh>();
                Assert.Equal((font, TextAnchor.MiddleCenter, 96, "@", yellow), (text.font, text.anchor, text.fontSize, text.text, text.color));
                Assert.Same(font.material, go.GetComponent<MeshRenderer>().sharedMaterial);
            }
            Assert.Equal(3, labels);
        }
    }
}
