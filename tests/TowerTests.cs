/*
 * Checks the procedural tower built when a difficulty is played. Tower lists every piece under
 * LevelObjectsFolder with its clone suffix removed. Count tallies pieces by name prefix at one
 * exact height, so tests can compare layouts floor by floor and across repeated runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class TowerTests
{
    static (string name, Vector3 position)[] Tower()
    {
        var folder = GameObject.Find("LevelObjectsFolder").transform;
        return Enumerable.Range(0, folder.childCount).Select(i => folder.GetChild(i))
            .Select(t => (t.name.Replace("(Clone)", ""), t.position)).ToArray();
    }

    static int Count((string name, Vector3 position)[] tower, string prefix, float y) =>
        tower.Count(p => p.name.StartsWith(prefix) && p.position.y == y);

    [Fact]
    public void EasyTowerIsBuiltFromTheSeed()
    {
        Play(0);
        var generator = GameObject.Find("LevelGenerator").GetComponent<LevelGenerator>();
        // Difficulty 0 gives a 2 by 2 grid ten floors high, hence 40 rooms, with the goal room on
        // the top floor at y 72.
        Assert.Equal((2, 2, 10), (generator.floor_Rows, generator.floor_Columns, generator.numFloorsToBuild));
        var tower = Tower();
        Assert.Equal(40, tower.Count(p => p.name.StartsWith("Room_")));
        Assert.Equal(new Vector3(0, 0, 0), tower.Single(p => p.name == "Room_Starter").position);
        Assert.Equal(new Vector3(0, 72, 0), tower.Single(p => p.name == "Room_Goal").position);
        // Every floor below the top has eight walls and no fences at its own height, and the top
        // floor at y 72 has the reverse.
        for (int floor = 0; floor < 9; floor++)
        {
            Assert.Equal(8, Count(tower, "Wall_", floor * 8));
            Assert.Equal(0, Count(tower, "Fence_", floor * 8));
        }
        Assert.Equal(8, Count(tower, "Fence_", 72));
        Assert.Equal(0, Count(tower, "Wall_", 72));
        Assert.Equal(0, Count(tower, "Room_JoinedBelow", 0));
        Assert.Equal(2, Count(tower, "Wall_West", 0));

        var navArea = GameObject.Find("NavMeshFolder/NavAreaObject");
        Assert.Equal(new Vector3(34, 82, 34), navArea.GetComponent<LocalNavMeshBuilder>().m_Size);
        Assert.Equal(new Vector3(16, 40, 16), navArea.transform.parent.position);

        // Playing difficulty 0 a second time must rebuild exactly the same names and positions.
        Play(0);
        Assert.Equal(tower, Tower());

        // Once useFixedTowerSize is set on the gameplay scene's generator, the same difficulty
        // produces at least one Room_JoinedBelow.
        Menu(2, 0).scene_Gameplay.transform.GetChild(0).GetComponent<LevelGenerator>().useFixedTowerSize = true;
        PressPlay(0);
        Assert.Contains(Tower(), p => p.name == "Room_JoinedBelow");
    }

    [Fact]
    public void HardTowerTakesTheHardSizes()
    {
        Play(2);
        var generator = GameObject.Find("LevelGenerator").GetComponent<LevelGenerator>();
        Assert.InRange(generator.floor_Rows, 2, 3);
        Assert.InRange(generator.floor_Columns, 2, 3);
        // The floor count uses integer division. For a 3 by 2 grid, 80 / 6 gives 13 floors and so
        // 78 rooms.
        Assert.Equal(80 / (generator.floor_Rows * generator.floor_Columns), generator.numFloorsToBuild);
        var tower = Tower();
        Assert.Equal(generator.numFloorsToBuild * generator.floor_Rows * generator.floor_Columns, tower.Count(p => p.name.StartsWith("Room_")));
        Assert.Contains(tower, p => p.name == "Room_JoinedBelow");
    }
}
