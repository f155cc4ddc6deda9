/*
 * Tests for a task level's game manager, which saves and restores level state in a binary file,
 * and for the menus and tasks it drives. Level opens the scene named "Level5" with an organizer
 * over the given task objects. SavingLevel adds the parented box, the loose pipe and the lamps
 * that the save records. A test sets PlayerPrefs and possibly an existing save file, then calls
 * Load. It then checks the objects, the menus, the PlayerPrefs progress values and the save file
 * read back through ReadSave. The driving tests link CarTask6 scripts to the organizer and fire
 * the parking or roller trigger messages by hand.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// Jobs 17 to 20: level progress, the level and task menus, and the driving task.
public class LevelTests : Stage
{
    /// <summary>
    /// Set by SavingLevel so the save tests can check what was saved and restored.
    /// </summary>
    Transform Box, Pipe;
    Transform[] Yards;
    GameObject[] Lamps;

    /// <summary>
    /// The save file sits in the persistent data path and takes the level's scene name.
    /// </summary>
    static string SaveFile
    {
        get { return Application.persistentDataPath + "/Level5.dat"; }
    }

    /// <summary>
    /// Reads the save back with BinaryFormatter, so the tests can compare the stored arrays with
    /// the scene.
    /// </summary>
    static TaskOrganizer6.DataSaveLoad ReadSave()
    {
        using (FileStream file = File.OpenRead(SaveFile))
        {
            return (TaskOrganizer6.DataSaveLoad)new BinaryFormatter().Deserialize(file);
        }
    }

    /// <summary>The level "Level5" (build index 5) with its game manager over the given tasks.</summary>
    TaskOrganizer6 Level(params GameObject[] tasks)
    {
        Scenes("MainMenu");
        Host.OpenScene("Level5");
        Sdk();
        return Organizer(tasks);
    }

    /// <summary>A level keeping a box on the second yard, a loose pipe at the scene root, and two lamps.</summary>
    void SavingLevel(params GameObject[] tasks)
    {
        TaskOrganizer6 org = Level(tasks);
        // Yard1 is at (0, 1, 0) and the box at local (1, 0, 2) under it, so the box's world x is
        // 1, the value the save records.
        Yards = new[] { Obj("Yard0").transform, Obj("Yard1", null, 0, 1, 0).transform };
        Box = Obj("Box", Yards[1].gameObject, 1, 0, 2).transform;
        Box.localEulerAngles = new Vector3(0, 30, 0);
        Pipe = new GameObject("Pipe").transform;
        Pipe.position = new Vector3(5, 0, 6);
        Lamps = new[] { Obj("Lamp0"), Off("Lamp1") };
        // The box and the pipe are saved in this order; NormalObjectsParents gives the index of
        // each one's parent in Yards.
        org.NormalObjects = new[] { Box, Pipe };
        org.NormalObjectsParents = Yards;
        org.EnabDisabObjects = Lamps;
    }

    [Fact]
    public void ANewLevelIsSavedToItsFileAndOpensTheStartMenuWithTheFirstTask()
    {
        // A stored value of 99 marks the level as finished. Loading it starts over: progress is
        // reset to 0, the save is written anew and the start menu offers the first task.
        PlayerPrefs.SetInt("Level5", 99);
        PlayerPrefs.SetInt("ShadowSettings", 0);
        PlayerPrefs.SetInt("VolumeSettings", 0);
        GameObject[] tasks = { Off("Task0"), Off("Task1") };
        SavingLevel(tasks);
        Load();

        Assert.Equal(5, PlayerPrefs.GetInt("SavedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level5", -1));
        Assert.True(LevelStart.gameObject.activeSelf);
        Assert.Same(tasks[0], LevelStart.TaskToOpen);
        Assert.False(tasks[0].activeSelf);
        TaskOrganizer6.DataSaveLoad data = ReadSave();
        // The box's parent is Yards[1], stored as 1; the pipe has no parent in Yards and is stored
        // as 99. The x values 1 and 5 are world positions.
        Assert.Equal(new[] { 1, 99 }, data.gotparentsequence);
        Assert.Equal(new[] { 1f, 5f }, data.posx);
        Assert.Equal(30, data.roty[0], 3);
        // Lamp0 starts on and Lamp1 off, saved as 1 and 0; the stored shadow and volume settings
        // of 0 are applied on load.
        Assert.Equal(new[] { 1, 0 }, data.EnabDisabObjectsStatus);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void APartDoneLevelWithAnOlderSaveRestoresTheSavedObjectsAddsTheNewOnesAndOpensTheSavedTask()
    {
        // An older version saved one object and one lamp, and left no "ObjectsAddVer".
        PlayerPrefs.SetInt("Level5", 1);
        var old = new TaskOrganizer6.DataSaveLoad
        {
            posx = new[] { 4f }, posy = new[] { 0f }, posz = new[] { 7f },
            rotx = new[] { 0f }, roty = new[] { 90f }, rotz = new[] { 0f },
            gotparentsequence = new[] { 0 }, EnabDisabObjectsStatus = new[] { 0 },
        };
        GameObject[] tasks = { Off("Task0"), Off("Task1") };
        SavingLevel(tasks);
        using (FileStream file = File.Create(SaveFile))
        {
            new BinaryFormatter().Serialize(file, old);
        }
        // The restored box goes under Yards[0] at (4, 0, 7) with 90 degrees yaw. The pipe, absent
        // from the old save, keeps its scene place and no parent. Lamp0 is switched off as saved,
        // and Lamp1 stays off as built.
        Load();

        Assert.Same(Yards[0], Box.parent);
        Assert.Equal(new Vector3(4, 0, 7), Box.position);
        Assert.Equal(90, Box.eulerAngles.y, 3);
        Assert.Null(Pipe.parent);
        Assert.Equal(new Vector3(5, 0, 6), Pipe.position);
        Assert.False(Lamps[0].activeSelf);
        Assert.False(Lamps[1].activeSelf);
        // Progress 1 opens Task1 directly, without the start menu.
        Assert.True(tasks[1].activeSelf);
        Assert.False(LevelStart.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ObjectsAddVer"));
        TaskOrganizer6.DataSaveLoad data = ReadSave();
        // The new object is appended to the rewritten save after the old entry, and ObjectsAddVer
        // is set to 1.
        Assert.Equal(new[] { 4f, 5f }, data.posx);
        Assert.Equal(new[] { 0, 99 }, data.gotparentsequence);
        Assert.Equal(new[] { 0, 0 }, data.EnabDisabObjectsStatus);
        // No shadow or volume setting is stored in this test; the load leaves hard shadows and
        // full volume.
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void TheStartMenuOpensTheTaskOnPlayOrAfterTheFreeStartRewardAndClosesTheNoMoneyPanel()
    {
        GameObject task = Off("Task0");
        Level(task);
        Load();
        Host.Step();
        // Closing the no-money panel keeps the start menu open.
        LevelStart.NoEnoughMoney.SetActive(true);
        Tap(LevelStart.NoPayCloseColl);
        Assert.False(LevelStart.NoEnoughMoney.activeSelf);
        Assert.True(LevelStart.gameObject.activeSelf);

        // The free-start button opens the task and closes the start menu, and leaves the SDK
        // manager's videoState empty.
        Tap(LevelStart.FreeStartColl);
        Assert.True(task.activeSelf);
        Assert.False(LevelStart.gameObject.activeSelf);
        Assert.Equal("", SDKManager.GetInstance().videoState);

        task.SetActive(false);
        LevelStart.gameObject.SetActive(true);
        // Child 0 of the start menu is the button that opens the task directly.
        Tap(LevelStart.transform.GetChild(0));
        Assert.True(task.activeSelf);
        Assert.False(LevelStart.gameObject.activeSelf);
    }

    [Fact]
    public void LevelCompleteMarksTheLevelPaysDoublesOnceAndContinueLoadsIndex31()
    {
        PlayerPrefs.SetInt("Money", 1000);
        Level(Off("Task0"));
        Load();
        Host.Step();
        LevelComp.gameObject.SetActive(true);
        // Earnings of 5000 on 1000 of money show a total of 6000. Level progress is set to 99
        // (done), DoneOnce is set, and the saved level becomes 31.
        LevelComp.UpdateTaskEarnings(5000);
        Assert.Equal(99, PlayerPrefs.GetInt("Level5"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level5DoneOnce"));
        Assert.Equal(31, PlayerPrefs.GetInt("SavedLevel"));
        Assert.Equal(6000.ToString("n0"), LevelComp.TotalMoneyText.text);

        // The free-reward tap raises money from 6000 to 26000 and then hides itself, so it pays
        // only once.
        Tap(LevelComp.Free3000Coll);
        Assert.Equal(26000, PlayerPrefs.GetInt("Money"));
        Assert.Equal(26000.ToString("n0"), LevelComp.TotalMoneyText.text);
        Assert.False(LevelComp.Free3000Coll.gameObject.activeSelf);
        Tap(LevelComp.ContinueButtColl);
        Assert.Equal(31, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheTaskStartPanelClosesAfterFiveSecondsOrATapAndLeavesItsInfoInThePauseMenu()
    {
        LevelMenus();
        Transform holder = TaskStart.PauseMenuTaskInfoHolder;
        holder.localPosition = new Vector3(3, 3, 0);
        GameObject oldInfo = Obj("OldInfo", holder.gameObject);
        // Child 0 is the task info and child 1 the close button.
        Transform info = TaskStart.transform.GetChild(0), close = TaskStart.transform.GetChild(1);
        Load();
        Host.Step();
        TaskStart.gameObject.SetActive(true);
        // Opening the panel hides whatever the pause menu's info holder already held.
        Assert.False(oldInfo.activeSelf);
        // Between 4.9 s and 5.1 s the info moves from the panel to the holder, taking the holder's
        // position; the panel itself closes within 0.3 s after that.
        Seconds(4.9f);
        Assert.Same(TaskStart.transform, info.parent);
        Seconds(0.2f);
        Assert.Same(holder, info.parent);
        Assert.Equal(holder.position, info.position);
        Assert.True(TaskStart.gameObject.activeSelf);
        Seconds(0.3f);
        Assert.False(TaskStart.gameObject.activeSelf);

        // On a second opening the moved info is hidden with the holder's other contents, and the
        // close button shuts the panel within 0.3 s.
        TaskStart.gameObject.SetActive(true);
        Assert.False(info.gameObject.activeSelf);
        Tap(close);
        Seconds(0.3f);
        Assert.False(TaskStart.gameObject.activeSelf);
    }

    [Fact]
    public void TheTaskCompletePanelPaysAndAfterTwoSecondsSwapsTheTaskPoints()
    {
        LevelMenus();
        GameObject done = Obj("Point0"), next = Off("Point1");
        PlayerPrefs.SetInt("Money", 1000);
        Load();
        TaskComp.gameObject.SetActive(true);
        // The 3000 is added to money at once (1000 to 4000). Between 1.9 s and 2.1 s the next
        // point turns on, the done point turns off and the panel closes.
        TaskComp.UpdateTaskEarnings(3000, done, next);
        Assert.Equal(4000, PlayerPrefs.GetInt("Money"));
        Assert.Equal("+ " + 3000.ToString("n0"), TaskComp.TaskMoneyEarnedText.text);
        Seconds(1.9f);
        Assert.False(next.activeSelf);
        Seconds(0.2f);
        Assert.True(next.activeSelf);
        Assert.False(done.activeSelf);
        Assert.False(TaskComp.gameObject.activeSelf);
    }

    /// <summary>
    /// The CarTask tag and the organizer link are set before the scripts run. Each driving task
    /// pays 2000 and gets its own minimap target.
    /// </summary>
    CarTask6 Drive(GameObject task, int id, PlayerCar6 car, TaskOrganizer6 org)
    {
        task.tag = "CarTask";
        CarTask6 t = Link(task.AddComponent<CarTask6>(), org, null);
        t.TaskID = id;
        t.TaskMoneyValue = 2000;
        t.PlayerCarScript = car;
        t.MiniMapTargetIcon = Target("Target" + id);
        return t;
    }

    [Fact]
    public void ParkingCompletesEachDrivingTaskPauseHoldsTheCarAndTheLastTaskCompletesTheLevel()
    {
        GameObject[] tasks = { Off("Task0"), Off("Task1") };
        TaskOrganizer6 org = Level(tasks);
        PlayerCar6 car = Vehicle();
        org.NormalObjects = new[] { car.transform };
        Drive(tasks[0], 0, car, org).NextTaskPoint = tasks[1];
        Drive(tasks[1], 1, car, org).LastTask = true;
        // Both the front and rear colliders carry the Parking tag; a task completes only after
        // both have entered its parking trigger.
        Collider front = Add<Collider>("Front"), rear = Add<Collider>("Rear");
        front.tag = rear.tag = "Parking";
        GameObject park0 = Obj("Parking", tasks[0]), park1 = Obj("Parking", tasks[1]);
        park0.AddComponent<CarTaskComp6>();
        park1.AddComponent<CarTaskComp6>();
        PlayerPrefs.SetInt("Money", 1000);
        PlayLevel();
        Assert.True(TaskStart.gameObject.activeSelf);
        Assert.Same(tasks[0], PauseButton.ConnectedTask);
        Assert.Equal(0, car.ColliderWheels[0].brakeTorque);

        // Pausing holds the car with a brake torque of 10000 on its wheels, and closing the pause
        // menu releases it to 0.
        Tap(PauseButton);
        Assert.Equal(10000, car.ColliderWheels[0].brakeTorque);
        Tap(PauseMenu.CloseButtColl);
        Assert.Equal(0, car.ColliderWheels[0].brakeTorque);

        car.transform.position = new Vector3(0, 0, 80);
        park0.SendMessage("OnTriggerEnter", front);
        Assert.False(TaskComp.gameObject.activeSelf);
        // Completion shows the task-complete panel, clears the pause button's task and keeps the
        // brakes on. It saves the car's z of 80 and pays 2000 (1000 to 3000).
        park0.SendMessage("OnTriggerEnter", rear);
        Assert.True(TaskComp.gameObject.activeSelf);
        Assert.Null(PauseButton.ConnectedTask);
        Assert.Equal(10000, car.ColliderWheels[0].brakeTorque);
        Assert.Equal(80, ReadSave().posz[0]);
        Assert.Equal(3000, PlayerPrefs.GetInt("Money"));

        // After the panel's 2 s, Task1 is active, progress is 1 and the brakes are released.
        Seconds(2.1f);
        Assert.False(tasks[0].activeSelf);
        Assert.True(tasks[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Level5"));
        Assert.Equal(0, car.ColliderWheels[0].brakeTorque);
        park1.SendMessage("OnTriggerEnter", front);
        park1.SendMessage("OnTriggerEnter", rear);
        // The last task opens level complete and marks progress 99; money reaches 5000 after the
        // second 2000.
        Assert.True(LevelComp.gameObject.activeSelf);
        Assert.Equal(99, PlayerPrefs.GetInt("Level5"));
        Assert.Equal(5000, PlayerPrefs.GetInt("Money"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheRollerTaskTurnsOffEachBoxTheDrumMeetsAndCompletesWhenAllAreDone()
    {
        GameObject task = Off("RollerTask");
        TaskOrganizer6 org = Level(task);
        GameObject boxes = Obj("Boxes", task);
        Collider box0 = Add<Collider>("Box0", boxes), box1 = Add<Collider>("Box1", boxes);
        // Both boxes carry the Roller tag, which the roller trigger reacts to.
        box0.tag = box1.tag = "Roller";
        CarTask6 t = Drive(task, 0, Vehicle(), org);
        t.NextTaskPoint = Off("Next");
        t.RollerRoadMaker = Off("RollerRoad");
        GameObject drum = Off("Drum");
        t.RollerRoadMaker.AddComponent<RollerRoadTrigger6>().RollerDrumCollObj = drum;
        // Starting the level turns the drum collider on.
        PlayLevel();
        Assert.True(drum.activeSelf);

        // Each box that enters the trigger is turned off; the task completes only once no box is
        // left, and then the drum turns off.
        t.RollerRoadMaker.SendMessage("OnTriggerEnter", box0);
        Assert.False(box0.gameObject.activeSelf);
        Assert.False(TaskComp.gameObject.activeSelf);
        t.RollerRoadMaker.SendMessage("OnTriggerEnter", box1);
        Assert.True(TaskComp.gameObject.activeSelf);
        Assert.False(drum.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
