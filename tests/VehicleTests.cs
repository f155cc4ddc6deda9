/*
 * Drives PlayerCar6 vehicles built by the Stage's Vehicle helper through the pedals, gear lever,
 * horn, fuel system, options menu, four steering modes and trailers. Build sets up the SDK, the
 * menus and a goal target, and Drive loads the scene and starts the task. Movement is simulated by
 * shifting the car along x and stepping, and that distance is what the fuel system burns. The
 * expected values work out to 65 units a litre from a 50-litre tank shown as five bars. The
 * truck's driven distance is stored in PlayerPrefs under "TruckTD", and each vehicle keeps its own
 * level between drives.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 25-30: driving, fuel, buying fuel, vehicle options, steering and trailers.
public class VehicleTests : Stage
{
    /// <summary>
    /// Car is the vehicle read by Fuel, Lamp, Rpm, Move and Pump. Tests with two vehicles reassign
    /// it to the one those helpers should act on.
    /// </summary>
    PlayerCar6 Car;
    Transform Goal;

    PlayerCarFuel6 Fuel
    {
        // Fuel looks up the component on each call, so it follows any reassignment of Car.
        get { return Car.GetComponent<PlayerCarFuel6>(); }
    }

    PlayerCar6 Build(string name = "Truck")
    {
        Sdk();
        Menus();
        Goal = Target("Goal");
        return Car = Vehicle(name);
    }

    void Drive()
    {
        // Load and one step run before StartTheTask, and the goal is the target built by Build.
        Load();
        Host.Step();
        Car.StartTheTask(Goal, false);
    }

    void Move(float dx, PlayerCar6 car = null)
    {
        (car ?? Car).transform.position += new Vector3(dx, 0, 0);
        // One step after the shift lets the fuel system count it. A move of 660 burns 660 / 65,
        // about 10.15 litres, just over one bar.
        Host.Step();
    }

    void RunDry()
    {
        // Five moves of 660 total 3300 units, about 50.8 litres. That is more than the 50-litre
        // tank, so the vehicle ends empty and stopped with the roadside fuel menu up.
        for (int i = 0; i < 5; i++)
        {
            Move(660);
        }
    }

    static void AllWheels(PlayerCar6 car, float motor, float brake)
    {
        // Compares the motor and brake torque of every wheel together, as exact values.
        Assert.All(car.ColliderWheels, w => Assert.Equal((motor, brake), (w.motorTorque, w.brakeTorque)));
    }

    /// <summary>The vehicle's lights: 0 head, 1 brake, 2 reverse, 3 beacon.</summary>
    GameObject Lamp(int i)
    {
        // The lights group is expected to be the vehicle's child 2.
        return Car.transform.GetChild(2).GetChild(i).gameObject;
    }

    void Rpm(float rpm)
    {
        // Every wheel gets the same rpm, and two steps pass before the torque is read.
        foreach (WheelCollider w in Car.ColliderWheels)
        {
            w.rpm = rpm;
        }
        Host.Step(2);
    }

    /// <summary>Within a degree: a turn of one degree from a reaches b.</summary>
    static bool Same(Quaternion a, Quaternion b)
    {
        // Equality is exact, so it only holds when b lies within one degree of a.
        return Quaternion.RotateTowards(a, b, 1) == b;
    }

    [Fact]
    public void GasDrivesTheWheelsTheLeverReversesBrakeHoldsAndStoppingParks()
    {
        Build();
        Drive();
        // On start the engine sound, pedals, steering 0, minimap and options button are shown and
        // the camera follows the car. A second later the engine clip is FwdSound.
        Assert.True(Car.VeichleSound.isPlaying && Car.CarVolumeWithPedal.isPlaying);
        Assert.True(Car.PedalsObject.activeSelf && Steering[0].activeSelf && MiniMap.gameObject.activeSelf && OptionsButton.activeSelf);
        Assert.Same(Car.transform, MainCam.Target);
        Seconds(1);
        Assert.Same(Car.FwdSound, Car.VeichleSound.clip);

        Tap(GasPedal);
        Host.Step();
        AllWheels(Car, 50, 0); // 100 / ratio 2
        Assert.True(Car.Smoke.isPlaying);
        // Wheels at 40 rpm: engine 40 x 2 = 80, at most 100, so gear 2 (ratio 3) gives 100 / 3;
        // at 200 rpm: 200 x 3 = 600, at least 500, so gear 0 (ratio 2) gives 50 again.
        Rpm(40);
        Assert.Equal(100 / 3f, Car.ColliderWheels[3].motorTorque, 3);
        Rpm(200);
        AllWheels(Car, 50, 0);
        Release(GasPedal);
        Host.Step();
        AllWheels(Car, 0, 0);

        // One tap of the lever selects reverse. The reverse lamp and alarm come on, and gas then
        // gives -50.
        Tap(GearLever);
        Release(GearLever);
        Assert.True(Lamp(2).activeSelf && Car.RevAlarm.isPlaying);
        Tap(GasPedal);
        Host.Step();
        AllWheels(Car, -50, 0);
        Release(GasPedal);

        // The brake puts 500 on every wheel with no motor torque and lights the brake lamp.
        // Release clears both at once, without a step.
        Tap(BrakePedal);
        Host.Step();
        AllWheels(Car, 0, 500);
        Assert.True(Lamp(1).activeSelf);
        Release(BrakePedal);
        AllWheels(Car, 0, 0);
        Assert.False(Lamp(1).activeSelf);

        // The horn sounds through three steps while held and stops on release.
        AudioSource horn = Horn.GetComponent<AudioSource>();
        Tap(Horn);
        Host.Step(3);
        Assert.True(horn.isPlaying);
        Release(Horn);
        Assert.False(horn.isPlaying);

        // A "Fuel"-tagged trigger shows the pump button on entry and hides it on exit.
        Collider station = Add<Collider>("FuelStation", null, 0, 0, 50);
        station.tag = "Fuel";
        Car.gameObject.SendMessage("OnTriggerEnter", station);
        Assert.True(PumpButton.gameObject.activeSelf);
        Car.gameObject.SendMessage("OnTriggerExit", station);
        Assert.False(PumpButton.gameObject.activeSelf);

        // Stopping parks with 10000 brake on every wheel and hides the driving controls. It also
        // drops the camera target, returns the lever to its parent's child 4 and turns the reverse
        // lamp off.
        Car.StopTheTask();
        Host.Step();
        AllWheels(Car, 0, 10000);
        Assert.False(Car.VeichleSound.isPlaying || Car.PedalsObject.activeSelf || Steering[0].activeSelf || MiniMap.gameObject.activeSelf || OptionsButton.activeSelf);
        Assert.Null(MainCam.Target);
        Assert.Equal(GearLever.transform.parent.GetChild(4).position, GearLever.transform.position);
        Assert.False(Lamp(2).activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheCabinLookButtonsTurnTheInCarCameraAndTheDialsFollowTheSpeed()
    {
        Build();
        Drive();
        // The options menu must be open for the switch to move the view into the cabin, whose
        // child 0 is the interior camera.
        Tap(OptionsButton.GetComponent<Collider>());
        Tap(SwitchCamButton);
        Transform cabin = Car.transform.GetChild(3);
        Transform cam = cabin.GetChild(0);

        // Each look button turns the camera to 45 degrees of yaw on its side within a second, and
        // releasing returns it to 0.
        Tap(LookLeftButton);
        Seconds(1);
        Assert.True(Same(Quaternion.Euler(0, -45, 0), cam.localRotation));
        Release(LookLeftButton);
        Seconds(1);
        Assert.True(Same(Quaternion.Euler(0, 0, 0), cam.localRotation));
        Tap(LookRightButton);
        Seconds(1);
        Assert.True(Same(Quaternion.Euler(0, 45, 0), cam.localRotation));

        // 5 m/s: speed needle 15 degrees per m/s, rev needle 50 per m/s held at 200.
        Car.ThisRigidBody.velocity = new Vector3(0, 0, 5);
        // The dials are the cabin's children 2 and 3, which turn about z under a fixed 30-degree x
        // tilt. Two seconds at the set speed are allowed before the checks.
        Seconds(2);
        Assert.True(Same(Quaternion.Euler(30, 0, -75), cabin.GetChild(2).localRotation));
        Assert.True(Same(Quaternion.Euler(30, 0, -200), cabin.GetChild(3).localRotation));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DrivingBurnsABarPerTenLitresAndTheEmptyTankStopsTheVehicleAndOffersFuel()
    {
        Build();
        Drive();
        // Each move of 660 turns off the highest remaining bar. After four moves, 2640 units leave
        // 50 - 40.6 = 9.4 litres with only bar 0 on.
        for (int bar = 4; bar >= 1; bar--)
        {
            Move(660);
            Assert.False(FuelBars[bar].activeSelf);
            Assert.True(FuelBars[bar - 1].activeSelf);
        }
        Assert.Equal(50 - 2640 / 65f, Fuel.RemainingFuel, 3);

        // Another 330 (about 5.1 litres, leaving 4.3) keeps bar 0 but shrinks it and stops its
        // Animator. The next 330 empties the tank: the bar goes off, the car stops with 10000
        // brake, the roadside menu opens and 3300 is stored. The Animator is back on one step
        // later.
        Move(330);
        Assert.False(FuelBars[0].GetComponent<Animator>().enabled);
        Assert.True(FuelBars[0].transform.localScale.x < 1);
        Move(330);
        Assert.False(FuelBars[0].activeSelf);
        Assert.True(Car.StopOperating && !Car.PedalsObject.activeSelf);
        AllWheels(Car, 0, 10000);
        Assert.True(FuelMenuCar.gameObject.activeSelf);
        Assert.Equal(3300, PlayerPrefs.GetFloat("TruckTD", -1));
        Host.Step();
        Assert.True(FuelBars[0].GetComponent<Animator>().enabled);

        // Restarting with an empty tank keeps the vehicle stopped and reopens the menu. With
        // exactly 500 money, Buy restarts it 0.3 s later with the brakes released.
        FuelMenuCar.gameObject.SetActive(false);
        Car.StartTheVehicle(false);
        Assert.True(Car.StopOperating && !Car.PedalsObject.activeSelf && FuelMenuCar.gameObject.activeSelf);
        AllWheels(Car, 0, 10000);
        PlayerPrefs.SetInt("Money", 500);
        Host.Step();
        Tap(FuelMenuCar.BuyButtonColl);
        Seconds(0.3f);
        Assert.True(!Car.StopOperating && Car.PedalsObject.activeSelf);
        AllWheels(Car, 0, 0);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachVehicleKeepsItsOwnFuelLevelForItsNextDrive()
    {
        PlayerCar6 dozer = Build("Dozer");
        // The dozer is started and stopped without driving. The truck drives 1320 units (20.3
        // litres), and 1320 is stored under "TruckTD".
        PlayerCar6 truck = Car = Vehicle("Truck", 20);
        Load();
        Host.Step();
        dozer.StartTheTask(Goal, false);
        dozer.StopTheTask();
        truck.StartTheTask(Goal, false);
        Move(660);
        Move(660);
        truck.StopTheTask();
        Assert.Equal(1320, PlayerPrefs.GetFloat("TruckTD", -1));
        Assert.False(FuelSymbol.activeSelf);

        // The dozer's next start shows the fuel symbol and all five bars. The truck's next start
        // shows three bars, since 29.7 litres remain.
        dozer.StartTheTask(Goal, false);
        Assert.True(FuelSymbol.activeSelf);
        Assert.All(FuelBars, b => Assert.True(b.activeSelf));
        dozer.StopTheTask();
        truck.StartTheTask(Goal, false);
        Assert.Equal(new[] { true, true, true, false, false }, FuelBars.Select(b => b.activeSelf));
        Assert.Equal(50 - 1320 / 65f, Fuel.RemainingFuel, 3);
        Assert.Empty(Host.Exceptions);
    }

    void Pump(Collider station)
    {
        // Entering the station shows the pump button. Tapping it and waiting 0.3 s opens the pump
        // menu and stops the vehicle.
        Car.gameObject.SendMessage("OnTriggerEnter", station);
        Tap(PumpButton.ThisButtColl);
        Seconds(0.3f);
    }

    [Fact]
    public void AtThePumpCloseDrivesOnBuyChargesFourTimesTheLitresMissingAndFreeFillsAfterTheReward()
    {
        Build();
        PlayerPrefs.SetInt("Money", 1000);
        Drive();
        Collider station = Add<Collider>("FuelStation", null, 0, 0, 50);
        station.tag = "Fuel";
        Move(1000);
        Pump(station);
        // 1000 units burn 15.4 litres: 34 whole litres left, 16 missing, 4 x 16 = 64.
        Assert.True(FuelMenuPump.gameObject.activeSelf && !PumpButton.gameObject.activeSelf);
        Assert.Equal("64", FuelMenuPump.RefillCostTxt.text);
        Assert.True(Car.StopOperating);

        // Close drives on without charging. The tank is still 15.4 litres short, so the top bar
        // stays off.
        Tap(FuelMenuPump.CloseButtonColl);
        Seconds(0.3f);
        Assert.False(FuelMenuPump.gameObject.activeSelf || Car.StopOperating || FuelBars[4].activeSelf);
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));

        Pump(station);
        // Buy charges the 64 shown once, leaving 936, and fills to 50 litres with the top bar back
        // on.
        Tap(FuelMenuPump.BuyButtonColl);
        Tap(FuelMenuPump.BuyButtonColl); // again before its animation ends: one purchase
        Seconds(0.3f);
        Assert.False(FuelMenuPump.gameObject.activeSelf || Car.StopOperating);
        Assert.Equal(936, PlayerPrefs.GetInt("Money"));
        Assert.Equal(50, Fuel.RemainingFuel);
        Assert.True(FuelBars[4].activeSelf);

        Move(1000);
        Pump(station);
        // After the same drive, FreeFullColl fills to 50 at no charge and closes the menu without
        // the 0.3 s wait that Buy and Close need.
        Tap(FuelMenuPump.FreeFullColl);
        Assert.False(FuelMenuPump.gameObject.activeSelf || Car.StopOperating);
        Assert.Equal(936, PlayerPrefs.GetInt("Money"));
        Assert.Equal(50, Fuel.RemainingFuel);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AtTheRoadsideBuyRefuelsForFiveHundredAndFreeRefuelsAfterTheReward()
    {
        Build();
        PlayerPrefs.SetInt("Money", 1000);
        Drive();
        RunDry();
        Host.Step();
        // At the roadside the price is a flat 500 rather than the pump's per-litre cost, so 1000
        // becomes 500 and all bars return.
        Assert.Equal("500", FuelMenuCar.RefillCostTxt.text);
        Tap(FuelMenuCar.BuyButtonColl);
        Tap(FuelMenuCar.BuyButtonColl); // again before its animation ends: one purchase
        Seconds(0.3f);
        Assert.False(FuelMenuCar.gameObject.activeSelf || Car.StopOperating);
        Assert.Equal(500, PlayerPrefs.GetInt("Money"));
        Assert.All(FuelBars, b => Assert.True(b.activeSelf));

        // Running dry again reopens the roadside menu. FreeFull then fills the tank to 50, closes
        // the menu and restarts the vehicle without charging.
        RunDry();
        Assert.True(FuelMenuCar.gameObject.activeSelf && Car.StopOperating);
        Tap(FuelMenuCar.FreeFull);
        Assert.False(FuelMenuCar.gameObject.activeSelf || Car.StopOperating);
        Assert.Equal(500, PlayerPrefs.GetInt("Money"));
        Assert.Equal(50, Fuel.RemainingFuel);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OptionsToggleTheLightsAndSwitchBetweenMainAndCabinCamera()
    {
        Build();
        Drive();
        Transform cabin = Car.transform.GetChild(3);
        GameObject steeringLights = cabin.GetChild(1).GetChild(0).gameObject, dashboard = cabin.GetChild(4).gameObject;
        Tap(OptionsButton.GetComponent<Collider>());
        Assert.True(OptionsMenu.activeSelf && OptionsButton.GetComponent<AudioSource>().isPlaying);

        // The headlight button toggles lamp 0 together with the cabin's steering lights and
        // dashboard. The beacon button toggles lamp 3 alone.
        Tap(HeadLightsButton);
        Assert.True(Lamp(0).activeSelf && steeringLights.activeSelf && dashboard.activeSelf);
        Tap(HeadLightsButton);
        Assert.False(Lamp(0).activeSelf || steeringLights.activeSelf || dashboard.activeSelf);
        Tap(BeaconButton);
        Assert.True(Lamp(3).activeSelf);
        Tap(BeaconButton);
        Assert.False(Lamp(3).activeSelf);

        // The cabin view hides the main camera and the vehicle's child 4, shows the cabin and its
        // look buttons, and parents the main camera to the car. Switching back shows the main
        // camera again and clears its parent. With InteriorCamButtons null, a third tap must still
        // leave the main camera shown.
        Tap(SwitchCamButton);
        Assert.False(MainCam.gameObject.activeSelf || Car.transform.GetChild(4).gameObject.activeSelf);
        Assert.True(cabin.gameObject.activeSelf && InteriorCamButtons.activeSelf);
        Assert.Same(Car.transform, MainCam.transform.parent);
        Tap(SwitchCamButton);
        Assert.True(MainCam.gameObject.activeSelf && Car.transform.GetChild(4).gameObject.activeSelf);
        Assert.False(cabin.gameObject.activeSelf || InteriorCamButtons.activeSelf);
        Assert.Null(MainCam.transform.parent);
        Car.GetComponent<PlayerCarOptions6>().InteriorCamButtons = null;
        Tap(SwitchCamButton);
        Assert.True(MainCam.gameObject.activeSelf);

        Tap(OptionsButton.GetComponent<Collider>());
        Assert.False(OptionsMenu.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    void Steer(int id)
    {
        // The task is stopped and restarted so the new "SteerID" takes effect. Exactly the chosen
        // one of the four steering controls must then be active.
        Car.StopTheTask();
        PlayerPrefs.SetInt("SteerID", id);
        Car.StartTheTask(Goal, false);
        Host.Step();
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i == id), Steering.Select(s => s.activeSelf));
    }

    [Fact]
    public void TheChosenSteeringTurnsTheSteerWheelsByTheirTagsAndLettingGoStraightensThem()
    {
        Build();
        // Wheel 1 is tagged "-1". The button check reads wheel 1, and the other steering checks
        // read wheel 0.
        Car.ColliderWheels[1].tag = "-1";
        Load();
        // Shown before any vehicle hands them wheels, the controls wait.
        Steering.Skip(1).ToList().ForEach(s => s.SetActive(true));
        Host.Step();
        Assert.Empty(Host.Exceptions);
        Steering.Skip(1).ToList().ForEach(s => s.SetActive(false));
        Drive();
        Host.Step();
        WheelCollider wheel = Car.ColliderWheels[0];

        // Wheel: a quarter turn clockwise round its pivot, times 30 / 360 rounded to 0.083.
        Vector2 pivot = ControlsCam.WorldToScreenPoint(Steering[0].transform.GetChild(0).position);
        Frame(TouchAt(pivot + new Vector2(0, 54), TouchPhase.Began));
        Frame(TouchAt(pivot + new Vector2(54, 0), TouchPhase.Moved));
        Host.Step();
        Assert.Equal(-90 * 0.083f, wheel.steerAngle, 3);
        // Ending the touch returns the wheel to 0 within half a second.
        Frame(TouchAt(pivot + new Vector2(54, 0), TouchPhase.Ended));
        Seconds(0.5f);
        Assert.Equal(0, wheel.steerAngle);

        Steer(1);
        Collider right = Steering[1].transform.GetChild(1).GetComponent<Collider>();
        // Holding right for 0.6 s reaches the -30 limit on wheel 1. A short release and a
        // one-second hold stay at that limit, and a second after release wheel 0 reads 0.
        Tap(right);
        Seconds(0.6f);
        Assert.Equal(-30, Car.ColliderWheels[1].steerAngle, 3);
        Release(right);
        Seconds(0.1f);
        Tap(right);
        Seconds(1);
        Assert.Equal(-30, Car.ColliderWheels[1].steerAngle, 3);
        Release(right);
        Seconds(1);
        Assert.Equal(0, wheel.steerAngle);

        Steer(2);
        // A sideways acceleration of 0.3 already gives half the limit, -15, and 1 gives the full
        // -30. Zero straightens the wheels on the next step.
        Host.SetAcceleration(new Vector3(0.3f, 0, 0));
        Host.Step();
        Assert.Equal(-15, wheel.steerAngle, 3);
        Host.SetAcceleration(new Vector3(1, 0, 0));
        Host.Step();
        Assert.Equal(-30, wheel.steerAngle, 3);
        Host.SetAcceleration(Vector3.zero);
        Host.Step();
        Assert.Equal(0, wheel.steerAngle);

        Steer(3);
        Transform bar = Steering[3].transform.GetChild(0);
        // Dragging the slider thumb one unit left gives -15, and releasing it recentres the
        // steering on the next step.
        DragThumb(bar, -1, 0);
        Host.Step();
        Assert.Equal(-15, wheel.steerAngle, 3);
        Release(bar.GetChild(0));
        Host.Step();
        Assert.Equal(0, wheel.steerAngle);
        Assert.Empty(Host.Exceptions);
    }

    Trailer6 Hitch(PlayerCar6 truck)
    {
        // The trailer sits at the truck's x, 40 along z, and starts kinematic. Its visual wheels
        // are the wheel colliders' own transforms.
        GameObject trailer = Obj("Trailer", null, truck.transform.position.x, 0, 40);
        trailer.AddComponent<Rigidbody>().isKinematic = true;
        Trailer6 t = trailer.AddComponent<Trailer6>();
        t.MainTruckScript = truck;
        t.ColliderWheels = new WheelCollider[3];
        t.VisualWheels = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            t.ColliderWheels[i] = Add<WheelCollider>("TrailerWheel" + i, trailer);
            t.VisualWheels[i] = t.ColliderWheels[i].transform;
        }
        return t;
    }

    [Fact]
    public void ATrailerTakesTheTrucksPowerOnItsFirstTwoWheelsAndSimulatesOnlyDuringATowTask()
    {
        PlayerCar6 tow = Build("TowTruck");
        Trailer6 towed = Hitch(tow);
        PlayerCar6 truck = Vehicle("Truck", 20);
        Trailer6 plain = Hitch(truck);
        Load();
        Host.Step();
        // The plain truck's trailer stays kinematic during its task. Only the tow truck's task
        // turns its trailer non-kinematic, and stopping that task makes it kinematic again.
        truck.StartTheTask(Goal, false);
        Assert.True(plain.GetComponent<Rigidbody>().isKinematic);
        truck.StopTheTask();

        tow.StartTheTask(Goal, false);
        Assert.False(towed.GetComponent<Rigidbody>().isKinematic);
        // Under gas, the towed trailer's first two wheels take the 50 each wheel gets and the
        // third takes none. The plain trailer's wheels stay at 0.
        Tap(GasPedal);
        Host.Step();
        Assert.Equal(new[] { 50f, 50f, 0f }, towed.ColliderWheels.Select(w => w.motorTorque));
        Assert.Equal(0, plain.ColliderWheels[0].motorTorque);
        tow.StopTheTask();
        Assert.True(towed.GetComponent<Rigidbody>().isKinematic);
        Assert.Empty(Host.Exceptions);
    }
}
