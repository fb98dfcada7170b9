/*
 * Builds a tower of rooms from prefab arrays at scene start, then sets up a local nav mesh volume
 * around it. Start may seed Unity's random generator and may pick the grid size and floor count
 * from the GameManager's difficulty settings. GenerateLevel then fills each floor's
 * rows-by-columns grid cell by cell. BakeNavMesh sizes and centres a LocalNavMeshBuilder from the
 * same dimensions. Floor 0's first cell holds a starter room and the last floor's first cell a
 * goal room, while other cells get normal or joined-below rooms. Perimeter cells also get walls,
 * or fences on the top floor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.PostProcessing;





public class LevelGenerator : MonoBehaviour
{


  /// <summary>
  /// When true, Start seeds the generator with seed, so the same seed and settings rebuild the same
  /// tower.
  /// </summary>
  public bool useCustomSeed = true;



  [Tooltip("The pre-set seed for testing. Only works if useCustomSeed is true.")]
  public int seed = 12;


  public GameManager gm;

  /// <summary>
  /// Each flag is set once its room is placed, so the starter and goal rooms are each placed at
  /// most once per run.
  /// </summary>
  public bool starterRoomPlaced, goalRoomPlaced;


  GameObject NavMeshFolder;
  GameObject LevelObjectsFolder;









  public GameObject[] rooms_Starter;
  public GameObject[] walls_North;
  public GameObject[] walls_South;
  public GameObject[] walls_West;
  public GameObject[] walls_East;
  public GameObject[] walls_Fences_North;
  public GameObject[] walls_Fences_South;
  public GameObject[] walls_Fences_West;
  public GameObject[] walls_Fences_East;
  public GameObject[] rooms_Normal;
  public GameObject[] rooms_JoinedBelow;
  public GameObject[] goalRooms;




  //Nav Mesh construction variables.
  public int navAreaPadding = 2;

  //Room dimensions - may still change.
  public int roomHeight = 8;
  public int roomWidth = 16;





  //Main generator dimension control variables.
  public bool useFixedTowerSize;
  public int floor_Rows = 2;
  public int floor_Columns = 2;
  public int numFloorsToBuild = 10;


  /// <summary>
  /// Read by RandomiseTowerDimensions when no difficulty branch replaces it; it is divided by the
  /// cells per floor to get numFloorsToBuild.
  /// </summary>
  public int totalDesiredRooms = 40;


  /// <summary>
  /// Index of the floor being built; GenerateLevel advances it after each floor and uses it for the
  /// room height and for the first-floor and last-floor checks.
  /// </summary>
  int floor_current;
  int xPosOffset;
  int zPosOffset;




  //Joined To Below room parameters, in case those even make it into the game.
  public int joinedToBelow_Quota = 1;
  int joinedToBelow_Done;
  /// <summary>
  /// chancePerSegment is the percent added to chanceOfJoinerRoom per eligible cell;
  /// chanceOfJoinerRoom is the running threshold compared against Random.Range(0, 100).
  /// </summary>
  int chancePerSegment;
  int chanceOfJoinerRoom;

  int roomsBuilt;

  void Start()
  {

    if (useCustomSeed)
    {
      // Seeding here, before RandomiseTowerDimensions, makes the chosen dimensions repeat along
      // with the layout.
      Random.seed = seed;
    }

    if (!useFixedTowerSize)
    {
      RandomiseTowerDimensions();
    }
    // Integer division: a 3x4 floor gives 100 / 12 = 8 percent added per room.
    chancePerSegment = 100 / (floor_Rows * floor_Columns);


    // Generation has to finish before the bake, which reads the final numFloorsToBuild and grid
    // size.
    GenerateLevel();
    BakeNavMesh();
  }


  void RandomiseTowerDimensions()
  {

    // If the difficulty matches none of these branches, the inspector sizes stay and only the
    // floor count is recomputed.
    if (gm.difficultyLevel_Current == (int)GameManager.Difficulty.Easy)
    {
      // Integer Random.Range excludes its max, so rows_max_diff0 itself is never chosen; the same
      // holds for every row and column range here.
      floor_Rows = Random.Range(gm.rows_min_diff0, gm.rows_max_diff0);
      floor_Columns = Random.Range(gm.cols_min_diff0, gm.cols_max_diff0);
      totalDesiredRooms = gm.desiredRooms_diff0;
    }

    if (gm.difficultyLevel_Current == (int)GameManager.Difficulty.Medium)
    {
      floor_Rows = Random.Range(gm.rows_min_diff1, gm.rows_max_diff1);
      floor_Columns = Random.Range(gm.cols_min_diff1, gm.cols_max_diff1);
      totalDesiredRooms = gm.desiredRooms_diff1;
    }

    if (gm.difficultyLevel_Current == (int)GameManager.Difficulty.Hard)
    {
      floor_Rows = Random.Range(gm.rows_min_diff2, gm.rows_max_diff2);
      floor_Columns = Random.Range(gm.cols_min_diff2, gm.cols_max_diff2);
      totalDesiredRooms = gm.desiredRooms_diff2;
    }


    // Integer division drops leftover rooms: 40 rooms on a 3x4 floor gives 40 / 12 = 3 floors, or
    // 36 cells.
    numFloorsToBuild = totalDesiredRooms / (floor_Rows * floor_Columns);
  }




  void GenerateLevel()
  {
    // Reuses a folder found by name, otherwise creates one under this object; every instanced
    // piece is parented to it.
    LevelObjectsFolder = GameObject.Find("LevelObjectsFolder");

    if (LevelObjectsFolder == null)
    {
      LevelObjectsFolder = new GameObject();
      LevelObjectsFolder.name = "LevelObjectsFolder";
      LevelObjectsFolder.transform.parent = transform;
    }


    // Cells are visited column by column with rows inner; x comes from rows and z from cols, each
    // in steps of 16.
    for (int floorSegment = 0; floorSegment < numFloorsToBuild; floorSegment++)
    {

      joinedToBelow_Done = 0;

      for (int cols = 0; cols < floor_Columns; cols++)
      {
        for (int rows = 0; rows < floor_Rows; rows++)
        {

          // The starter room takes the first cell visited, row 0 and column 0, of floor 0.
          if (floor_current == 0 && !starterRoomPlaced)
          {

            //Instance starter room here.
            GameObject starterRoom = Instantiate(rooms_Starter[Random.Range(0, rooms_Starter.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
            starterRoom.transform.parent = LevelObjectsFolder.transform;
            starterRoomPlaced = true;
            roomsBuilt++;
          }
          else if (floor_current == numFloorsToBuild - 1 && !goalRoomPlaced)
          {
            //Instance final floor rooms (with goal) here.
            GameObject goalRoom = Instantiate(goalRooms[Random.Range(0, goalRooms.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
            goalRoom.transform.parent = LevelObjectsFolder.transform;
            goalRoomPlaced = true;
            roomsBuilt++;
          }
          else
          {
            // Picks a random quarter turn and pairs it with a shift of roomWidth on x, z or both;
            // for example, turn 2 (180 degrees) shifts both by roomWidth. Starter and goal rooms
            // skip this.
            int inspectorRotation = Random.Range(0, 4);
            Vector3 newRotation = new Vector3(0, inspectorRotation * 90, 0);

            if (inspectorRotation == 0)
            {
              xPosOffset = 0;
              zPosOffset = 0;
            }
            if (inspectorRotation == 1)
            {
              xPosOffset = 0;
              zPosOffset = roomWidth;
            }
            if (inspectorRotation == 2)
            {
              xPosOffset = roomWidth;
              zPosOffset = roomWidth;
            }
            if (inspectorRotation == 3)
            {
              xPosOffset = roomWidth;
              zPosOffset = 0;
            }

            // The chance grows with each such cell above floor 0. On a 2x2 floor with quota 1 it
            // reads 25, 50, 75, then 100, so a joiner is certain by the fourth cell unless one
            // already appeared.
            if (floor_current > 0)
            {
              chanceOfJoinerRoom += (chancePerSegment * joinedToBelow_Quota);
            }

            if (floor_current > 0 && joinedToBelow_Done < joinedToBelow_Quota && Random.Range(0, 100) < chanceOfJoinerRoom)
            {
              //Instance joinedToBelow_Done room here.
              GameObject joinedBelowRoom = Instantiate(rooms_JoinedBelow[Random.Range(0, rooms_JoinedBelow.Length)], new Vector3(xPosOffset + (rows * 16), floor_current * roomHeight, zPosOffset + (cols * 16)), Quaternion.Euler(newRotation));
              joinedBelowRoom.transform.parent = LevelObjectsFolder.transform;
              joinedToBelow_Done++;
              // Resetting after a joiner makes any further joiner on the same floor start the ramp
              // from zero again.
              chanceOfJoinerRoom = 0;
            }
            else
            {
              //Instance normal room here.
              GameObject normalRoom = Instantiate(rooms_Normal[Random.Range(0, rooms_Normal.Length)], new Vector3(xPosOffset + (rows * 16), floor_current * roomHeight, zPosOffset + (cols * 16)), Quaternion.Euler(newRotation));
              normalRoom.transform.parent = LevelObjectsFolder.transform;

            }

            roomsBuilt++;
          }





          // Only perimeter cells get walls: row 0 gets west, the last row east, the last column
          // north and column 0 south. A floor one row wide gets both west and east on every cell.
          // Walls use no rotation or offset.
          if (floor_current != numFloorsToBuild - 1)
          {
            //The walls for all floors but the last one
            if (rows == 0)
            {
              //Instance West walls.
              GameObject westWall = Instantiate(walls_West[Random.Range(0, walls_West.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              westWall.transform.parent = LevelObjectsFolder.transform;
            }

            if (rows == floor_Rows - 1)
            {
              //Instance East walls.
              GameObject eastWall = Instantiate(walls_East[Random.Range(0, walls_East.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              eastWall.transform.parent = LevelObjectsFolder.transform;
            }


            if (cols == floor_Columns - 1)
            {
              //Instance North walls.
              GameObject northWall = Instantiate(walls_North[Random.Range(0, walls_North.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              northWall.transform.parent = LevelObjectsFolder.transform;
            }


            if (cols == 0)
            {
              //Instance South walls.
              GameObject southWall = Instantiate(walls_South[Random.Range(0, walls_South.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              southWall.transform.parent = LevelObjectsFolder.transform;
            }


          }

          // The top floor takes fence pieces on the same edges in place of walls.
          if (floor_current == numFloorsToBuild - 1)
          {
            //The walls for the final floor only
            if (rows == 0)
            {
              //Instance West walls.
              GameObject westFence = Instantiate(walls_Fences_West[Random.Range(0, walls_Fences_West.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              westFence.transform.parent = LevelObjectsFolder.transform;
            }

            if (rows == floor_Rows - 1)
            {
              //Instance East walls.
              GameObject eastFence = Instantiate(walls_Fences_East[Random.Range(0, walls_Fences_East.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              eastFence.transform.parent = LevelObjectsFolder.transform;
            }


            if (cols == floor_Columns - 1)
            {
              //Instance North walls.
              GameObject northFence = Instantiate(walls_Fences_North[Random.Range(0, walls_Fences_North.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              northFence.transform.parent = LevelObjectsFolder.transform;
            }


            if (cols == 0)
            {
              //Instance South walls.
              GameObject southFence = Instantiate(walls_Fences_South[Random.Range(0, walls_Fences_South.Length)], new Vector3(rows * 16, floor_current * roomHeight, cols * 16), Quaternion.identity);
              southFence.transform.parent = LevelObjectsFolder.transform;
            }





          }

        }
      }



      // Advance to the next floor and clear the per-floor joiner state so the ramp restarts.
      floor_current++;
      joinedToBelow_Done = 0;
      chanceOfJoinerRoom = 0;

      // Once floor_current reaches the last floor, the quota rises to 2, which also doubles the
      // per-cell increment. With 10 floors this happens after floor 8, when floor_current becomes
      // 9.
      if (floor_current > numFloorsToBuild - 2 && joinedToBelow_Quota < 2)
      {
        joinedToBelow_Quota = 2;
      }


    }
  }


  void BakeNavMesh()
  {
    // Same find-or-create pattern as the level folder, so repeated bakes share one parent.
    NavMeshFolder = GameObject.Find("NavMeshFolder");

    if (NavMeshFolder == null)
    {
      NavMeshFolder = new GameObject();
      NavMeshFolder.name = "NavMeshFolder";
      NavMeshFolder.transform.parent = transform;
    }



    GameObject navAreaObject = new GameObject();
    navAreaObject.name = "NavAreaObject";
    navAreaObject.transform.parent = NavMeshFolder.transform;

    navAreaObject.AddComponent<LocalNavMeshBuilder>();
    LocalNavMeshBuilder lnmb = navAreaObject.GetComponent<LocalNavMeshBuilder>();


    // The volume spans the whole grid plus navAreaPadding on each axis: a 3x4 grid of 10 floors
    // with the defaults gives 50 by 82 by 66.
    lnmb.m_Size.x = (roomWidth * floor_Rows) + navAreaPadding;
    lnmb.m_Size.y = (numFloorsToBuild * roomHeight) + navAreaPadding;
    lnmb.m_Size.z = (roomWidth * floor_Columns) + navAreaPadding;


    // Centring the folder moves the child nav object with it; the halves use integer division,
    // giving 24, 40 and 32 for that example.
    NavMeshFolder.transform.position = new Vector3((roomWidth * floor_Rows) / 2, (numFloorsToBuild * roomHeight) / 2, (roomWidth * floor_Columns) / 2);
  }




}
