/*
 * Drives the sector trains the way a player would. Board puts the player beside an engine so the
 * near-train panel comes up, then calls the panel's BoardTrain. Steam sets the slider and calls
 * its change handler. The first test goes to the front cannon and back, speeds up, reverses, runs
 * to the speed limit and crashes into the east bumper; the second coasts into the bumper slowly
 * and steps off; the third builds a bare railroad with an AI train. Each test ends by finding no
 * exception whose stack trace names a train class.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J44: the trains of a sector, driven from their panels, and an enemy train on its own.</summary>
public class TrainTests : World
{
    /// <summary>
    /// The classes whose exceptions fail these tests; ErrorsIn also takes other lists, as TimeTests
    /// does.
    /// </summary>
    static readonly string[] TrainClasses = { "TrainUI", "TrainEngine", "TrainCar", "TrainAI", "TrainNavColDetect", "TrainEngineCol", "TrainManager", "PlayerDetect", "RotatorGeneric" };

    /// <summary>The exceptions thrown in the trains' own code.</summary>
    internal static Exception[] ErrorsIn(params string[] classes) =>
        Engine.Errors.Where(e => classes.Any(c => (e.StackTrace ?? "").Contains(" " + c + "."))).ToArray();

    /// <summary>
    /// Runs frames until done holds or maxSeconds of fixed steps have passed, e.g. 20 s at a 0.02 s
    /// step is at most 1000 frames. Done is checked before each frame, so nothing runs if it
    /// already holds; a timeout does not fail here, so callers assert the condition afterwards.
    /// </summary>
    static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds / Engine.FixedStep && !done(); i++) Engine.Frame();
    }

    /// <summary>The player walks up to the faction's engine and boards it from the train panel.</summary>
    static TrainEngine Board(string trainName)
    {
        var engine = Engine.Find(trainName).GetComponent<TrainEngine>();
        // One metre up and 2.5 m to the side puts the player near enough for the near-train panel
        // that the asserts then require.
        PlayerMotor.Instance.transform.position = engine.transform.position + new Vector3(0, 1, 2.5f);
        Engine.Run(0.1f);
        Assert.True(TrainUI.Instance.NearTrainUI.activeSelf);
        Assert.Same(engine.gameObject, TrainManager.Instance.ActiveTrain);
        Engine.Call("TrainUI", "BoardTrain");
        Engine.Run(0.1f);
        return engine;
    }

    /// <summary>
    /// Sets the slider and then calls its change handler, as moving the slider in the panel would.
    /// </summary>
    static void Steam(float value)
    {
        TrainUI.Instance.SteamSlider.value = value;
        Engine.Call("TrainUI", "SteamSliderValueUpdate");
    }

    [Fact]
    public void DrivingTheEngineFromItsPanels()
    {
        NewCampaign(1, union: false);
        TrainEngine engine = Board("TrainCSA");
        GameObject train = engine.gameObject;
        var car = Engine.Find("TrainCSACar").GetComponent<TrainCar>();
        Transform player = PlayerMotor.Instance.transform;

        Assert.True(PlayerMotor.Instance.OnTrain);
        Assert.Same(train.transform, player.parent);
        // Within 2 m of the board position, since the squared distance is under 4.
        Assert.True((player.position - engine.BoardPos.transform.position).sqrMagnitude < 4f);
        Assert.True(TrainUI.Instance.OperateTrainUI.activeSelf);
        Assert.False(TrainUI.Instance.NearTrainUI.activeSelf || TrainUI.Instance.OnTrainUI.activeSelf);
        Assert.True(engine.PlayerDriving && engine.TrainStarted);

        // The front gun and back to the controls.
        Engine.Call("TrainUI", "FrontCamera");
        Engine.Run(0.1f);
        Assert.Same(engine.FrontCannonCamera, CameraManager.Instance.CameraActive);
        Assert.True(engine.FrontCannonCamera.gameObject.activeSelf);
        Assert.Same(engine.FrontCannonScript.gameObject, ArtilleryManager.Instance.ActiveCannon);
        Assert.Same(engine.FrontCannonScript.transform, player.parent);
        Assert.True(engine.FrontCannonScript.PlayerOperating && TrainManager.Instance.UsingTrainFrontCannon && PlayerMotor.Instance.UsingCannon);
        Assert.True(GameMainUI.Instance.CannonUI.activeSelf && !TrainUI.Instance.OperateTrainUI.activeSelf);
        // Leaving the gun must give the player, camera and panel back to the driving controls.
        Engine.Call("TrainUI", "ExitFrontCamera");
        Engine.Run(0.1f);
        Assert.Same(train.transform, player.parent);
        Assert.Same(CameraManager.Instance.CameraMain, CameraManager.Instance.CameraActive);
        Assert.False(engine.FrontCannonCamera.gameObject.activeSelf || engine.FrontCannonScript.PlayerOperating || TrainManager.Instance.UsingTrainFrontCannon);
        Assert.True(TrainUI.Instance.OperateTrainUI.activeSelf && engine.PlayerDriving);

        // Full steam: a metre a second more each second, less 3 percent drag.
        float x0 = train.transform.position.x;
        Steam(1f);
        Engine.Run(3f);
        Assert.InRange(engine.SpeedCurrent, 2.8f, 3f);
        Assert.True(train.transform.position.x > x0 + 4f);
        Assert.True(engine.SteamPuffAudioSource.isPlaying && engine.SteamPuffAudioSource.Played[0] != null);
        // The arrow turns 18 degrees per unit of speed down from 135, e.g. at speed 2.9 it sits at
        // 135 - 52.2 = 82.8.
        Assert.Equal(135f - 18f * engine.SpeedCurrent, TrainUI.Instance.SteamGaugeArrow.transform.eulerAngles.z, 0.5f);

        // Reverse power: the train stops and runs back, the car with it.
        Engine.Call("TrainUI", "ReversePower");
        // Eight seconds lets the train brake from about 3 and gather speed backwards; the x taken
        // then must shrink over the next half second.
        Engine.Run(8f);
        float xBack = train.transform.position.x;
        Engine.Run(0.5f);
        Assert.True(engine.SpeedCurrent < -1f && engine.Reverse && car.Reverse);
        Assert.True(train.transform.position.x < xBack);

        // Forward again to the speed limit; the car follows along the rail points.
        Engine.Call("TrainUI", "ReversePower");
        // The car's next rail point is kept so that a change shows the car has moved on along the
        // points.
        GameObject carNext = car.ForwardNavCol;
        float top = 0f;
        // Frames over 26 s record the top speed, which should level off just under 14.
        for (int i = 0; i < 26 / Engine.FixedStep; i++) { Engine.Frame(); top = Math.Max(top, engine.SpeedCurrent); }
        Assert.InRange(top, 13.8f, 14.05f);
        Assert.False(engine.Reverse || car.Reverse);
        Assert.NotSame(carNext, car.ForwardNavCol);
        // The car trails the engine by about 12 m, stays on the rail's z line and faces along +x.
        Assert.Equal(12f, (train.transform.position - car.transform.position).magnitude, 0.5f);
        Assert.Equal(Scenes.RailroadZ, car.transform.position.z, 0.01f);
        Assert.True(Vector3.Angle(Vector3.right, car.transform.forward) < 1f);
        Assert.True(car.WheelRefRotatorGeneric.All(w => w.RotationOn && w.transform.localEulerAngles != Vector3.zero));

        // Into the bumper at the east end at full speed: wrecked.
        RunUntil(() => engine.Destroyed, 20f);
        Assert.True(engine.Destroyed);
        // After a short settle, one more second must leave the wreck at zero speed and the same x.
        Engine.Run(0.1f);
        float xWreck = train.transform.position.x;
        Engine.Run(1f);
        Assert.Equal(0f, engine.SpeedCurrent);
        Assert.Equal(xWreck, train.transform.position.x);
        Assert.True(engine.DestroyedParticles.activeSelf && engine.DestroyedBlastParticles.activeSelf && !engine.SteamSmokeParticles.gameObject.activeSelf);
        Assert.Contains(SoundClips.Instance.TrainCollision, engine.SteamPuffAudioSource.Played);
        Assert.Empty(ErrorsIn(TrainClasses));
    }

    [Fact]
    public void ASlowBumpHaltsTheTrainWithoutWreckingIt()
    {
        // The Union train stands 7.5 m short of the bumper at the east end of its line.
        NewCampaign(1, union: true);
        TrainEngine engine = Board("TrainUSA");
        // A short burst of steam and then none, so the train coasts into the bumper slowly; the
        // test waits for the engine to set ReversePower.
        Steam(1f);
        Engine.Run(0.8f);
        Steam(0f);
        RunUntil(() => engine.ReversePower, 20f);
        Engine.Run(1f);

        Assert.True(engine.ReversePower);
        Assert.Equal(0f, engine.SpeedCurrent);
        // Halted but not wrecked, and the collision clip was never played.
        Assert.False(engine.Destroyed || engine.DestroyedParticles.activeSelf);
        Assert.DoesNotContain(SoundClips.Instance.TrainCollision, engine.SteamPuffAudioSource.Played);

        // The player steps off beside the engine onto the ground: he no longer drives it.
        PlayerMotor.Instance.transform.position += new Vector3(0, 0, 3f);
        // Half a second for the train to register that the player has left it.
        Engine.Run(0.5f);
        Assert.False(engine.PlayerDriving || PlayerMotor.Instance.OnTrain || TrainUI.Instance.OperateTrainUI.activeSelf);
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.Empty(ErrorsIn(TrainClasses));
    }

    [Fact]
    public void AnEnemyTrainRunsByItselfAndTurnsBackBeyondItsRange()
    {
        // A Confederate player near the Union line.
        UnityEngine.Random.InitState(5);
        GameObject train = null;
        Engine.Build(() =>
        {
            // Only the managers and a player are built, with the player's motor disabled so it
            // stays put.
            new GameObject("GameManager", typeof(GameManager));
            new GameObject("LoadManager", typeof(LoadManager));
            new GameObject("Player", typeof(PlayerMotor)).GetComponent<PlayerMotor>().enabled = false;
            train = Scenes.BuildRailroad("RailroadUSA", 0, 2, -500, 500, 25);
        });
        var engine = train.GetComponent<TrainEngine>();
        var ai = train.GetComponent<TrainAI>();
        // A 40 m range makes the turn-back fall within the 120 s wait.
        ai.RangeAllowedFromStartPos = 40;

        RunUntil(() => ai.ReturningToStartPosition, 120f);
        Assert.True(ai.ReturningToStartPosition);
        Assert.True(engine.TrainStarted);
        // The train is caught between 40 and 60 m from its start, at most 20 m past its range.
        Assert.InRange((train.transform.position - ai.StartPosition).magnitude, 40f, 60f);
        // The direction at the turn-back is kept; after one more second the engine's Reverse flag
        // must change within 40 s.
        bool reverse = engine.Reverse;
        Engine.Run(1f);
        RunUntil(() => engine.Reverse != reverse, 40f);
        Assert.NotEqual(reverse, engine.Reverse);
        Assert.Empty(ErrorsIn(TrainClasses));
    }
}
